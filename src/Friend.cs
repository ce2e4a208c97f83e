/*
 * Drives one allied unit through NONE, IDLE, SKILL, TAKE_DAMAGE and DIE states. Callers Init it
 * with table data, run LoadStuffs to fetch its HP bar, skill, effects and sounds, then call
 * StartOperation to attach the HP bar, enable colliders and go IDLE. A touch on its own collider
 * moves it into SKILL. TakeDamage subtracts HP and moves it to TAKE_DAMAGE or, at zero, to DIE,
 * which disables colliders and hides the object. The end-of-game flag, _stopAction and _isDie gate
 * every non-forced SetState through IsUpdatable, while clear-stage and game-over events force it
 * back to NONE.
 */
using System;
using System.Collections;
using UnityEngine;

public class Friend : StateMachines
{
	public enum STATE
	{
		NONE,
		IDLE,
		SKILL,
		TAKE_DAMAGE,
		DIE
	}

	[Serializable]
	public class AnimationClips
	{
		public AnimationClip idle;
		public AnimationClip skill;
		public AnimationClip damage;
		public AnimationClip die;
	}

	[Serializable]
	public class AnimationStates
	{
		public AnimationState idle;
		public AnimationState skill;
		public AnimationState damage;
		public AnimationState die;
	}

	[Serializable]
	public class EffectOnState
	{
		public GlobalDefines.EffectInformation damage;
		public GlobalDefines.EffectInformation die;
	}

	[Serializable]
	public class SoundOnState
	{
		public string damage;
		public string die;
	}

	/// <summary>
	/// Every collider on this object and its children; SetActiveColliders toggles them all
	/// together.
	/// </summary>
	private Collider[] _colliders;

	private TableFriend.Data _tbFriend;

	private TableFriendLevel.Data _tbLevel;

	private UIHPGuage hpGuage;

	private FlashEffect flashEffect;

	private Skill _skill;

	/// <summary>
	/// _stopAction and _isDie both make IsUpdatable return false; StartOperation clears them and
	/// DIE_EnterState sets _isDie.
	/// </summary>
	private bool _stopAction;

	private bool _isDie;

	[Header("[Debug Friend]")]
	public float _hp;

	[Header("[Setting HP Bar]")]
	public Vector3 hpBarLocalPosition;

	public Vector3 hpBarLocalScale;

	[Header("[Setting Animation State]")]
	public AnimationClips aniClips;

	/// <summary>
	/// Built in OnAwake. Damage and die are filled from aniClips only when their clips are set, and
	/// a null entry makes the enter-state handlers skip that animation.
	/// </summary>
	protected AnimationStates aniStates;

	[Header("[Setting Effect]")]
	public EffectOnState fxOnState;

	/// <summary>
	/// Effect names here are preloaded by LoadEffects and matched by OnAnimationEffectEvent;
	/// sfxOnAnimation works the same way for sounds.
	/// </summary>
	public GlobalDefines.EffectInformation[] fxOnAnimation;

	[Header("[Setting Sound]")]
	public SoundOnState sfxOnState;

	public string[] sfxOnAnimation;

	protected override void OnAwake()
	{
		base.OnAwake();
		_transform = base.transform;
		_colliders = GetComponentsInChildren<Collider>();
		_animation = GetComponentInChildren<Animation>();
		flashEffect = GetComponent<FlashEffect>();
		aniStates = new AnimationStates();
		if (aniClips.damage != null)
		{
			// Animation states are looked up by clip name, so the clip must also be present on the
			// child Animation component.
			aniStates.damage = _animation[aniClips.damage.name];
		}
		if (aniClips.die != null)
		{
			aniStates.die = _animation[aniClips.die.name];
		}
		// Forced so the initial NONE is set even when IsUpdatable would refuse it, for example
		// after the game has ended.
		SetState(STATE.NONE, force: true);
	}

	protected virtual void OnEnable()
	{
		// Subscribing on enable and unsubscribing on disable means a friend hidden by
		// FinishOperation receives neither play-state changes nor touches.
		PlayManager.OnChangePlayState += OnChangePlayState;
		InputController.begin0 += OnInputBegin;
	}

	protected virtual void OnDisable()
	{
		PlayManager.OnChangePlayState -= OnChangePlayState;
		InputController.begin0 -= OnInputBegin;
	}

	public void Init(int level, TableFriend.Data tbData)
	{
		_tbFriend = tbData;
		// Level stats are looked up by friend id plus level, and _hp starts at that level's
		// maximum.
		_tbLevel = TableFriendLevel.Instance.GetData(tbData.id, level);
		_hp = _tbLevel.hp;
	}

	private void OnChangePlayState(PlayManager.STATE playState)
	{
		if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
		{
			// Stopping coroutines first ends any running enter-state sequence, such as a damage
			// animation that would later set IDLE, before NONE is forced.
			StopAllCoroutines();
			SetState(STATE.NONE, force: true);
		}
	}

