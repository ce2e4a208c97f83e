/*
 * Runs the player's paddle as a state machine over STATE, with each state's behaviour in methods
 * named after it plus EnterState, Update, OnTriggerEnter or OnTriggerStay. Init must run before
 * StartOperation, because the DRIVE and START_APPEAR paths read the attach transform and enemy
 * contact reads the level row. LoadStuffs preloads every effect and sound named in the inspector
 * settings, and animation events later play them by name. Touching an enemy damages both sides and
 * narrows the paddle's horizontal move limits so it stays clear of the enemy.
 */
using UnityEngine;
using System.Collections;

public class Player : Paddle
{
	/// <summary>
	/// CurrentState is cast to this enum before it is compared in IsControllable, IsPlaySkillState
	/// and IsTakableDamage.
	/// </summary>
	public enum STATE
	{
		NONE = 0,
		HIDE,
		DRIVE,
		START_APPEAR,
		FINISH_APPEAR,
		IDLE,
		PADDLED,
		SHOT,
		SKILL,
		TAKE_DAMAGE,
		DIE,
	}

	private TablePlayer.Data _tbPlayer;
	/// <summary>
	/// Level row chosen in Init; supplies the starting hp and the collisionPower dealt to enemies
	/// on contact.
	/// </summary>
	private TablePlayerLevel.Data _tbLevel;
	/// <summary>
	/// Position source copied every frame in DRIVE, and in SHOT and SKILL while driving; also the
	/// spawn point for START_APPEAR.
	/// </summary>
	private Transform _attachTr;
	/// <summary>
	/// Set true only by StartOperation(DRIVE) and cleared by Init and START_APPEAR; picks DRIVE or
	/// IDLE after a shot or skill and mutes enemy triggers in those states.
	/// </summary>
	private bool _isDrive;

	[System.Serializable]
	public class AnimationClips
	{
		public AnimationClip idle;
		public AnimationClip appear;
		public AnimationClip paddled;
		public AnimationClip shot;
		public AnimationClip skill;
		public AnimationClip damage;
		public AnimationClip die;
	}

	[Header ("[Setting Animation State]")]
	public AnimationClips aniClips;

	[System.Serializable]
	public class AnimationStates
	{
		public AnimationState idle;
		public AnimationState appear;
		public AnimationState paddled;
		public AnimationState shot;
		public AnimationState skill;
		public AnimationState damage;
		public AnimationState die;
	}
	/// <summary>
	/// Filled in OnAwake by looking each clip name up in the Animation component; a skill entry of
	/// null switches SKILL to calling the skill directly.
	/// </summary>
	protected AnimationStates aniStates;

	[System.Serializable]
	public class EffectOnState
	{
		public GlobalDefines.EffectInformation	damage;
		public GlobalDefines.EffectInformation	die;
	}

	[Header ("[Setting Effect]")]
	public EffectOnState fxOnState;
	/// <summary>
	/// Searched by name in OnAnimationEffectEvent; an entry without a transform plays at the
	/// paddle's own position.
	/// </summary>
	public GlobalDefines.EffectInformation[] fxOnAnimation;

	[System.Serializable]
	public class SoundOnState
	{
		public string	damage;
		public string	die;
	}

	[Header ("[Setting Sound]")]
	public SoundOnState sfxOnState;
	public string[] sfxOnAnimation;

	protected float _updateFinishAppearTime;
	[Header ("[Settings]")]
	public float finishAppearDuatation = 1f;

	protected override void OnAwake()
	{
		base.OnAwake();

		// Every field of aniClips is dereferenced here, so each clip must be assigned in the
		// inspector.
		aniStates = new AnimationStates();
		aniStates.idle = _animation[aniClips.idle.name];
		aniStates.appear = _animation[aniClips.appear.name];
		aniStates.paddled = _animation[aniClips.paddled.name];
		aniStates.shot = _animation[aniClips.shot.name];
		aniStates.skill = _animation[aniClips.skill.name];
		aniStates.damage = _animation[aniClips.damage.name];
		aniStates.die = _animation[aniClips.die.name];

		CurrentState = STATE.NONE;
	}

	public void Init (int level, TablePlayer.Data tbData, Transform attachTransform)
	{
		// The level row is fetched first so its hp can seed the base Init before the table data is
		// stored.
		_tbLevel = TablePlayerLevel.Instance.GetData(tbData.levelID, level);
		Init(_tbLevel.hp);

		_tbPlayer = tbData;
		_attachTr = attachTransform;
		_isDrive = false;
	}

