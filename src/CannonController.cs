/*
 * Spawns cannon volleys in timed waves. Init loads a wave row, cannons register through AddCannon,
 * and the play-state event starts or stops the state machine. While in PLAY, each elapsed cycleSec
 * rolls whether to fire, picks distinct cannon indices and gives each one a staggered Aim order.
 * After loopCount cycles the wave chains to nextID, or finishes when there is none. The wave row,
 * cannon list and picked-index set are shared across these steps, and Init clears the list, so it
 * must run before cannons register.
 */
using System.Collections.Generic;
using UnityEngine;

public class CannonController : StateMachines
{
    private static CannonController _instance;

    /// <summary>
    /// Lazy singleton. Unity's bool conversion treats a missing or destroyed component as false, so
    /// a stale reference is replaced by a scene search. If that finds nothing, a new GameObject is
    /// created to host the component.
    /// </summary>
    public static CannonController Instance
    {
        get
        {
            if(_instance == false)
            {
                _instance = (CannonController)GameObject.FindObjectOfType(typeof(CannonController));

                if(_instance == false)
                {
                    GameObject go = new GameObject();
                    go.name = "_CannonController";
                    _instance = go.AddComponent(typeof(CannonController)) as CannonController;
                }
            }

            return _instance;
        }
    }

    //----------------------------------------------------//
    public enum STATE
    {
        NONE = 0,
        STOP,
        PLAY,
    }

    private const int LIMIT_RANDOM_COUNT = 10;
    private const float AIMING_INTERVAL_TIME = 0.3f;
    
    [Header("Debug")]
    [SerializeField] private TableCannonControllerWave.Data _tbWave = null;
    [SerializeField] private bool _stopAction = false;
    [SerializeField] private bool _isDie = false;
    [SerializeField] private float _updateTime = 0f;
    [SerializeField] private float _loopCount = 0f;

    [SerializeField] private List<CannonRemote> _listCannon = new List<CannonRemote>();
    private HashSet<int> _hashLaunchIdx = new HashSet<int>();

    //----------------------------------------------------//
    private void Awake()
	{
        _transform = transform;

        _tbWave = null;

        // Forced because IsUpdatable stays false until Init loads a wave row.
        SetState(STATE.NONE, true);
    }

	private void OnEnable()
	{
        // Subscribes to the static play-state event only while enabled. OnDisable removes the
        // handler so the static delegate stops calling a disabled or destroyed controller.
        PlayManager.OnChangePlayState += OnChangePlayState;
    }

    private void OnDisable()
	{
        PlayManager.OnChangePlayState -= OnChangePlayState;
    }