	public IEnumerator LoadStuffs()
	{
		// The HP bar must be loaded here because StartOperation takes an "HPBar" instance from
		// PlayUIManager.
		yield return StartCoroutine(Singleton<PlayUIManager>.Instance.LoadUIObject(GlobalData.abVer.uiPlay, "UIPlay", "HPBar"));
		yield return StartCoroutine(LoadSkill());
		yield return StartCoroutine(LoadEffects());
		yield return StartCoroutine(LoadSounds());
	}

	public IEnumerator LoadSkill()
	{
		// An empty skill name means no skill; _skill stays null and StartOperation skips it.
		if (_tbFriend.skillName == string.Empty)
		{
			yield break;
		}
		// The skill id is found by matching skillName in TableSkill. The skill is parented without
		// keeping its world transform, then moved onto the friend's position.
		_skill = SingletonGameObject<SkillManager>.Instance.InstantiateSkill(TableSkill.Instance.listData.Find(data => data.name == _tbFriend.skillName).id, false);
		if (_skill == null)
		{
			yield break;
		}
		_skill.transform.SetParent(_transform, false);
		_skill.transform.position = _transform.position;
		yield return StartCoroutine(_skill.LoadStuffs());
	}

	public IEnumerator LoadEffects()
	{
		// Empty names are skipped, so unset effect slots trigger no load; LoadSounds below follows
		// the same rule.
		if (fxOnState.damage.name != string.Empty)
		{
			yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.damage.name));
		}
		if (fxOnState.die.name != string.Empty)
		{
			yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.die.name));
		}
		for (int i = 0; i < fxOnAnimation.Length; i++)
		{
			if (fxOnAnimation[i].name != string.Empty)
			{
				yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnAnimation[i].name));
			}
		}
	}

	public IEnumerator LoadSounds()
	{
		if (sfxOnState.damage != string.Empty)
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.damage));
		}
		if (sfxOnState.die != string.Empty)
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.die));
		}
		for (int i = 0; i < sfxOnAnimation.Length; i++)
		{
			if (sfxOnAnimation[i] != string.Empty)
			{
				yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnAnimation[i]));
			}
		}
	}

	public Transform GetTransform()
	{
		return _transform;
	}

	public bool IsUpdatable()
	{
		// A missing PlayManager counts as the game not having ended.
		if (PlayManager.Instance != null && PlayManager.Instance.IsEndGame)
		{
			return false;
		}
		if (_stopAction || _isDie)
		{
			return false;
		}
		return true;
	}

	public bool SetState(Enum state, bool force = false)
	{
		// Without force, the change is refused and false is returned whenever IsUpdatable is
		// false; with force, the state is always assigned.
		if (IsUpdatable() || force)
		{
			CurrentState = state;
			return true;
		}
		return false;
	}

	public bool IsActiveState()
	{
		// NONE covers both the time before StartOperation and the time after death, so only IDLE,
		// SKILL and TAKE_DAMAGE count as active.
		return (STATE)CurrentState != STATE.NONE && (STATE)CurrentState != STATE.DIE;
	}

	private bool IsPlaySkillState()
	{
		return (STATE)CurrentState == STATE.SKILL;
	}

	private void SetActiveColliders(bool active)
	{
		for (int i = 0; i < _colliders.Length; i++)
		{
			_colliders[i].enabled = active;
		}
	}

	public void StartOperation()
	{
		_stopAction = false;
		_isDie = false;
		// Unity's bool conversion is false for a null or destroyed object, so a friend without a
		// skill skips this.
		if ((bool)_skill)
		{
			_skill.StartOperation(GlobalDefines.OBJECT_TYPE.Frined, _transform, _tbLevel.level);
		}
		// The HP bar is taken from the UI pool only once and kept as a child, so repeated starts
		// reuse it.
		if (hpGuage == null)
		{
			GameObject gameObject = Singleton<PlayUIManager>.Instance.CutInactiveUI("HPBar");
			gameObject.transform.SetParent(_transform);
			gameObject.transform.localPosition = hpBarLocalPosition;
			gameObject.transform.localScale = hpBarLocalScale;
			hpGuage = gameObject.GetComponent<UIHPGuage>();
		}
		// _hp is not reset here; the gauge shows what Init or earlier damage left, measured
		// against the level maximum.
		hpGuage.SetGuage(_tbLevel.hp, _hp, false);
		SetActiveColliders(active: true);
		// This call is not forced, so it is refused when IsUpdatable is false, such as after the
		// game has ended.
		SetState(STATE.IDLE);
	}

	public void FinishOperation(bool disappear)
	{
		SetActiveColliders(active: false);
		// If the object is already inactive, the skill is not finished and nothing is hidden;
		// colliders are turned off in either case.
		if (_transform.gameObject.activeSelf)
		{
			if ((bool)_skill)
			{
				_skill.FinishOperation();
			}
			base.gameObject.SetActive(!disappear);
		}
	}

	private IEnumerator IDLE_EnterState()
	{
		_animation.Play(aniClips.idle.name);
		yield break;
	}

	private IEnumerator TAKE_DAMAGE_EnterState()
	{
		PlaySfxDamage();
		PlayFxDamage();
		flashEffect.Play();
		// After the optional damage animation the friend returns to IDLE, unless IsUpdatable
		// blocks the change by then.
		if (aniStates.damage != null)
		{
			yield return PlayAnimation(aniStates.damage);
		}
		SetState(STATE.IDLE);
	}

	private IEnumerator SKILL_EnterState()
	{
		// Entering SKILL requires LoadSkill to have created _skill, because it is used here
		// without a check.
		_skill.Play();
		if (aniStates.skill != null)
		{
			yield return PlayAnimation(aniStates.skill);
		}
	}

	private void SKILL_Update()
	{
		// Leaves SKILL as soon as the skill reports that it is no longer playing.
		if (IsUpdatable() && !_skill.IsPlayState())
		{
			SetState(STATE.IDLE);
		}
	}

	private IEnumerator DIE_EnterState()
	{
		SetActiveColliders(active: false);
		// _isDie is set before the effects and animation, so IsTakableDamage and IsUpdatable
		// reject hits and state changes during them.
		_isDie = true;
		PlaySfxDie();
		PlayFxDie();
		if (aniStates.die != null)
		{
			yield return PlayAnimation(aniStates.die);
		}
		// Assigned directly because _isDie makes IsUpdatable false, so SetState without force
		// would refuse NONE.
		CurrentState = STATE.NONE;
		FinishOperation(disappear: true);
	}

	public virtual bool IsTakableDamage()
	{
		if (_isDie)
		{
			return false;
		}
		if (IsPlaySkillState())
		{
			return false;
		}
		return true;
	}

	private float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
	{
		if (!IsTakableDamage())
		{
			return _hp;
		}
		// Example: with _hp 30, damage 10 leaves 20, giving a soft shake, a gauge update and
		// TAKE_DAMAGE. Damage 40 gives -10, clamped to 0, with a hard shake and DIE.
		_hp -= damageDelivery.damage;
		if (_hp > 0f)
		{
			PlayManager.Instance.ShakeCamera(CameraShaker.TYPE.SOFT);
			hpGuage.SetGuage(_tbLevel.hp, _hp, true);
			SetState(STATE.TAKE_DAMAGE);
		}
		else
		{
			PlayManager.Instance.ShakeCamera(CameraShaker.TYPE.HARD);
			_hp = 0f;
			hpGuage.SetGuage(_tbLevel.hp, _hp, true);
			SetState(STATE.DIE);
		}
		return _hp;
	}

	protected virtual void OnInputBegin(RaycastHit[] hits, int id, float x, float y, float dx, float dy)
	{
		if (y > -14f || !IsUpdatable() || PlayManager.Instance.GetGameState() != PlayManager.STATE.PLAY)
		{
			return;
		}
		for (int i = 0; i < hits.Length; i++)
		{
			// Only a hit whose collider is on this very GameObject counts; a collider on a child
			// object does not match.
			if (object.ReferenceEquals(hits[i].collider.gameObject, base.gameObject))
			{
				// Stops at the first matching hit; SetState may still refuse the change.
				SetState(STATE.SKILL);
				break;
			}
		}
	}

	private void OnAnimationEffectEvent(string effectName)
	{
		for (int i = 0; i < fxOnAnimation.Length; i++)
		{
			// The first entry with a matching name plays, at its own transform when one is set and
			// otherwise at the friend's position; an unknown name only logs a warning.
			if (fxOnAnimation[i].name == effectName)
			{
				SingletonGameObject<EffectManager>.Instance.Play(fxOnAnimation[i].name, (!(fxOnAnimation[i].transform != null)) ? _transform.position : fxOnAnimation[i].transform.position);
				return;
			}
		}
		Debug.LogWarning("Can't find effect: " + effectName);
	}

	private void OnAnimationSoundEvent(string soundName)
	{
		for (int i = 0; i < sfxOnAnimation.Length; i++)
		{
			if (sfxOnAnimation[i] == soundName)
			{
				SoundManager.Instance.PlayOneShot(sfxOnAnimation[i]);
				return;
			}
		}
		Debug.LogWarning("Can't find sound: " + soundName);
	}

	protected virtual void PlayFxDamage()
	{
		// Plays only when a name is set, at the configured transform or else at the friend's
		// position; the die, damage-sound and die-sound helpers below use the same empty-name
		// check.
		if (fxOnState.damage.name != string.Empty)
		{
			SingletonGameObject<EffectManager>.Instance.Play(fxOnState.damage.name, (!(fxOnState.damage.transform != null)) ? _transform.position : fxOnState.damage.transform.position);
		}
	}

	protected virtual void PlayFxDie()
	{
		if (fxOnState.die.name != string.Empty)
		{
			SingletonGameObject<EffectManager>.Instance.Play(fxOnState.die.name, (!(fxOnState.die.transform != null)) ? _transform.position : fxOnState.die.transform.position);
		}
	}

	protected virtual void PlaySfxDamage()
	{
		if (sfxOnState.damage != string.Empty)
		{
			SoundManager.Instance.PlayOneShot(sfxOnState.damage);
		}
	}

	protected virtual void PlaySfxDie()
	{
		if (sfxOnState.die != string.Empty)
		{
			SoundManager.Instance.PlayOneShot(sfxOnState.die);
		}
	}
}
