/*
 * Defines shared behaviour for enemy blocks that follow a path: level stats read from tables, HP
 * and its on-screen gauge, timed buffs with particle effects, damage handling with death drops and
 * score popups, and helpers for movement, box-cast targeting and summoning. Init picks the enemy's
 * table row at level 1, and StartOperation then reapplies stats for the current stage level.
 * StartOperation also attaches the HP bar and buff effects, which LoadStuffs loaded and which are
 * cut from their managers only once. FinishOperation clears buffs and stops the effects. The
 * BuffManager reports buff starts and finishes back through OnBuffEvent, and CommonState_Update
 * advances its timers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public abstract class Enemy : Block
{
    public enum CAST_TYPE
    {
        NONE,
        RAYCAST,
        BOXCAST,
    }

    public enum ENEMY_TYPE
    {
        NONE,
    }

    /// <summary>
    /// Names of the effects shown while slowed or stunned; an empty string means that effect is
    /// neither loaded nor attached.
    /// </summary>
    [System.Serializable]
    public class EffectOnBuff
    {
        public string slowMoving;
        public string stun;
    }

    [Header("[Setting HP Bar]")]
    public Vector3 hpBarLocalPosition;
    public Vector3 hpBarLocalScale;

    [Header("[Setting Buff Effect]")]
    public EffectOnBuff fxOnBuff;

    /// <summary>
    /// FindPath fills _path and resets _currentWaypoint, and MovePath walks those waypoints one by
    /// one.
    /// </summary>
    protected Seeker _seeker;
    protected Path _path;
    protected int _currentWaypoint = 0;
    protected Vector3 _destPathPos;
    protected Vector3 _destMovePos;
    protected float _knockbackDistance;
    protected float _knockbackSpeed;

    protected UIHPGuage _hpGuage;
    protected FlashEffect _flashEffect;

    [SerializeField]
    protected TableEnemy.Data _tbEnemy;
    [SerializeField]
    protected TableEnemyLevel.Data _tbLevel;

    [SerializeField]
    protected float _hp;
    [SerializeField]
    protected float _meleePower;
    [SerializeField]
    protected float _rangedPower;
    protected BuffManager _buffManager;

    protected ParticleSystem _fxBuffSlowMoving;
    protected ParticleSystem _fxBuffStun;

    /// <summary>
    /// Any positive stun value counts as stunned, whatever its size.
    /// </summary>
    protected bool IsStun
    {
        get
        {
            return (_buffManager.GetBuffValue(Buff.TYPE.Stun) > 0.0f);
        }
    }

    [Header("[Setting Movement]")]
    public float moveSpeed;
    /// <summary>
    /// Effective speed scales the base by both buff ratios; base 4 with increase 0.5 and decrease
    /// 0.25 gives 4 + 2 - 1 = 5.
    /// </summary>
    protected float MoveSpeed
    {
        get
        {
            float value1 = _buffManager.GetBuffValue(Buff.TYPE.IncreaseMoveSpeed);
            float value2 = _buffManager.GetBuffValue(Buff.TYPE.DecreaseMoveSpeed);
            return moveSpeed + (moveSpeed * value1) - (moveSpeed * value2);
        }
        set
        {
            // The setter writes the base speed, so buffs still apply on top of the value set.
            moveSpeed = value;
        }
    }
    /// <summary>
    /// MovePath advances to the next waypoint once the enemy is closer than this distance to the
    /// current one.
    /// </summary>
    protected float _nextWaypointDistance = 1f;

    protected Transform _trAttackTarget;

    [SerializeField]
    [Header("[Debug Enemy]")]
    protected CAST_TYPE _castType = CAST_TYPE.RAYCAST;
    public float rotationSpeed = 2f;

    [Header("[Setting Attack]")]
    public float meleeAttackRange = 0.5f;
    public float meleeAttackDelay = 1.0f;

    protected override void OnAwake()
    {
        base.OnAwake();
        _seeker = GetComponent<Seeker>();
        _flashEffect = GetComponent<FlashEffect>();
        // The manager gets OnBuffEvent as its callback, so buff start and finish events reach the
        // effect handling below.
        _buffManager = new BuffManager(OnBuffEvent);
    }

    public override IEnumerator LoadStuffs()
    {
        yield return StartCoroutine(Singleton<PlayUIManager>.Instance.LoadUIObject(GlobalData.abVer.uiPlay, "UIPlay", "HPBar"));

        // Only named effects are loaded, matching the empty checks in StartOperation.
        if (fxOnBuff.slowMoving != string.Empty)
        {
            yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnBuff.slowMoving));
        }

        if (fxOnBuff.stun != string.Empty)
        {
            yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnBuff.stun));
        }
    }

    public override void Init(TableBlock.Data tbBlock)
    {
        base.Init(tbBlock);

        _tbEnemy = TableEnemy.Instance.GetDataByID(tbBlock.id);
        // Level 1 is only a starting value; StartOperation replaces the stats with the stage
        // level.
        SetLevel(_tbEnemy.levelID, 1);
        _buffManager.Reset();
    }

    protected virtual void SetLevel(int levelID, int level)
    {
        _tbLevel = TableEnemyLevel.Instance.GetData(levelID, level);
        _hp = _tbLevel.hp;
        _meleePower = _tbLevel.meleePower;
        _rangedPower = _tbLevel.rangedPower;
    }

    public override void StartOperation(bool isSpawn)
    {
        base.StartOperation(isSpawn);
        // SetLevel resets _hp to the table maximum, so every run starts at full health.
        SetLevel(_tbEnemy.levelID, PlayManager.Instance.StageLevel);

        // The HP bar is cut from the UI pool once and stays parented to this enemy on later runs.
        if (_hpGuage == null)
        {
            GameObject goHP = Singleton<PlayUIManager>.Instance.CutInactiveUI("HPBar");
            goHP.transform.SetParent(_transform);
            goHP.transform.localPosition = hpBarLocalPosition;
            goHP.transform.localScale = hpBarLocalScale;
            _hpGuage = goHP.GetComponent<UIHPGuage>();
        }
        // Called right after SetLevel, so current and maximum HP are equal and the gauge shows
        // full.
        _hpGuage.SetGuage(_tbLevel.hp, _hp, false);

        _buffManager.Reset();

        // A first run attaches the effect; later runs stop the effect left over from the previous
        // run.
        if (_fxBuffSlowMoving == null)
        {
            if (fxOnBuff.slowMoving != string.Empty)
            {
                _fxBuffSlowMoving = SingletonGameObject<EffectManager>.Instance.CutInactiveEffect(fxOnBuff.slowMoving);
                _fxBuffSlowMoving.transform.SetParent(_transform);
                // The buff effect is placed at the same local offset as the HP bar.
                _fxBuffSlowMoving.transform.localPosition = hpBarLocalPosition;
            }
        }
        else
        {
            _fxBuffSlowMoving.Stop();
        }

        if (_fxBuffStun == null)
        {
            if (fxOnBuff.stun != string.Empty)
            {
                _fxBuffStun = SingletonGameObject<EffectManager>.Instance.CutInactiveEffect(fxOnBuff.stun);
                _fxBuffStun.transform.SetParent(_transform);
                _fxBuffStun.transform.localPosition = hpBarLocalPosition;
            }
        }
        else
        {
            _fxBuffStun.Stop();
        }
    }

    public override void FinishOperation()
    {
        _buffManager.Reset();

        if (_fxBuffSlowMoving != null)
        {
            _fxBuffSlowMoving.Stop();
        }
        if (_fxBuffStun != null)
        {
            _fxBuffStun.Stop();
        }

        // Buffs and effects are cleared before the base class finishes the operation.
        base.FinishOperation();
    }

    public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
    {
        // Damage to a dead enemy changes nothing and returns the current HP.
        if (_isDie)
        {
            return _hp;
        }

        if (damageDelivery.instantDeath)
        {
            _hp = 0.0f;
        }
        else
        {
            _hp -= damageDelivery.damage;
        }

        // The ratio takes a share of maximum HP on top of flat damage; max 100, HP 30, damage 10,
        // ratio 0.2 gives 30 - 10 - 20 = 0, which counts as death.
        if (damageDelivery.hpDamageRatio > 0.0f)
        {
            _hp -= _tbLevel.hp * damageDelivery.hpDamageRatio;
        }

        if (_hp > 0.0f)
        {
            if (_flashEffect)
            {
                _flashEffect.Play();
            }

            if (_hpGuage)
            {
                _hpGuage.SetGuage(_tbLevel.hp, _hp, true);
            }
        }
        else
        {
            // Dead
            _hp = 0.0f;

            // HP is clamped to zero above, so the gauge shows empty even after overkill.
            if (_hpGuage)
            {
                _hpGuage.SetGuage(_tbLevel.hp, _hp, false);
            }

            _throwDelivery.sender = damageDelivery.sender;
            _throwDelivery.throwWhenDie = damageDelivery.throwWhenDie;
            _throwDelivery.startPos = _transform.position;
            // The body is thrown DIE_THROW_DISTANCE away from the hit point, along the line from
            // hitPos through the enemy.
            _throwDelivery.finishPos = _transform.position - Vector3.Normalize(damageDelivery.hitPos - _transform.position) * GlobalDefines.DIE_THROW_DISTANCE;
            _throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
            _throwDelivery.startTime = Time.time;

            // Items drop only when the killer is one of these four sender types.
            if (damageDelivery.sender == GlobalDefines.OBJECT_TYPE.Ball || damageDelivery.sender == GlobalDefines.OBJECT_TYPE.Paddle || 
                damageDelivery.sender == GlobalDefines.OBJECT_TYPE.Frined || damageDelivery.sender == GlobalDefines.OBJECT_TYPE.Gimmick)
            {
                SingletonGameObject<DropItemManager>.Instance.DropItem(_tbLevel.dropMinCount,_tbLevel.dropMaxCount,
                PlayManager.Instance.GetCurrentStageTableData().dropID, _tbLevel.level, _transform.position);
            }

            // UI Score
            int currentKillCount = 0;
            int currentScore = 0;
            if (damageDelivery.sender == GlobalDefines.OBJECT_TYPE.Ball)
            {
                // Both counts get one added, so this kill and the current bounce are included in
                // the score.
                currentKillCount = damageDelivery.ballKillCount + 1;
                currentScore = ScoreController.Instance.CalcScoreKillByBall(damageDelivery.ballBounceCount + 1, currentKillCount, _tbLevel.score, _transform.position.z);
            }
            else if(damageDelivery.sender == GlobalDefines.OBJECT_TYPE.Paddle)
            {
                currentScore = ScoreController.Instance.CalcScoreKilled(_tbLevel.score);
            }
            // The combo popup appears for every kill; senders other than Ball and Paddle show a
            // score and kill count of zero.
            GameObject goUI = Singleton<PlayUIManager>.Instance.GetInactiveUI("Combo");
            UIComboScore tmpComboScore = goUI.GetComponent<UIComboScore>();
            tmpComboScore.StartOperation(_transform.position + hpBarLocalPosition, currentScore, currentKillCount);
        }

        return _hp;
    }

    public override void TakeBuff(GlobalDefines.BuffDelivery buffDelivery)
    {
        // Buffs are ignored while the block cannot update.
        if (!IsUpdatable())
        {
            return;
        }
        _buffManager.SetBuff(buffDelivery.buff);
    }

    /// <summary>
    /// Coroutine that asks the Seeker for a path and waits for it; on error the waypoint index is
    /// left as it was.
    /// </summary>
    protected IEnumerator FindPath(Vector3 destPos)
    {
        if (!_seeker)
        {
            yield break;
        }

        // this method goes through all possible paths asynchronously 
        _path = _seeker.StartPath(_transform.position, destPos);

        yield return StartCoroutine(_path.WaitForPath());
        if (!_path.error)
        {
            _currentWaypoint = 0;
        }
    }

    /// <summary>
    /// One movement step per call, turning toward and moving to the current waypoint.
    /// </summary>
    protected virtual void MovePath()
    {
        if (_seeker == null)
        {
            return;
        }

        // Reaching z of -14.5 or below ends the game, and no further movement happens.
        if (_transform.position.z <= -14.5f)
        {
            PlayManager.Instance.GameOver();
            return;
        }

        // Past the last waypoint the enemy stays where it is until a new path resets the index.
        if (_currentWaypoint >= _path.vectorPath.Count)
        {
            return;
        }

        // Let's move to next waypoint
        Vector3 p1 = _path.vectorPath[_currentWaypoint];

        Vector3 dir = p1 - _transform.position;
        if (dir != Vector3.zero)
        {
            Quaternion rotation = Quaternion.LookRotation(dir);
            // Slerp turns only part of the way each frame, so a larger rotationSpeed turns faster.
            _transform.rotation = Quaternion.Slerp(_transform.rotation, rotation, Time.deltaTime * rotationSpeed);
        }

        // MoveTowards never overshoots the waypoint, whatever the frame time.
        _transform.position = Vector3.MoveTowards(_transform.position, p1, Time.deltaTime * MoveSpeed);

        if (Vector3.Distance(transform.position, p1) < _nextWaypointDistance)
        {
            _currentWaypoint++;
        }
    }

    /// <summary>
    /// Knockback always pushes toward positive z and is clamped so the enemy's far edge stays at
    /// 14.5; with _zHalfSize 0.5 the limit is 14, so z 12 with distance 3 ends at 14.
    /// </summary>
    protected virtual Vector3 GetKnockbackDestPosition(Vector3 currPos, float knockbackDistance)
    {
        Vector3 knockbackDestPos = currPos;
        knockbackDestPos.z += knockbackDistance;

        float maxRangeZ = (14.5f - _zHalfSize);
        if (knockbackDestPos.z > maxRangeZ)
        {
            knockbackDestPos.z = maxRangeZ;
        }

        return knockbackDestPos;
    }

    /// <summary>
    /// The box is cast from height 0.5 along the enemy's facing, but with identity rotation the box
    /// stays axis-aligned however the enemy is turned.
    /// </summary>
    protected virtual RaycastHit[] GetHitsByBoxCast(float distance)
    {
        Vector3 startPos = _transform.position;
        startPos.y = 0.5f;
        return Physics.BoxCastAll(startPos, new Vector3(_xHalfSize, 0.5f, _zHalfSize), _transform.forward, Quaternion.identity, distance);
    }

    /// <summary>
    /// Returns the first hit, in BoxCastAll's order, whose tag matches any of targetTags, skipping
    /// this enemy's own collider; null if none match.
    /// </summary>
    protected virtual Transform SearchTargetByBoxCast(string[] targetTags, float distance)
    {
        RaycastHit[] hits = GetHitsByBoxCast(distance);
        for (int i = 0; i < hits.Length; ++i)
        {
            for (int j = 0; j < targetTags.Length; ++j)
            {
                if (_transform != hits[i].collider.transform && hits[i].collider.CompareTag(targetTags[j]))
                {
                    return hits[i].collider.transform;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True only if the given transform's own collider is among the box-cast hits.
    /// </summary>
    protected virtual bool IsTargetByBoxCast(Transform targetTr, float distance)
    {
        RaycastHit[] hits = GetHitsByBoxCast(distance);
        for (var i = 0; i < hits.Length; ++i)
        {
            if (hits[i].collider.transform == targetTr)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only the position changes, and the current path and waypoint index are kept.
    /// </summary>
    public virtual void Teleport(Vector3 position)
    {
        _transform.position = position;
    }

    /// <summary>
    /// Healing is capped at the level's maximum HP; HP 90, max 100 and amount 20 gives 100.
    /// </summary>
    public virtual float Cure(float amount)
    {
        if (_isDie)
        {
            return _hp;
        }

        _hp += amount;
        if (_hp > _tbLevel.hp)
        {
            _hp = _tbLevel.hp;
        }

        if (_hpGuage)
        {
            _hpGuage.SetGuage(_tbLevel.hp, _hp, true);
        }

        return _hp;
    }

    public virtual float GetCollisionPower()
    {
        // With no level data loaded the enemy deals no collision power.
        return ((_tbLevel != null) ? _tbLevel.collisionPower : 0.0f);
    }

    protected virtual void CommonState_Update()
    {
        if (!IsUpdatable())
        {
            return;
        }

        // Buff timers advance only on frames when the block is updatable.
        _buffManager.Update(Time.deltaTime);
    }

    /// <summary>
    /// Only slow and stun buffs have effects; other buff types and event kinds are ignored, as are
    /// buffs whose effect was never attached.
    /// </summary>
    protected virtual void OnBuffEvent(Buff.TYPE buffType, BuffManager.EVENT_TYPE eventType)
    {
        if (buffType == Buff.TYPE.DecreaseMoveSpeed)
        {
            if (_fxBuffSlowMoving != null)
            {
                if (eventType == BuffManager.EVENT_TYPE.START)
                {
                    _fxBuffSlowMoving.Play();
                }
                else if (eventType == BuffManager.EVENT_TYPE.FINISH)
                {
                    _fxBuffSlowMoving.Stop();
                }
            }
        }
        else if (buffType == Buff.TYPE.Stun)
        {
            if (_fxBuffStun != null)
            {
                if (eventType == BuffManager.EVENT_TYPE.START)
                {
                    _fxBuffStun.Play();
                }
                else if (eventType == BuffManager.EVENT_TYPE.FINISH)
                {
                    _fxBuffStun.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Every spawn point inside the z range with no PADDLE, PROP or GIMMICK collider within
    /// spawnRadius gets one summoned block, so a call can summon several.
    /// </summary>
    protected void SummonEnemy(Transform[] trSpawnPositions, int[] summonedBlockIDs, float minSpawnZPos, float maxSpawnZPos, float spawnRadius)
    {
        if (summonedBlockIDs.Length <= 0)
        {
            return;
        }

        for (int i = 0; i < trSpawnPositions.Length; ++i)
        {
            if (minSpawnZPos > trSpawnPositions[i].position.z || maxSpawnZPos < trSpawnPositions[i].position.z)
            {
                continue;
            }

            bool canNotSpawn = false;
            var cols = Physics.OverlapSphere(trSpawnPositions[i].position, spawnRadius);
            for (int j = 0; j < cols.Length; ++j)
            {
                if (cols[j].CompareTag("PADDLE") ||
                    cols[j].CompareTag("PROP") ||
                    cols[j].CompareTag("GIMMICK"))
                {
                    canNotSpawn = true;
                    break;
                }
            }
            if (canNotSpawn)
            {
                continue;
            }

            // The integer Random.Range excludes its upper bound, so any index of the array can be
            // chosen.
            int randomIndex = Random.Range(0, summonedBlockIDs.Length);
            int summonedBlockID = summonedBlockIDs[randomIndex];
            Block block = SingletonGameObject<BlockManager>.Instance.GetInactiveBlock(summonedBlockID);

            block.SetPosition(trSpawnPositions[i].position);
            // The summoned block is started as a spawn, at the chosen spawn point's position.
            block.StartOperation(true);
        }
    }
}
