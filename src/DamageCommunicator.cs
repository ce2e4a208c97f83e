/*
 * Relays damage from this object to a receiver object. TakeDamage forwards it by message, and
 * TakeDamageToBlock calls the Block cached in Awake and returns its result.
 */
using UnityEngine;

public class DamageCommunicator : MonoBehaviour
{
	//----------------------------------------------------//
	[SerializeField]
	[Header("[Debug]")]
	private Block _block = null;

	//----------------------------------------------------//
	[Header("[Settings]")]
    public GameObject receiver = null;

	//----------------------------------------------------//
	private void Awake()
	{
		_block = receiver.GetComponent<Block>();
	}

	//----------------------------------------------------//
	public void TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
	{
		if(receiver == null)
		{
			Debug.LogError("Can't find receiver");
			return;
		}

		receiver.SendMessage("TakeDamage", damageDelivery, SendMessageOptions.DontRequireReceiver);
	}

	public float TakeDamageToBlock(GlobalDefines.DamageDelivery damageDelivery)
	{
		if(_block == null)
		{
			Debug.LogError("Can't find block");
			// Returns 0 damage when the receiver has no Block component.
			return 0f;
		}

		return _block.TakeDamage(damageDelivery);
	}
}
