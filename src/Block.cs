/*
 * Abstract base for placeable map objects of the PROP, ENEMY, GATE and GIMMICK kinds, built on
 * StateMachines. OnAwake measures the block's footprint from its tagged collider and picks the
 * animation to drive. OnEnable and OnDisable hook PlayManager events, so only active blocks react
 * to them. Pools call Init with table data, then StartOperation activates and resets the block;
 * Die disables colliders, swaps to the die animation and reports the block ID to PlayManager.
 * IsUpdatable gates state changes, which SetState can bypass with force.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class Block : StateMachines
{
	public enum TYPE
	{
		NONE = 0,
		PROP,
		ENEMY,
		GATE,
		GIMMICK
	}

	public bool CanPlaceBlock { get; protected set; }

	[SerializeField]
	[Header("[Debug Block]")]
	protected TableBlock.Data _tbBlock;

	protected Collider[] _colliders;

	/// <summary>
	/// Half extents in local X and Z of the tagged collider; both stay zero when no tagged box or
	/// capsule collider is found.
	/// </summary>
	protected float _xHalfSize = 0f;
	protected float _zHalfSize = 0f;

	protected GlobalDefines.ThrowDelivery _throwDelivery;

	protected bool _stopAction = false;

	protected bool _isDie = false;

	protected int _mapObjectIndex = 0;

	protected float _updateStateTime = 0f;

	protected List<Block> _listRelationBlock = new List<Block>();

	[Header("[Setting Block]")]
	public int spawnSize;
	public int preloadCount;

	[Header("[Setting Animation]")]
	public new Animation defaultAnimation = null;
	public Animation dieAnimation = null;

	public abstract IEnumerator LoadStuffs();
	protected abstract void OnChangePlayState(PlayManager.STATE playState);
	public abstract float TakeDamage(GlobalDefines.DamageDelivery damageDelivery);
	public abstract void TakeBuff(GlobalDefines.BuffDelivery buffDelivery);
	public abstract void SelfDestruct();

	protected override void OnAwake()
	{
		_transform = transform;
		_transform.rotation = Quaternion.Euler(GlobalDefines.BLOCK_START_ROTATION);

		_colliders = GetComponentsInChildren<Collider>();
		foreach (Collider col in _colliders)
		{
			// Only colliders with one of the four type tags set the size, and if several match,
			// the last one found wins. Example: a box of size (2,1,3) gives half sizes 1 and 1.5,
			// while a capsule uses its radius for both.
			if (col.CompareTag("PROP") || col.CompareTag("ENEMY") || col.CompareTag("GATE") || col.CompareTag("GIMMICK"))
			{
				if (col.GetType() == typeof(BoxCollider))
				{
					BoxCollider box = col as BoxCollider;
					_xHalfSize = box.size.x * 0.5f;
					_zHalfSize = box.size.z * 0.5f;
				}
				else if (col.GetType() == typeof(CapsuleCollider))
				{
					CapsuleCollider capsule = col as CapsuleCollider;
					_xHalfSize = capsule.radius;
					_zHalfSize = capsule.radius;
				}
			}
		}

		// Without an assigned default animation, the first Animation found among the children is
		// used.
		if (defaultAnimation == null)
			_animation = GetComponentInChildren<Animation>();
		else
			_animation = defaultAnimation;
	}

	protected virtual void OnEnable()
	{
		// Handlers are added on enable and removed on disable, so inactive pooled blocks receive
		// no play-state or stop notifications.
		PlayManager.OnChangePlayState += OnChangePlayState;
		PlayManager.OnChangeStopAction += OnChangeStopAction;
	}

	protected virtual void OnDisable()
	{
		PlayManager.OnChangePlayState -= OnChangePlayState;
		PlayManager.OnChangeStopAction -= OnChangeStopAction;
	}

	public virtual void Init(TableBlock.Data tableBlock)
	{
		_tbBlock = tableBlock;
	}

	protected virtual void OnChangeStopAction(bool stopAction)
	{
		_stopAction = stopAction;
	}

    public virtual void SetPosition(Vector3 position)
    {
        _transform.position = position;
    }

    public virtual void SetMapObjectIndex(int mapObjectIndex)
    {
        _mapObjectIndex = mapObjectIndex;
    }

	public virtual int GetBlockID()
	{
		 return _tbBlock.id;
	}

	public virtual int GetMapBlockIndex()
	{
		return _mapObjectIndex;
	}

	public virtual void AddRelationBlock(Block relationBlock)
	{
		_listRelationBlock.Add(relationBlock);
	}

	public virtual Transform GetTransform()
	{
		return _transform;
	}

	public virtual bool IsUpdatable()
	{
			if (PlayManager.Instance != null && PlayManager.Instance.IsEndGame)
			return false;

		if (_stopAction || _isDie)
			return false;

		return true;
	}

	/// <summary>
	/// force bypasses IsUpdatable, so a state can still be set on a stopped or dead block or after
	/// the game has ended. Returns true only when the state was assigned.
	/// </summary>
	public virtual bool SetState(Enum state, bool force = false)
	{
		if (IsUpdatable() || force)
		{
			CurrentState = state;
			return true;
		}

		return false;
	}

	protected virtual void SetActiveColliders(bool active)
	{
		if (_colliders == null)
			return;

		for (int i = 0; i < _colliders.Length; i++)
		{
			_colliders[i].enabled = active;
		}
	}

	protected virtual void SetActiveAnimations(GlobalDefines.ANIMATION_TYPE type)
	{
		// Play shows the default animation object and hides the die one. Die does the reverse only
		// when a die animation exists; otherwise the current animation is left in place.
		if (type == GlobalDefines.ANIMATION_TYPE.Play)
		{
			if (defaultAnimation != null)
			{
				if (defaultAnimation.gameObject.activeSelf == false)
					defaultAnimation.gameObject.SetActive(true);

				_animation = defaultAnimation;
			}

			if (dieAnimation != null &&
				dieAnimation.gameObject.activeSelf == true)
				dieAnimation.gameObject.SetActive(false);
		}
		else if (type == GlobalDefines.ANIMATION_TYPE.Die)
		{
			if (dieAnimation != null)
			{
				if (defaultAnimation != null &&
					defaultAnimation.gameObject.activeSelf == true)
					defaultAnimation.gameObject.SetActive(false);
				
				if (dieAnimation.gameObject.activeSelf == false)
					dieAnimation.gameObject.SetActive(true);

				_animation = dieAnimation;
			}
		}
	}

	public virtual void StartOperation(bool isSpawn)
	{
		// Clears the sender recorded by the previous death throw.
		_throwDelivery.sender = GlobalDefines.OBJECT_TYPE.None;
		_stopAction = false;

		_isDie = false;

		// Rotation is reset only when the block is reactivated from an inactive state, so an
		// already active block keeps its orientation.
		if (_transform.gameObject.activeSelf == false)
		{
			_transform.rotation = Quaternion.Euler(GlobalDefines.BLOCK_START_ROTATION);
			gameObject.SetActive(true);
		}
			
		SetActiveColliders(true);

		SetActiveAnimations(GlobalDefines.ANIMATION_TYPE.Play);
	}

	public virtual void FinishOperation()
	{
		if (_transform.gameObject.activeSelf == true)
			gameObject.SetActive(false);
	}

	protected virtual void Die()
	{
		SetActiveColliders(false);

		SetActiveAnimations(GlobalDefines.ANIMATION_TYPE.Die);

		_isDie = true;

		// Reported after _isDie is set, so IsUpdatable already returns false for this block when
		// PlayManager handles the report.
		PlayManager.Instance.BlockDestroyed(_tbBlock.id);
	}

	protected IEnumerator ThrowBlock(GlobalDefines.ThrowDelivery delivery)
	{
		float fracComplete = 0f;

		// The block spins and follows an arc by slerping both endpoints around a center 0.5 below
		// their midpoint, then adding the center back. The fraction comes from elapsed time since
		// delivery.startTime, so a moveTime of 0.5 with 0.25 seconds elapsed gives 0.5, halfway
		// along. Vector3.Slerp clamps the fraction, so the last frame lands on finishPos.
		while (fracComplete < 1f)
		{
			_transform.Rotate(new Vector3(1f, 1f, 1f) * Time.deltaTime * 150f);

			Vector3 center = (delivery.startPos + delivery.finishPos) * 0.5F;

			center -= new Vector3(0.0F, 0.5f, 0.0F);
			Vector3 riseRelCenter = delivery.startPos - center;
			Vector3 setRelCenter = delivery.finishPos - center;							

			fracComplete = (Time.time - delivery.startTime) / delivery.moveTime;

			_transform.position = Vector3.Slerp(riseRelCenter, setRelCenter, fracComplete);
			_transform.position += center;

			yield return null;
		}
	}

	protected virtual ParticleSystem PlayFx(GlobalDefines.EffectInformation fxInfo) 
	{
		// An empty effect name plays nothing and returns null. Without an effect transform, the
		// effect spawns at the block's own position.
		if (fxInfo.name != string.Empty)
			return EffectManager.Instance.Play(fxInfo.name, (fxInfo.transform != null ? fxInfo.transform.position : _transform.position));

		return null;
	}

	protected virtual void PlaySfx(string name)
	{
		if (name != string.Empty)
			SoundManager.Instance.PlayOneShot(name);
	}
}
