/*
 * Base class for gimmick blocks. It passes the lifecycle calls on to Block and ignores damage
 * (always returning 0), buffs and self-destruct. It also gives subclasses two empty hooks that
 * buttons and switches call on their related blocks.
 */
using UnityEngine;
using UnityEngine.AI;

public abstract class Gimmick : Block
{
	protected override void OnAwake()
	{
		base.OnAwake();
	}

	public override void Init(TableBlock.Data _tbBlock)
	{
		base.Init(_tbBlock);
	}

	public override void StartOperation(bool isSpawn = true)
	{
		base.StartOperation(isSpawn);
	}

	protected override void Die()
	{
		base.Die();
	}

	public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
	{
		// 데미지 받지 않음.
		return 0f;
	}

	public override void TakeBuff(GlobalDefines.BuffDelivery buffDelivery)
	{
	}

	public override void SelfDestruct()
	{
	}

	public virtual void GimmickButtonOn()
	{
	}

	public virtual void GimmickSwitch(bool isOn)
	{
	}


}
