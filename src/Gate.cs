/*
 * Base for gate blocks with table-driven hit points and an optional HP bar. Init reads the gate
 * row matching the block id. StartOperation restores full HP and shows the bar only when that
 * maximum is above zero. TakeDamage lowers HP, flashes and updates the bar, and leaves state
 * changes to subclasses.
 */
using UnityEngine;

public abstract class Gate : Block
{
	public enum GATE_TYPE
	{
		NONE
	}

	[Header("[Debug Gate]")]
	[SerializeField]
	protected TableGate.Data _tbGate;

	[SerializeField]
	protected float _hp;

	[Header("[Setting HP Bar]")]
	public Vector3 hpBarLocalPosition;

	public Vector3 hpBarLocalScale;

	private UIHPGuage _hpGuage;

	private FlashEffect _flashEffect;

	protected override void OnAwake()
	{
		base.OnAwake();
		_flashEffect = GetComponent<FlashEffect>();
	}

	public override void Init(TableBlock.Data tbBlock)
	{
		base.Init(tbBlock);
		_tbGate = TableGate.Instance.GetDataByID(tbBlock.id);
		_hp = _tbGate.hp;
	}

	public override void StartOperation(bool isSpawn)
	{
		base.StartOperation(isSpawn);
		_hp = _tbGate.hp;
		if (_tbGate.hp > 0f)
		{
			if (_hpGuage == null)
			{
				// Taken from the UI pool once and reused on later starts.
				GameObject gameObject = Singleton<PlayUIManager>.Instance.CutInactiveUI("HPBar");
				gameObject.transform.SetParent(_transform);
				gameObject.transform.localPosition = hpBarLocalPosition;
				gameObject.transform.localScale = hpBarLocalScale;
				_hpGuage = gameObject.GetComponent<UIHPGuage>();
			}
			_hpGuage.SetGuage(_tbGate.hp, _hp, false);
		}
	}

	/// <summary>
	/// Takes a pooled block of the given id and starts it as spawned at the gate's position.
	/// </summary>
	public void SpawnBlock(int id)
	{
		Block inactiveBlock = SingletonGameObject<BlockManager>.Instance.GetInactiveBlock(id);
		inactiveBlock.SetPosition(_transform.position);
		inactiveBlock.StartOperation(isSpawn: true);
	}

	public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
	{
		if (_isDie)
		{
			return _hp;
		}
		// Instant death drops HP straight to 0. Otherwise, for example, hp 10 and damage 15 give
		// -5, which is clamped to 0 below.
		if (damageDelivery.instantDeath)
		{
			_hp = 0f;
		}
		else
		{
			_hp -= damageDelivery.damage;
		}
		if (_hp > 0f)
		{
			if ((bool)_flashEffect)
			{
				_flashEffect.Play();
			}
			if ((bool)_hpGuage)
			{
				_hpGuage.SetGuage(_tbGate.hp, _hp, true);
			}
		}
		else
		{
			_hp = 0f;
			if ((bool)_hpGuage)
			{
				_hpGuage.SetGuage(_tbGate.hp, _hp, true);
			}
		}
		return _hp;
	}

	public override void TakeBuff(GlobalDefines.BuffDelivery buffDelivery)
	{
		if (!IsUpdatable())
		{
			return;
		}
	}
}
