/*
 * Plays the fence's Animation whenever a TakeDamage message arrives and always reports zero.
 */
using UnityEngine;

public class Fence : MonoBehaviour
{
    Animation _animation;

    void Awake()
    {
        _animation = gameObject.GetComponent<Animation>();
    }
    //===============================================================
    // proxy: IDamageReceiver
    //===============================================================
    private float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
    {
        // Without an Animation component found in Awake, hits are ignored.
        if (_animation == null)
            return 0;
        _animation.Play();
        return 0;
    }
}
