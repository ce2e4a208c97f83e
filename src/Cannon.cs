/*
 * Abstract block with hit points drawn from cannon tables. Init loads the cannon row for the block
 * ID with level 1 stats. StartOperation reloads stats for the current stage level, so each reuse
 * starts at full HP. TakeDamage lowers HP and flashes while HP stays positive; at zero it records
 * the throw data used by a death throw but does not call Die itself.
 */
using UnityEngine;

public abstract class Cannon : Block
{
	public enum CANNON_TYPE
	{
		NONE = 0
	}

	private FlashEffect _flashEffect;
	private LineRenderer _lineRenderer;

	[SerializeField]
	[Header("[Debug Cannon]")]
	protected TableCannon.Data _tbCannon;
	[SerializeField]
	protected TableCannonLevel.Data _tbLevel;

	[SerializeField]
	protected float _hp;
    [SerializeField]
    protected bool _unbreakable;

	[Header("[Setting Cannon]")]
	public Transform trLaunchPosition;

	protected override void OnAwake()
	{
		base.OnAwake();

		_flashEffect = GetComponent<FlashEffect>();
		_lineRenderer = GetComponent<LineRenderer>();
	}

	public override void Init(TableBlock.Data _tbBlock)
	{
		base.Init(_tbBlock);

		_tbCannon = TableCannon.Instance.GetDataByID(_tbBlock.id);
		SetLevel(_tbCannon.levelID, 1);
	}

	public override void StartOperation(bool isSpawn)
	{
		base.StartOperation(isSpawn);

		SetLevel(_tbCannon.levelID, PlayManager.Instance.StageLevel);
	}

	protected void SetLevel(int levelID, int level)
	{
		_tbLevel = TableCannonLevel.Instance.GetData(levelID, level);
		_hp = _tbLevel.hp;
        // A level with HP at or below zero makes the cannon unbreakable. Nothing in this class
        // clears the flag, so it carries into later levels of the same instance.
        if (_tbLevel.hp <= 0f)
            _unbreakable = true;
	}

	protected override void Die()
	{
		base.Die();
	}

	public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
	{
		// A dead cannon ignores damage. The return value is the remaining HP, which callers can
		// test for zero.
		if (_isDie)
			return _hp;

		if (!_unbreakable)
		{
			if (damageDelivery.instantDeath)
			{
				_hp = 0f;
			}
			else
			{
				_hp -= damageDelivery.damage;
			}

			if (_hp > 0)
			{
				if (_flashEffect)
					_flashEffect.Play();
			}
			else
			{
				_hp = 0f;

				_throwDelivery.sender = damageDelivery.sender;
				_throwDelivery.startPos = _transform.position;
				// finishPos lies DIE_THROW_DISTANCE from the cannon, on the side opposite the hit
				// point. Example: a hit from the +X side throws it toward -X.
				_throwDelivery.finishPos = _transform.position - Vector3.Normalize(damageDelivery.hitPos - _transform.position) * GlobalDefines.DIE_THROW_DISTANCE;
				_throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
				_throwDelivery.startTime = Time.time;
			}
		}

		return _hp;
	}

	public override void TakeBuff(GlobalDefines.BuffDelivery buffDelivery)
	{
		if (!IsUpdatable())
			return;
	}

	protected virtual void CommonState_Update()
	{
		if (!IsUpdatable())
			return;
	}
}