    private void OnChangePlayState(PlayManager.STATE playState)
    {
        if(playState == PlayManager.STATE.PLAY)
        {
            StartOperation();
        }
        else if(playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
        {
            FinishOperation();
        }
    }

    /// <summary>
    /// Loads the wave row and empties the cannon list and picked indices. Cannons added before this
    /// call are dropped, so stage setup must call it before the cannons run their own Init.
    /// </summary>
    public void Init(int waveID)
    {
        _tbWave = TableCannonControllerWave.Instance.GetDataByID(waveID);

        _listCannon.Clear();
        _hashLaunchIdx.Clear();
    }

    public void AddCannon(CannonRemote cannon)
    {
        _listCannon.Add(cannon);
    }

    //----------------------------------------------------//

    private void StartOperation()
    {
        // Clears the stop and die flags first so the non-forced SetState(PLAY) can pass
        // IsUpdatable. It still fails if no wave row is loaded or the game has ended.
        _stopAction = false;
        _isDie = false;
        _updateTime = 0f;
        _loopCount = 0;

        SetState(STATE.PLAY);
    }

    private void FinishOperation()
    {
        _isDie = true;
        _updateTime = 0f;
        _loopCount = 0;

        // Forced because _isDie was just set, which makes IsUpdatable return false.
        SetState(STATE.STOP, true);
    }

    public virtual bool IsUpdatable()
	{
        if(PlayManager.Instance != null && PlayManager.Instance.IsEndGame)
		{
            return false;
        }

        if(_tbWave == null || _isDie || _stopAction)
            return false;

        return true;
    }

    //----------------------------------------------------//
    private bool SetState(STATE state, bool force = false)
	{
        // The force flag bypasses the updatable check; that is how NONE and STOP can be set while
        // no wave is loaded or the controller is dead.
        if(IsUpdatable() || force)
        {
            CurrentState = state;
            return true;
        }

        return false;
    }

    //----------------------------------------------------//
    //----------------------------------------------------//
    private void PLAY_Update()
    {
        if(!IsUpdatable())
            return;

        // Elapsed time accumulates until a full cycle passes. With cycleSec 2 a launch check
        // happens about every 2 seconds, and the timer restarts at zero instead of carrying the
        // overshoot.
        _updateTime += Time.deltaTime;

        if(_updateTime >= _tbWave.cycleSec)
        {
            // Integer Random.Range excludes its upper bound, so the roll is 1..99. With
            // launchProbability 30, a launch happens on rolls 1..29.
            int _rateProbability = Random.Range(1, 100);
            
            if(_rateProbability < _tbWave.launchProbability)
            {
                _hashLaunchIdx.Clear();

                // Adding 1 makes maxCannonCount inclusive: min 2 and max 3 yields 2 or 3.
                int launchCount = Random.Range(_tbWave.minCannonCount, _tbWave.maxCannonCount + 1);
                // When more launches are requested than cannons exist, every registered cannon is
                // picked.
                if(launchCount > _listCannon.Count)
                {
                    for(int i = 0; i < _listCannon.Count; i++)
                    {
                        _hashLaunchIdx.Add(i);
                    }
                }
                else
                {
                    // Draws random indices at most LIMIT_RANDOM_COUNT times and keeps only new
                    // ones. Repeated draws use up attempts, so the set can end with fewer than
                    // launchCount cannons.
                    for(int i = 0; i < LIMIT_RANDOM_COUNT; i++)
                    {
                        _rateProbability = Random.Range(0, _listCannon.Count);

                        if(!_hashLaunchIdx.Contains(_rateProbability))
                        {
                            _hashLaunchIdx.Add(_rateProbability);

                            if(_hashLaunchIdx.Count >= launchCount)
                                break;
                        }
                    }
                }


                // Each picked cannon aims AIMING_INTERVAL_TIME after the previous one: 0, 0.3 and
                // 0.6 s for three cannons. The delay still advances for a cannon that ignores the
                // order because it is not IDLE.
                float delayAiming = 0f;
                foreach(int idx in _hashLaunchIdx)
                {
                    float flightTime = Random.Range(_tbWave.cannonballMinTime, _tbWave.cannonballMaxTime);
                    float xMoveDistance = UtilFunctions.GetRandomFieldXPosition();

                    // The impact point takes a random field X with fixed y and z.
                    _listCannon[idx].Aim(delayAiming, flightTime, new Vector3(xMoveDistance, 0f, -11f));
                    
                    delayAiming += AIMING_INTERVAL_TIME;
                }
            }

            // Resets at the end of every cycle, whether or not a launch happened, so loopCount
            // counts cycles rather than volleys.
            _updateTime = 0f;
            _loopCount++;

            // A loopCount of 0 or less loops the current wave forever. Otherwise, after loopCount
            // cycles, a nextID of 0 or less ends operation and a positive one swaps in that wave
            // row with a fresh count.
            if(_tbWave.loopCount > 0 && _loopCount >= _tbWave.loopCount)
            {
                if(_tbWave.nextID <= 0)
                {
                    FinishOperation();
                    return;
                }

                _tbWave = TableCannonControllerWave.Instance.GetDataByID(_tbWave.nextID);
                _loopCount = 0f;
            }
        }
    }
}