	public int GetBallID ()
	{
		return _tbPlayer.ballID;
	}

	public override IEnumerator LoadStuffs ()
	{
		// Each step waits for the previous one, so loading is strictly sequential.
		yield return StartCoroutine(base.LoadStuffs());
		yield return StartCoroutine(LoadEffects());
		yield return StartCoroutine(LoadSounds());
		yield return StartCoroutine(LoadBonusProjectile());
	}

	protected IEnumerator LoadEffects ()
	{
		// Entries with empty names are skipped rather than loaded.
		if (fxOnState.damage.name != string.Empty) {
			yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.damage.name));
		}

		if (fxOnState.die.name != string.Empty) {
			yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.die.name));
		}

		for (int i = 0; i < fxOnAnimation.Length; i++) {
			if (fxOnAnimation[i].name != string.Empty) {
				yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnAnimation[i].name));
			}
		}
	}

	protected IEnumerator LoadSounds ()
	{
		if (sfxOnState.damage != string.Empty) {
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.damage));
		}
		if (sfxOnState.die != string.Empty) {
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.die));
		}

		for (int i = 0; i < sfxOnAnimation.Length; i++) {
			if (sfxOnAnimation[i] != string.Empty) {
				yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnAnimation[i]));
			}
		}
	}

	protected override void OnChangePlayState (PlayManager.STATE playState)
	{
		// Clearing the stage or losing forces NONE before the base class reacts, so no state
		// method keeps running.
		if (playState == PlayManager.STATE.CLEAR_STAGE ||
		    playState == PlayManager.STATE.GAME_OVER) {
			SetState(STATE.NONE, true);
		}

		base.OnChangePlayState(playState);
	}

	/// <summary>
	/// HIDE deactivates the object; DRIVE shows it with colliders off and follows the attach point;
	/// START_APPEAR snaps to that point and resets the gauges; IDLE only activates. Any other value
	/// runs just the base call.
	/// </summary>
	public void StartOperation (STATE startState)
	{
		base.StartOperation();

		if (startState == STATE.HIDE) {
			SetActiveColliders(false);
			gameObject.SetActive(false);
        }
        else if (startState == STATE.DRIVE)
        {
            gameObject.SetActive(true);
            SetActiveColliders(false);

            CurrentState = startState;

            _isDrive = true;
        }
        else if (startState == STATE.START_APPEAR) {
            _transform.position = _attachTr.position;
            gameObject.SetActive(true);

			SetActiveColliders(true);

			_hpGuage.SetGuage(_maxHP, _hp, false);
			_shieldGuage.SetGuage(_maxShieldPower, _shieldPower, false);
			_invincibilityGuage.SetGuage(0f, 0f, false);

			CurrentState = startState;

            _isDrive = false;
		}
		else if (startState == STATE.IDLE) {
			gameObject.SetActive(true);

			SetActiveColliders(true);

			CurrentState = startState;
		}
	}

	public override void FinishOperation (bool disappear)
	{
		// A hidden or already inactive player skips the teardown, so PlayerDestroyed is not
		// reported for it.
		if (_transform.gameObject.activeSelf) {
			SetActiveColliders(false);

			base.FinishOperation(disappear);

			PlayManager.Instance.PlayerDestroyed();
		}
	}

	protected override bool IsControllable ()
	{
		if (!base.IsControllable()) {
			return false;
		}
		
		// Input is refused in NONE, HIDE, DRIVE, START_APPEAR and DIE.
		if ((STATE)CurrentState != STATE.FINISH_APPEAR &&
		    (STATE)CurrentState != STATE.IDLE &&
		    (STATE)CurrentState != STATE.PADDLED &&
		    (STATE)CurrentState != STATE.SHOT &&
		    (STATE)CurrentState != STATE.SKILL &&
		    (STATE)CurrentState != STATE.TAKE_DAMAGE) {
			return false;
		}
		return true;
	}

	public bool IsPlaySkillState ()
	{
		if ((STATE)CurrentState == STATE.SKILL) {
			return true;
		}
		return false;
	}

	protected override void MoveByTouch (Vector3 destPosition, float xMoveDistance, HorizontalDirection hDir)
	{
		if (!IsUpdatable()) {
			return;
		}

		if (!IsControllable()) {
			return;
		}

		base.MoveByTouch(destPosition, xMoveDistance, hDir);
	}

	IEnumerator DRIVE_EnterState ()
	{
		_animation.Play(aniClips.idle.name);

		yield break;
	}

	void DRIVE_Update ()
	{
		if (!IsUpdatable()) {
			return;
		}
		
		// Only the position is copied from the attach transform; rotation is left unchanged.
		_transform.position = _attachTr.position;

		base.CommonState_Update();
	}

	IEnumerator START_APPEAR_EnterState ()
	{
		// Play is frozen globally for the whole entrance and is released only by
		// FINISH_APPEAR_Update.
		PlayManager.Instance.SetStopAction(true);
		StopAction(false);

		_animation.Play(aniClips.appear.name);

		_updateStateTime = 0f;

		yield break;
	}
	
	void START_APPEAR_Update ()
	{
		if (!IsUpdatable()) {
			return;
		}
		
		_updateStateTime += Time.deltaTime;

		// With a 1.5 s appear clip and the default 1 s hold, play stays frozen for about 2.5 s in
		// total.
		if (_updateStateTime >= aniClips.appear.length) {
			SetState(STATE.FINISH_APPEAR, true);
		}
	}

	IEnumerator FINISH_APPEAR_EnterState ()
	{
		_updateFinishAppearTime = 0f;
		_animation.Play(aniClips.idle.name);

		yield break;
	}
	
	void FINISH_APPEAR_Update ()
	{
		if (!IsUpdatable()) {
			return;
		}

		_updateFinishAppearTime += Time.deltaTime;

		if (_updateFinishAppearTime >= finishAppearDuatation) {
			// Global play is released before entering IDLE, so IsControllable and the state agree
			// from the next frame.
			PlayManager.Instance.SetStopAction(false);
			SetState(STATE.IDLE, true);
		}
	}

	IEnumerator IDLE_EnterState ()
	{
		_animation.Play(aniClips.idle.name);

		yield break;
	}
	
	void IDLE_Update ()
	{
		if (!IsUpdatable()) {
			return;
		}

		base.CommonState_Update();
	}

	void IDLE_OnTriggerEnter (Collider other)
	{
		CommonState_OnTriggerEnter(other);
	}
	
	void IDLE_OnTriggerStay (Collider other)
	{
		CommonState_OnTriggerStay(other);
	}

	IEnumerator PADDLED_EnterState ()
	{
		// Waits for the paddled clip to finish before returning to IDLE.
		yield return StateMachines.PlayAnimation(aniStates.paddled);

		SetState(STATE.IDLE, false);
	}
	
	void PADDLED_Update ()
	{
		if (!IsUpdatable()) {
			return;
		}
		
		base.CommonState_Update();
	}

	void PADDLED_OnTriggerEnter (Collider other)
	{
		CommonState_OnTriggerEnter(other);
	}
	
	void PADDLED_OnTriggerStay (Collider other)
	{
		CommonState_OnTriggerStay(other);
	}

	IEnumerator SHOT_EnterState ()
	{
		yield return StateMachines.PlayAnimation(aniStates.shot);

		// After the shot clip a driving player goes back to DRIVE instead of IDLE.
		if (_isDrive) {
			SetState(STATE.DRIVE, false);
		}
		else {
			SetState(STATE.IDLE, false);
		}
	}

	void SHOT_Update ()
	{
		if (!IsUpdatable()) {
			return;
		}

		if (_isDrive) {
            _transform.position = _attachTr.position;
		}

		base.CommonState_Update();
	}

	void SHOT_OnTriggerEnter (Collider other)
	{
		// Enemy contact is ignored while driving, in line with the colliders being off in that
		// mode.
		if (_isDrive) {
			return;
		}
		
		CommonState_OnTriggerEnter(other);
	}
	
	void SHOT_OnTriggerStay (Collider other)
	{
		if (_isDrive) {
			return;
		}
		
		CommonState_OnTriggerStay(other);
	}

	IEnumerator SKILL_EnterState ()
	{
		// When the Animation component has a skill state, the clip is timed and the skill itself
		// is started by the OnAnimationPlaySkill event; otherwise the skill starts at once, and if
		// it refuses the state ends.
		if (aniStates.skill != null) {
			_animation.Play(aniClips.skill.name);

			_updateStateTime = 0f;
		}
		else {
			if (!_skill.Play()) {
				FinishSkill();
				yield break;
			}
		}
	}

	void SKILL_Update ()
	{
		if (!IsUpdatable()) {
			return;
		}

		if (_isDrive) {
            _transform.position = _attachTr.position;
		}

		// The state ends when the skill clip's length has elapsed or, without a clip, when the
		// skill reports it has stopped playing.
		if (aniStates.skill != null) {
			_updateStateTime += Time.deltaTime;

			if (_updateStateTime >= aniClips.skill.length) {
				FinishSkill();
			}
		}
		else {
			if (!_skill.IsPlayState()) {
				FinishSkill();
			}
		}

		base.CommonState_Update();
	}

	void SKILL_OnTriggerEnter (Collider other)
	{
		if (_isDrive) {
			return;
		}
		
		CommonState_OnTriggerEnter(other);
	}
	
	void SKILL_OnTriggerStay (Collider other)
	{
		if (_isDrive) {
			return;
		}
		
		CommonState_OnTriggerStay(other);
	}

	IEnumerator TAKE_DAMAGE_EnterState ()
	{
		// Sound and effect start at once, then the damage clip runs to its end before IDLE.
		PlaySfx(sfxOnState.damage);
		PlayFx(fxOnState.damage);

		yield return StateMachines.PlayAnimation(aniStates.damage);

		SetState(STATE.IDLE, false);
	}

	void TAKE_DAMAGE_Update ()
	{
		if (!IsUpdatable()) {
			return;
		}

		base.CommonState_Update();
	}

	void TAKE_DAMAGE_OnTriggerEnter (Collider other)
	{
		CommonState_OnTriggerEnter(other);
	}
	
	void TAKE_DAMAGE_OnTriggerStay (Collider other)
	{
		CommonState_OnTriggerStay(other);
	}

	IEnumerator DIE_EnterState ()
	{
		// Death runs the base Die, freezes play and calls FinishOperation in the same frame the
		// die clip starts, which reports PlayerDestroyed.
		base.Die();
		PlaySfx(sfxOnState.die);
		PlayFx(fxOnState.die);

		PlayManager.Instance.SetStopAction(true);
		_animation.Play(aniClips.die.name);

		FinishOperation(false);

		yield break;
	}

	protected override void CommonState_OnTriggerEnter (Collider other)
	{
		base.CommonState_OnTriggerEnter(other);

		// Contact damages both ways: the paddle hits the enemy with its level collisionPower, then
		// takes the enemy's collision power whatever the first hit dealt.
		if (other.CompareTag("ENEMY")) {
			Enemy enemy = other.GetComponent<Enemy>();
			if (enemy == null) {
				return;
			}

			GlobalDefines.DamageDelivery damageDelivery;
			damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Paddle;
			damageDelivery.throwWhenDie = true;
			damageDelivery.instantDeath = false;
			damageDelivery.damage = _tbLevel.collisionPower;
			damageDelivery.hpDamageRatio = 0f;
			damageDelivery.hitPos = _transform.position;
			damageDelivery.knockbackSpeed = 0f;
			damageDelivery.knockbackDistance = 0f;
			damageDelivery.ballBounceCount = 0;
			damageDelivery.ballKillCount = 0;

			float takedDamage = enemy.TakeDamage(damageDelivery);
			if (takedDamage > 0f) {
				Bounds other_Bounds = other.bounds;
				// An enemy to the left raises the left limit to its right edge plus half the
				// paddle width plus 0.5. With max.x 2 and half width 1 the limit becomes 3.5. It
				// is applied only if tighter than the current limit.
				if (other_Bounds.center.x < _lastPos.x) {
					float limitedPosX = other_Bounds.max.x + _xHalfSize + 0.5f;
					if (limitedPosX > _leftMoveLimit) {
						_leftMoveLimit = limitedPosX;
						Vector3 limitedPos = _transform.position;
						limitedPos.x = _leftMoveLimit;
						_transform.position = limitedPos;
					}
				}
				else {
					float limitedPosX = other_Bounds.min.x - _xHalfSize - 0.5f;
					if (limitedPosX < _rightMoveLimit) {
						_rightMoveLimit = limitedPosX;
						Vector3 limitedPos = _transform.position;
						limitedPos.x = _rightMoveLimit;
						_transform.position = limitedPos;
					}
				}
			}

			damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Enemy;
			damageDelivery.throwWhenDie = false;
			damageDelivery.instantDeath = false;
			damageDelivery.damage = enemy.GetCollisionPower();
			damageDelivery.hpDamageRatio = 0f;
			damageDelivery.hitPos = enemy.GetTransform().position;
			damageDelivery.knockbackSpeed = 0f;
			damageDelivery.knockbackDistance = 0f;
			damageDelivery.ballBounceCount = 0;
			damageDelivery.ballKillCount = 0;

			// Goes through the overridden TakeDamage, so the player may switch to TAKE_DAMAGE or
			// DIE.
			TakeDamage(damageDelivery);
		}
	}
	
	protected override void CommonState_OnTriggerStay (Collider other)
	{
		base.CommonState_OnTriggerStay(other);

		if (other.CompareTag("ENEMY")) {
			Bounds other_Bounds = other.bounds;
			// Unlike the enter handler, this compares against the current position and overwrites
			// the limit on every stay call even if it loosens it.
			if (other_Bounds.center.x < _transform.position.x) {
				Vector3 vec = _transform.position;
				_leftMoveLimit = other_Bounds.max.x + _xHalfSize + 0.5f;
				vec.x = _leftMoveLimit;
				_transform.position = vec;
			}
			else {
				Vector3 vec = _transform.position;
				_rightMoveLimit = other_Bounds.min.x - _xHalfSize - 0.5f;
				vec.x = _rightMoveLimit;
				_transform.position = vec;
			}
		}
	}

	public override bool IsTakableDamage ()
	{
		if (!base.IsTakableDamage()) {
			return false;
		}

		// The player cannot be damaged while appearing or while a skill is playing.
		if ((STATE)CurrentState == STATE.START_APPEAR || (STATE)CurrentState == STATE.FINISH_APPEAR) {
			return false;
		}

		if (IsPlaySkillState()) {
			return false;
		}

		return true;
	}

	public override float TakeDamage (GlobalDefines.DamageDelivery damageDelivery)
	{
		float prevHP = _hp;
		base.TakeDamage(damageDelivery);
		// State changes only when hp actually changed, so blocked damage leaves the state alone;
		// the return value is the remaining hp, not the damage taken.
		if (_hp != prevHP) {
			if (_hp > 0f) {
				SetState(STATE.TAKE_DAMAGE, false);
			}
			else {
				SetState(STATE.DIE, true);
			}
		}

		return _hp;
	}

	public override void OnBoundBall (Vector3 ballPos)
	{
		SetState(STATE.PADDLED, false);
	}

	public override void OnLaunchBullet ()
	{
		SetState(STATE.SHOT, false);
	}

	public override bool ReleaseSticky ()
	{
		if (!base.ReleaseSticky()) {
			return false;
		}

		// A successful sticky release plays the shot state just as a bullet launch does.
		SetState(STATE.SHOT, false);

		return true;
	}

	public override bool PlaySkill ()
	{
		if (_skill == null) {
			return false;
		}

		if (!_skill.IsPlayable()) {
			return false;
		}

		// Returns whether SKILL was entered, after checking that a skill exists and is playable.
		return SetState(STATE.SKILL, false);
	}

	void FinishSkill ()
	{
		if (_isDrive) {
			SetState(STATE.DRIVE, false);
        }
        else {
            SetState(STATE.IDLE, false);
        }
	}

	void OnAnimationPlaySkill ()
	{
		// Called from the skill clip; if the skill cannot start, the state ends early.
		if (!_skill.Play()) {
			FinishSkill();
		}
	}

	void OnAnimationEffectEvent (string effectName)
	{
		for (int i = 0; i < fxOnAnimation.Length; i++) {
			// The first entry with a matching name wins, and a name with no match only logs a
			// warning.
			if (fxOnAnimation[i].name == effectName) {
				EffectManager.Instance.Play(fxOnAnimation[i].name,
			                            fxOnAnimation[i].transform != null ? fxOnAnimation[i].transform.position : _transform.position);
				return;
			}
		}

		Debug.LogWarning("Can't find effect: " + effectName);
	}

	void OnAnimationSoundEvent (string soundName)
	{
		for (int i = 0; i < sfxOnAnimation.Length; i++) {
			// The first matching name is played as a one-shot, and a name with no match only logs
			// a warning.
			if (sfxOnAnimation[i] == soundName) {
				SoundManager.Instance.PlayOneShot(sfxOnAnimation[i]);
				return;
			}
		}

		Debug.LogWarning("Can't find sound: " + soundName);
	}
}
