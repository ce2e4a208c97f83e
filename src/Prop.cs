/*
 * Abstract base for block-based props that hold HP from a level table and swap between meshes
 * according to the HP percentage. Init looks up the prop row by the block id and applies level 1.
 * StartOperation reapplies the level at the current stage level and updates the A* graphs over the
 * bounds of the first collider; Die updates them again. TakeDamage subtracts damage or zeroes HP,
 * flashes on a surviving hit, and on a fatal hit fills _throwDelivery and may drop items.
 * Subclasses call TakeDamage first and then choose their own state.
 */
using System;
using UnityEngine;

public abstract class Prop : Block
{
    public enum PROP_TYPE
    {
        NONE,
    }

    [Serializable]
    public class HPStates
    {
        /// <summary>
        /// Renderer that is shown while the HP percentage lies within the inclusive range given by
        /// the two fields below.
        /// </summary>
        public SkinnedMeshRenderer _renderer = null;
        public float rateGreaterThan = 0.0f;
        public float rateLessThan = 0.0f;
    }

    #region variable
    private FlashEffect _flashEffect = null;

    [SerializeField]
    [Header("[Debug Prop]")]
    protected TableProp.Data _tbProp = null;

    [SerializeField]
    protected TablePropLevel.Data _tbLevel = null;

    [SerializeField]
    protected float _hp = 0.0f;

    [SerializeField]
    protected bool _unbreakable = false;

    [Header("[Setting Health State]")]
    public HPStates[] hpStates = null;
    #endregion

    #region functions (protected)
    protected Prop() { }

    protected override void OnAwake()
    {
        base.OnAwake();

        _flashEffect = GetComponent<FlashEffect>();
    }
    #endregion

    #region functions (public)
    public override void Init(TableBlock.Data _tbBlock)
    {
        base.Init(_tbBlock);

        _tbProp = TableProp.Instance.GetDataByID(_tbBlock.id);

        // Level 1 gives HP and meshes their values at Init, before StartOperation applies the
        // stage level.
        SetLevel(_tbProp.levelID, 1);

        ActiveHPStateMesh();
    }

	public override void StartOperation(bool isSpawn)
    {
        base.StartOperation(isSpawn);

        // HP is reset to the value in the level table on each start, so a reused prop comes back
        // at full health.
        SetLevel(_tbProp.levelID, PlayManager.Instance.StageLevel);

        // refresh a* pathfinding node
        AstarPath.active.UpdateGraphs(_colliders[0].bounds);
    }
    #endregion

    #region functions (protected)
    protected virtual void SetLevel(int levelID, int level)
    {
        _tbLevel = TablePropLevel.Instance.GetData(levelID, level);

        _hp = _tbLevel.hp;
        // A table HP of zero or less makes the prop unbreakable; TakeDamage then leaves HP
        // unchanged.
        if (_tbLevel.hp <= 0.0f)
        {
            _unbreakable = true;
        }

        ActiveHPStateMesh();
    }
    
    protected override void Die()
    {
        base.Die();

        // refresh a* pathfinding node
        AstarPath.active.UpdateGraphs(_colliders[0].bounds);
    }
    
    public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
    {
        // A dead prop ignores damage and only reports its current HP.
        if(_isDie)
        {
            return _hp;
        }

        // An unbreakable prop skips the damage step but still refreshes its meshes and returns its
        // HP.
        if (!_unbreakable)
        {
            // get damage
            if (damageDelivery.instantDeath == true)
            {
                _hp = 0.0f;
            }
            else
            {
                _hp -= damageDelivery.damage;
            }

            if (_hp > 0.0f)
            {
                if(_flashEffect != null)
                {
                    _flashEffect.Play();
                }
            }
            else
            {
                // Negative HP is clamped; for example, 5 HP taking 8 damage becomes -3 and is then
                // set to 0.
                _hp = 0.0f;

                // throw thing
                _throwDelivery.sender = damageDelivery.sender;
                _throwDelivery.startPos = _transform.position;
                // The throw target lies DIE_THROW_DISTANCE from the prop, on the side away from
                // the hit point. For example, a hit from the +x side sends the prop toward -x.
                _throwDelivery.finishPos = _transform.position - Vector3.Normalize(damageDelivery.hitPos - _transform.position) * GlobalDefines.DIE_THROW_DISTANCE;
                _throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
                _throwDelivery.startTime = Time.time;

                // drop item
                if(damageDelivery.sender == GlobalDefines.OBJECT_TYPE.Ball ||
                   damageDelivery.sender == GlobalDefines.OBJECT_TYPE.Paddle ||
                   damageDelivery.sender == GlobalDefines.OBJECT_TYPE.Frined ||
                   damageDelivery.sender == GlobalDefines.OBJECT_TYPE.Gimmick)
                {
                    // Items drop only when the fatal hit comes from one of these four sender
                    // types.
                    SingletonGameObject<DropItemManager>.Instance.DropItem(_tbLevel.dropMinCount, _tbLevel.dropMaxCount, PlayManager.Instance.GetCurrentStageTableData().dropID, _tbLevel.level, _transform.position);
                }
            }
        }

        ActiveHPStateMesh();

        return _hp;
    }

    public override void TakeBuff(GlobalDefines.BuffDelivery buffDelivery)
    {
        if (!IsUpdatable()) return;
    }

    private void ActiveHPStateMesh()
    {
        float rate = 100.0f;
        if (!_unbreakable)
        {
            // HP as a percentage of the table HP; for example, 30 of 120 gives 25. An unbreakable
            // prop stays at 100, which also avoids dividing by a table HP of 0.
            rate = _hp / _tbLevel.hp * 100.0f;
        }
        for(int i=0; i<hpStates.Length; ++i)
        {
            // Both bounds are inclusive. States whose ranges meet at a boundary are both shown,
            // and a rate that matches no range leaves every renderer hidden.
            if(hpStates[i].rateGreaterThan <= rate && rate <= hpStates[i].rateLessThan)
            {
                // Each renderer's enabled flag is written only when its value changes.
                if( hpStates[i]._renderer.enabled == false )
                {
                    hpStates[i]._renderer.enabled = true;
                }
            }
            else if( hpStates[i]._renderer.enabled == true )
            {
                hpStates[i]._renderer.enabled = false;
            }
        }
    }
    #endregion
}
