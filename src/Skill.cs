/*
 * Base for skills with a use limit and a cooldown. Subclasses load assets, start the skill for an
 * owner and report when it is playing. Play succeeds only when IsPlayable allows it; it then
 * counts a use and restarts the cooldown. The cooldown advances in CommonState_Update, and only
 * after the play state has become PLAY.
 */
using UnityEngine;
using System.Collections;

public abstract class Skill : StateMachines {

	/// <summary>
	/// Type of skill
	/// </summary>
	public enum TYPE
	{
		None,
		Normal,
		Instant,
		PlayerUnique,
		CarUnique
	}

	/// <summary>
	/// skill grow method
	/// </summary> 
	public enum GROWTH_METHOD
	{
		None,
		Gold,
	}

	#region [ Debug Skill ]
	[Header("[Debug Skill]")]
	[SerializeField]
	protected TableSkill.Data _tbSkill;
	[SerializeField]
	protected bool _stopAction;
	[SerializeField]
	protected int _useCount;
	[SerializeField]
	protected float _coolTime;
	#endregion

	protected Transform _trOwner;
	protected bool _availableStart;
	protected int _maxUseCount;
	protected float _maxCoolTime;
	protected bool _countCoolTime;
	protected float _updateStateTime;

	#region [ Initialization ]
	public int ID { get; protected set; }

	protected override void OnAwake()
    {
        _transform = transform;
        ID = 0;
    }

    public virtual void Init(TableSkill.Data tbData)
	{
        _tbSkill = tbData;
        ID = tbData.id;
	}

	protected virtual void OnEnable()
	{
		PlayManager.OnChangePlayState += OnChangePlayState;
		PlayManager.OnChangeStopAction += OnChangeStopAction;
	}

    protected virtual void OnDisable()
	{
		PlayManager.OnChangePlayState -= OnChangePlayState;
		PlayManager.OnChangeStopAction -= OnChangeStopAction;
	}

    /// <summary>
    /// Cooldown counting begins only when a cooldown is configured and play starts.
    /// </summary>
    protected virtual void OnChangePlayState(PlayManager.STATE playState)
    {
        if (playState == PlayManager.STATE.PLAY)
        {
            if (_maxCoolTime > 0f)
                _countCoolTime = true;
        }
    }

    protected virtual void OnChangeStopAction(bool stopAction)
	{
		_stopAction = stopAction;
	}
	#endregion

	#region [ State ]
	public virtual bool IsUpdatable()
	{
		if (PlayManager.Instance != null && PlayManager.Instance.IsEndGame)
			return false;
        else if (_stopAction)
			return false;

		return true;
	}

	public virtual bool SetState(System.Enum state, bool force = false)
	{
		if (IsUpdatable() || force)
		{
			CurrentState = state;
			return true;
		}
		return false;
	}
	#endregion

	#region [ Spawn and Support Functions ]
	/// <summary>
	/// Usage and cooldown restart from zero, so a skill with a cooldown cannot be played until
	/// _maxCoolTime has passed.
	/// </summary>
	protected virtual void StartOperation(Transform trOwner)
	{
		_stopAction = false;
		_useCount = 0;
		_coolTime = 0f;
		_trOwner = trOwner;

		if (!_transform.gameObject.activeSelf)
			gameObject.SetActive(true);
	}

	/// <summary>
	/// CarUnique skills stay active when finished.
	/// </summary>
	public virtual void FinishOperation()
	{
		if (_tbSkill.type == TYPE.CarUnique)
			return;
		
		if (_transform.gameObject.activeSelf)
			gameObject.SetActive(false);
	}

	#region Play
	public abstract IEnumerator LoadStuffs();
	public abstract void StartOperation(GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level);

	public virtual bool Play()
	{
		if (!IsPlayable())
			return false;
		
		_useCount++;
		_coolTime = 0f;

		return true;
	}

	/// <summary>
	/// A zero _maxUseCount or _maxCoolTime means no limit. A skill already in its play state cannot
	/// be restarted.
	/// </summary>
	public virtual bool IsPlayable()
	{
		if (!IsUpdatable())
			return false;
		
		if (_maxUseCount > 0 && _useCount >= _maxUseCount)
			return false;
		
		if (_maxCoolTime > 0f && _coolTime < _maxCoolTime)
			return false;
		
		if (IsPlayState())
			return false;

		return true;
	}

	public abstract bool IsPlayState();
	#endregion
	#endregion

	#region [ State Methods ]
	protected virtual void CommonState_Update()
	{
		if (!IsUpdatable())
			return;

		if (_countCoolTime)
			_coolTime += Time.deltaTime;
	}
	#endregion

	#region [ Utils ]
	protected virtual void PlaySfx(string name)
	{
		if (name != string.Empty)
			SoundManager.Instance.PlayOneShot(name);
	}
	#endregion
}
