/*
 * Base for blocks that spawn other blocks in timed waves, read from TableSummoner and
 * TableSummonerWave. Each wave runs a cycle: PreDelayWave starts a timer, CommonState_Update calls
 * SummonBlocks once preDelayTime has passed, and then calls FinishWave once postDelayTime has
 * passed. FinishWave repeats the wave up to its loopCount, then moves to the next wave ID and
 * wraps back to the first. Subclasses drive the cycle by calling CommonState_Update each frame and
 * overriding SummonBlocks to place blocks. Hit points come from the table, and a table hp of zero
 * or less makes the summoner unbreakable.
 */
using UnityEngine;
using System;

public abstract class Summoner : Block
{
    public enum SUMMONER_TYPE { NONE }
    public enum WAVE_STATUS { None, PreDelay, Summon, PostDelay, Finsh }

    private FlashEffect _flashEffect;

    [Header("Debug Summoner")]
    [SerializeField]
    protected TableSummoner.Data _tbSummoner;
    [SerializeField]
    protected TableSummonerWave.Data _tbWave;
    [SerializeField]
    protected float _hp;
    [SerializeField]
    protected bool _unbreakable;
    [SerializeField]
    protected int _playWaveCount;
    [SerializeField]
    protected int _currWaveIdx;
    [SerializeField]
    protected WAVE_STATUS _waveStatus;
    [SerializeField]
    protected int _waveLoopCount;
    /// <summary>
    /// Seconds spent in the current delay phase; reset to zero whenever the phase changes.
    /// </summary>
    protected float _waveTime;

    protected override void OnAwake()
    {
        base.OnAwake();
        _flashEffect = GetComponent<FlashEffect>();
    }

    public override void Init(TableBlock.Data _tbBlock)
    {
        base.Init(_tbBlock);

        _currWaveIdx = 0;
        // The block's id is used as the summoner table key, and the first wave's data is loaded
        // right away.
        _tbSummoner = TableSummoner.Instance.GetDataByID(_tbBlock.id);
        _tbWave = TableSummonerWave.Instance.GetDataByID(_tbSummoner.waveIDs[_currWaveIdx]);

        _hp = _tbSummoner.hp;
        if (_tbSummoner.hp <= 0)
        {
            _unbreakable = true;
        }

        // Registers the block IDs of every wave with BlockManager for preloading, not just those
        // of the first wave.
        for (int i = 0; i < _tbSummoner.waveIDs.Length; i++)
        {
            TableSummonerWave.Data _tbWave = TableSummonerWave.Instance.GetDataByID(_tbSummoner.waveIDs[i]);
            SingletonGameObject<BlockManager>.Instance.AddPreloadBlocks(_tbWave.blockIDs);
        }
    }
    
    public override void StartOperation(bool isSpawn)
    {
        base.StartOperation(isSpawn);
        _currWaveIdx = 0;

        _hp = _tbSummoner.hp;
        if (_tbSummoner.hp <= 0)
        {
            _unbreakable = true;
        }

        StartNewWave(_tbSummoner.waveIDs[_currWaveIdx]);
    }
    
    protected override void Die()
    {
        base.Die();
    }

    public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
    {
        // A dead summoner ignores damage and reports its remaining hp.
        if (_isDie)
            return _hp;

        if (!_unbreakable)
        {
            if (damageDelivery.instantDeath)
            {
                _hp = 0;
            }
            else
            {
                _hp -= damageDelivery.damage;
            }

            if (_hp > 0)
            {
                if (_flashEffect)
                {
                    _flashEffect.Play();
                }
            }
            else
            {
                // At zero or below, hp is clamped to 0 and a throw is set up. finishPos lies
                // DIE_THROW_DISTANCE from the current position, in the direction opposite to
                // hitPos.
                _hp = 0;

                _throwDelivery.sender = damageDelivery.sender;
                _throwDelivery.startPos = _transform.position;
                _throwDelivery.finishPos = _transform.position - Vector3.Normalize(damageDelivery.hitPos - _transform.position) * GlobalDefines.DIE_THROW_DISTANCE;
                _throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
                _throwDelivery.startTime = Time.time;
            }
        }

        return _hp;
    }
    
    public override void TakeBuff(GlobalDefines.BuffDelivery buffDelivery)
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        
    }

    protected virtual void CommonState_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        if (_waveStatus == WAVE_STATUS.PreDelay)
        {
            _waveTime += Time.deltaTime;

            if (_waveTime >= _tbWave.preDelayTime)
            {
                SummonBlocks(_tbWave.blockIDs);
            }
        }
        else if(_waveStatus == WAVE_STATUS.PostDelay)
        {
            _waveTime += Time.deltaTime;

            if (_waveTime >= _tbWave.postDelayTime)
            {
                FinishWave();
            }
        }
    }

    protected virtual void StartNewWave(int newWaveID)
    {
        // Table data is fetched only when the id changes, so a summoner with a single wave reuses
        // its loaded data.
        if(_tbWave.id != newWaveID)
        {
            _tbWave = TableSummonerWave.Instance.GetDataByID(newWaveID);
        }

        if(_tbWave.displayWarning)
        {
            Singleton<UIPlay>.Instance.PlayMessage(UIPlay.MESSAGE_TYPE.WARNING, false);
        }

        _waveLoopCount = 0;
        PreDelayWave();
    }

    protected virtual void PreDelayWave()
    {
        _waveStatus = WAVE_STATUS.PreDelay;
        _waveTime = 0;
        _playWaveCount++;
    }

    protected virtual void SummonBlocks(int[] blockIDs)
    {
        _waveStatus = WAVE_STATUS.PostDelay;
        _waveTime = 0;
    }

    protected virtual void FinishWave()
    {
        _waveLoopCount++;

        // With loopCount 3 the wave runs three times; a loopCount of 0 or 1 runs it once, because
        // the counter is already 1 here.
        if (_waveLoopCount < _tbWave.loopCount)
        {
            PreDelayWave();
        }
        else
        {
            if(_tbWave.finishIncreaseLevel > 0)
            {
                PlayManager.Instance.IncreaseStageLevel(_tbWave.finishIncreaseLevel);
            }

            _currWaveIdx++;

            // For example, with three wave IDs, leaving index 2 wraps back to 0, so the waves
            // cycle without end.
            if (_currWaveIdx >= _tbSummoner.waveIDs.Length)
            {
                _currWaveIdx = 0;
            }

            StartNewWave(_tbSummoner.waveIDs[_currWaveIdx]);
        }
    }
}
