/*
 * A projectile that flies straight along its own forward axis, bounces off fence colliders by
 * mirroring its heading about the contact normal, and damages any other opposing collider it
 * touches. StartOperation enters MOVE, and MOVE moves the projectile each frame until it leaves
 * the field or hits something. A non-piercing hit goes to HIT, which passes straight to DIE, and
 * DIE calls FinishOperation, which forces STOP before the base cleanup runs. Stage clear or game
 * over halts every coroutine and forces STOP. The effect and sound loaders are empty hooks for
 * subclasses.
 */
using System.Collections;
using UnityEngine;

public class ProjectileReflection : Projectile
{
    public enum STATE
    {
        NONE,
        STOP,
        MOVE,
        HIT,
        DIE,
    }

    #region functions (protected)
    protected override void OnAwake()
    {
        base.OnAwake();

        CurrentState = STATE.NONE;
    }

    public override IEnumerator LoadStuffs()
	{
		// Loading runs in sequence, effects first and then sounds, and each step finishes before
		// the next one starts.
		yield return StartCoroutine(LoadEffects());
		yield return StartCoroutine(LoadSounds());
	}
	
	protected virtual IEnumerator LoadEffects()
	{
		yield break;
	}
	
	protected virtual IEnumerator LoadSounds()
	{
		yield break;
	}

    protected override void OnChangePlayState(PlayManager.STATE playState)
    {
		if( playState == PlayManager.STATE.CLEAR_STAGE ||
		    playState == PlayManager.STATE.GAME_OVER )
		{
			// Coroutines are stopped before the forced STOP, so no running coroutine can act on
			// the projectile afterwards.
			StopAllCoroutines();
			SetState(STATE.STOP, true);
		}
    }
    #endregion

	#region functions (public)
	public override void StartOperation(GlobalDefines.OBJECT_TYPE sender, Vector3 position, Quaternion rotation, GlobalDefines.ProjectileDelivery delivery)
    {
        base.StartOperation(sender, position, rotation, delivery);

        SetState(STATE.MOVE);
    }

    public override void FinishOperation()
    {
        // The state is forced to STOP before the base cleanup, so the MOVE handlers stop running
        // while the projectile is being released.
        SetState(STATE.STOP, true);
        base.FinishOperation();
    }

    private void MOVE_Update()
    {
        if (!IsUpdatable()) return;
        // move
        _transform.Translate(Vector3.forward * speed * Time.deltaTime);

        // check move out
        if (IsMoveOut())
        {
            SetState(STATE.DIE, true);
            return;
        }
    }

    private void MOVE_OnCollisionEnter(Collision other)
    {
        // Only colliders on the side opposite the owner react; detectFenceCollision is passed on
        // to decide whether fences count.
        if (UtilFunctions.IsOtherSidePhysicsCollider(_owner, other.collider, detectFenceCollision))
        {
            if(other.collider.CompareTag("FENCE_PHYSICS"))
            {
                Vector3 direction = _transform.forward;
                // Only the first contact normal is used. For example, a heading of (1,0,1)/√2
                // against a normal of (-1,0,0) reflects to (-1,0,1)/√2.
                Vector3 reflectNor = other.contacts[0].normal;
                Vector3 newDirection = Vector3.Reflect(direction, reflectNor).normalized;
                // Only the rotation changes; the local-space Translate in MOVE_Update carries the
                // projectile along the new forward on the next frame.
                _transform.rotation = Quaternion.LookRotation(newDirection);
            }
            else
            {
                // send damage
                SendDamage(other.gameObject, _projectileParam);
                // check piercing
                if (!IsPiercing(other.collider))
                {
                    // A piercing projectile stays in MOVE after it deals damage and keeps flying.
                    SetState(STATE.HIT);
                }
            }
        }
    }

	private IEnumerator HIT_EnterState()
	{
		// HIT does no work of its own and hands over to DIE straight away.
		SetState(STATE.DIE);
		yield break;
	}

	private IEnumerator DIE_EnterState()
	{
		FinishOperation();
		yield break;
	}
    #endregion
}
