/*
 * Summoner that fills a row of 14 slots with randomly chosen blocks at each wave's summon step,
 * playing an idle or summon animation to match. The slots sit one unit apart along x, starting at
 * _startSummonPosition. When play starts it begins operating, restoring wave progress from
 * continue data in a continued game. When the stage is cleared or lost it saves that progress and
 * stops. The summon animation plays once and then hands back to idle, and both states advance the
 * shared wave timer.
 */
using UnityEngine;
using System.Collections;
using System;

public class SummonerInfinity : Summoner
{
    public enum STATE
    {
        NONE,
        IDLE,
        SUMMON
    }
        
    [Serializable]
    public class AnimationClips
    {
        public AnimationClip idle;
        public AnimationClip summon;
    }

    [Serializable]
    public class AnimationStates
    {
        public AnimationState idle;
        public AnimationState summon;
    }

    [Serializable]
    public class EffectOnState
    {
        public GlobalDefines.EffectInformation summon;
    }

    [Serializable]
    public class SoundOnState
    {
        public string summon;
    }

    /// <summary>
    /// Row width in slots, the number of slots skipped when a slot stays empty, and how many random
    /// picks are tried to find a block that fits.
    /// </summary>
    protected const int SUMMON_COUNT = 14;
    protected const int DEFAULT_SPAWN_SIZE = 1;
    protected const int LIMIT_RANDOM_COUNT = 10;
    
    [SerializeField]
    protected Vector3[] _summonPositions;

    [Header("[Setting Animation State]")]
    public AnimationClips aniClips;    
    protected AnimationStates _aniStates;

    [Header("[Setting Effect]")]
    public EffectOnState fxOnState;
    public GlobalDefines.EffectInformation[] fxOnAnimation;

    [Header("[Setting Sound]")]
    public SoundOnState sfxOnState;
    public string[] sfxOnAnimation;

    [Header("[Debug SummonerInfinity]")]
    [SerializeField]
    protected Vector3 _startSummonPosition = new Vector3(-6.5f, 0, 13.5f);

    protected override void OnAwake()
    {
        base.OnAwake();

        _summonPositions = new Vector3[SUMMON_COUNT];

        // With the default start of (-6.5, 0, 13.5), the slots run from x -6.5 to 6.5 in steps of
        // 1.
        for(int i = 0; i < SUMMON_COUNT; ++i)
        {
            _summonPositions[i] = new Vector3(_startSummonPosition.x + i, _startSummonPosition.y, _startSummonPosition.z);
        }

        _aniStates = new AnimationStates();

        // Animation states are looked up by clip name; a missing clip leaves its state null.
        if (aniClips.idle != null)
        {
            _aniStates.idle = defaultAnimation[aniClips.idle.name];
        }

        if (aniClips.summon != null)
        {
            _aniStates.summon = defaultAnimation[aniClips.summon.name];
        }
        
        SetState(STATE.NONE, true);
    }

    public override IEnumerator LoadStuffs()
    {
        yield break;
    }

    public override void SelfDestruct()
    {
    }

    protected override void OnChangePlayState(PlayManager.STATE playState)
    {              
        if (playState == PlayManager.STATE.PLAY)
        {
            StartOperation(false);
        }
        else if (playState == PlayManager.STATE.CLEAR_STAGE ||
            playState == PlayManager.STATE.GAME_OVER)
        {
            if(_isDie == false)
            {
                // Saves the count of waves played, the current wave index and the loop count
                // before stopping, so StartOperation can resume from them.
                GlobalData.continueData.SetWaveData(new ContinueData.Wave(this._playWaveCount, this._currWaveIdx, this._waveLoopCount));

                StopAllCoroutines();
                SetState(STATE.NONE, true);
            }
        }
    }

    public override void StartOperation(bool isSpawn)
    {
        base.StartOperation(isSpawn);

        // Continue data overrides the indices reset by the base class, and the wave data with them.
        if(GlobalData.continueData.IsContinuePlay())
        {
            ContinueData.Wave wave = GlobalData.continueData.GetWaveData();

            _playWaveCount = wave.count;
            _currWaveIdx = wave.idx;
            _waveLoopCount = wave.loopCount;
            // Wave data is reloaded for the restored index, replacing the first wave set by the
            // base call.
            _tbWave = TableSummonerWave.Instance.GetDataByID(_tbSummoner.waveIDs[_currWaveIdx]);
        }

        SetState(STATE.IDLE, false);
    }

    public override void FinishOperation()
    {
        base.FinishOperation();
    }
    
    protected override void SummonBlocks(int[] blockIDs)
    {
        base.SummonBlocks(blockIDs);

        SetState(STATE.SUMMON, false);

        int summonCount = 0;
        int spawnSize = 0;
        Vector3 pos = Vector3.zero;

        for (int i = 0; i < SUMMON_COUNT; ++i)
        {
            spawnSize = DEFAULT_SPAWN_SIZE;
            // The int overload of Random.Range excludes its maximum, so this gives 1 to 99. A
            // spawnProbability of 99 or more always spawns, and 0 never does.
            int probability = UnityEngine.Random.Range(1, 100);

            if(probability <= _tbWave.spawnProbability)
            {
                // Tries up to ten random picks for a block whose spawnSize fits the remaining
                // slots; if none fits, the slot stays empty and spawnSize stays 1.
                for (int j = 0; j < LIMIT_RANDOM_COUNT; ++j)
                {
                    int idx = UnityEngine.Random.Range(0, blockIDs.Length);                           
                    int spawnBlockID = blockIDs[idx];

                    Block spawnBlock = SingletonGameObject<BlockManager>.Instance.GetInactiveBlock(spawnBlockID);

                    if(spawnBlock.spawnSize > (SUMMON_COUNT - summonCount))
                    {
                        continue;
                    }
                    else
                    {
                        spawnSize = spawnBlock.spawnSize;
                        pos = _summonPositions[summonCount];

                        if(spawnSize > 1)
                        {
                            // A block that covers several slots is centred over them. Starting at
                            // slot 3 with size 2, x is midway between -3.5 and -2.5, which is
                            // -3.0.
                            pos.x = _summonPositions[summonCount].x + (_summonPositions[summonCount + (spawnSize - 1)].x - _summonPositions[summonCount].x) * 0.5f;
                        }

                        spawnBlock.SetPosition(pos);
                        spawnBlock.StartOperation(true);
                        break;
                    }
                }
            }

            // Moves past the slots just used, or past one slot when nothing spawned.
            summonCount += spawnSize;

            if (summonCount >= SUMMON_COUNT)
                break;
        }
    }    

    protected virtual IEnumerator IDLE_EnterState()
    {
        if (aniClips.idle != null)
        {
            _animation.Play(aniClips.idle.name);
        }

        yield break;
    }

    protected virtual void IDLE_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        // Advances the shared wave timer while idle.
        CommonState_Update();
    }

    protected virtual IEnumerator SUMMON_EnterState()
    {
        if (aniClips.summon != null)
        {
            // Waits for the summon animation to finish, then returns to IDLE; without a summon
            // clip it returns at once.
            yield return StateMachines.PlayAnimation(_aniStates.summon);
        }

        SetState(STATE.IDLE, false);
    }

    protected virtual void SUMMON_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        CommonState_Update();
    }
}
