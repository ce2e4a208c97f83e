/*
 * A trigger hitbox that sends a stored damage, and an optional buff, to any collider on the
 * opposing side that enters it. Owners configure it with SetDamageDelivery and SetBuffDelivery.
 */
using UnityEngine;

public class CollisionDamageSender : MonoBehaviour
{
    //----------------------------------------------------//
    [SerializeField]
    [Header("[Debug]")]
    private Transform _transform = null;

    [SerializeField] private GlobalDefines.DamageDelivery _damageDelivery;
    [SerializeField] private GlobalDefines.BuffDelivery _buffDelivery;

    [Header("[Setting]")]
    public bool detectFence = false;

    //----------------------------------------------------//
    private void Awake()
	{
        _transform = GetComponent<Transform>();

        // Starts with a None-type buff, so no TakeBuff message is sent until SetBuffDelivery
        // supplies another type.
        _buffDelivery.buff = new Buff(GlobalDefines.OBJECT_TYPE.None, Buff.TYPE.None, 0f, 0f);
    }

    //----------------------------------------------------//
    public void SetDamageDelivery(GlobalDefines.DamageDelivery delivery)
    {
        _damageDelivery = delivery;
    }

    public void SetBuffDelivery(GlobalDefines.BuffDelivery delivery)
    {
        _buffDelivery = delivery;
    }

    //----------------------------------------------------//
	private void OnTriggerEnter(Collider other)
	{
        if(UtilFunctions.IsOtherSideCollider(_damageDelivery.sender, other, detectFence))
        {
            // hitPos is stamped with this object's position at contact. DontRequireReceiver lets
            // targets without a TakeDamage method pass silently.
            _damageDelivery.hitPos = _transform.position;
            other.gameObject.SendMessage("TakeDamage", _damageDelivery, SendMessageOptions.DontRequireReceiver);
            
            if(_buffDelivery.buff.type != Buff.TYPE.None)
			{
                other.gameObject.SendMessage("TakeBuff", _buffDelivery, SendMessageOptions.DontRequireReceiver);
            }
		}
    }
}
