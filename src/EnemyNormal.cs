/*
 * Drives a melee enemy through a state machine in which each STATE value has a matching
 * X_EnterState coroutine and/or X_Update method here. StartOperation enters SPAWN or goes straight
 * to FIND_PATH, which plans a path to a random point. MOVE follows that path until a tagged target
 * is within melee range, then runs DELAY_ATTACK and ATTACK before returning to MOVE. TakeDamage,
 * SelfDestruct and Teleport break into this flow by switching to KNOCKBACK, TAKE_DAMAGE, DIE,
 * SELF_DESTRUCT or FIND_PATH. OnAwake resolves the animation states once, LoadStuffs preloads
 * effects and sounds, and animation events deal the melee damage and play named effects and
 * sounds.
 */
using UnityEngine;
using System;
using System.Collections;

public class EnemyNormal : Enemy {
	#region Animation State

	[Header("[Setting Animation State]")]
	public AnimationClips		aniClips;
	/// <summary>
	/// Filled in OnAwake from aniClips; die and selfDestruct stay null when their clip is not
	/// assigned, and the dying states check for that.
	/// </summary>
	protected AnimationStates	_aniStates;

	[Serializable]
	public class AnimationClips {
		public AnimationClip		idle;
		public AnimationClip		walk;
		public AnimationClip		attack;
		public AnimationClip		damage;
		public AnimationClip		die;
		public AnimationClip		selfDestruct;
	}

	[Serializable]
	public class AnimationStates {
		public AnimationState		idle;
		public AnimationState		walk;
		public AnimationState		attack;
		public AnimationState		damage;
		public AnimationState		die;
		public AnimationState		selfDestruct;
	}

	#endregion

	#region Effect & Sound

	[Header("[Setting Effect]")]
	public EffectOnState				fxOnState;
	public GlobalDefines.EffectInformation[] fxOnAnimation;

	[Header("[Setting Sound]")]
	public SoundOnState					sfxOnState;
	public string[]						sfxOnAnimation;

	[Serializable]
	public class EffectOnState {
		public GlobalDefines.EffectInformation	spawn;
		public GlobalDefines.EffectInformation	damage;
		public GlobalDefines.EffectInformation	die;
		public GlobalDefines.EffectInformation	selfDestruct;
	}

	[Serializable]
	public class SoundOnState {
		public string				spawn;
		public string				damage;
		public string				die;
		public string				selfDestruct;
	}

	#endregion

	#region Attack

	/// <summary>
	/// Tags that MOVE_Update passes to the box cast when looking for something to attack.
	/// </summary>
	protected readonly string[]			_attackTargetTags = new string[] {
		"PADDLE",
		"DEFENDER",
	};

	#endregion

	#region State Machine

	public enum STATE {
		NONE,
		SPAWN,
		IDLE,
		FIND_PATH,
		MOVE,
		DELAY_ATTACK,
		ATTACK,
		TAKE_DAMAGE,
		KNOCKBACK,
		STUN,
		DIE,
		SELF_DESTRUCT,
	}

	#endregion

	#region Initialize

	override protected void OnAwake() {
		base.OnAwake();

		_aniStates				= new AnimationStates();
		// The idle, walk, attack and damage clips are looked up without a null check, so all four
		// must be assigned.
		_aniStates.idle			= defaultAnimation[aniClips.idle.name];
		_aniStates.walk			= defaultAnimation[aniClips.walk.name];
		_aniStates.attack		= defaultAnimation[aniClips.attack.name];
		_aniStates.damage		= defaultAnimation[aniClips.damage.name];

		// When a separate dieAnimation component exists, death clips are taken from it; otherwise
		// they come from defaultAnimation like the other clips.
		if (aniClips.die != null) {
			if (dieAnimation != null) {
				_aniStates.die = dieAnimation[aniClips.die.name];
			} else {
				_aniStates.die = defaultAnimation[aniClips.die.name];
			}
		}

		if (aniClips.selfDestruct != null) {
			if (dieAnimation != null) {
				_aniStates.selfDestruct = dieAnimation[aniClips.selfDestruct.name];
			} else {
				_aniStates.selfDestruct = defaultAnimation[aniClips.selfDestruct.name];
			}
		}

		CurrentState = STATE.NONE;
	}

	override public IEnumerator LoadStuffs() {
		// The loads run one after another: the base content first, then effects, then sounds.
		yield return StartCoroutine(base.LoadStuffs());

		yield return StartCoroutine(LoadEffects());

		yield return StartCoroutine(LoadSounds());
	}

	virtual protected IEnumerator LoadEffects() {
		// Entries with an empty name are skipped, so unused slots need no asset.
		if (fxOnState.spawn.name != string.Empty) {
			yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.spawn.name));
		}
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

	virtual protected IEnumerator LoadSounds() {
		if (sfxOnState.spawn != string.Empty) {
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.spawn));
		}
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
	#endregion

	#region General

	override protected void OnChangePlayState(PlayManager.STATE playState) {
		if (playState == PlayManager.STATE.PLAY) {
			// Starting from play state passes false, so the enemy skips SPAWN and begins with path
			// finding.
			StartOperation(false);

		} else if (playState == PlayManager.STATE.CLEAR_STAGE ||
				   playState == PlayManager.STATE.GAME_OVER) {
			// A living enemy has its coroutines stopped and is parked in NONE. An enemy that is
			// already dead keeps its dying coroutine so it can reach FinishOperation.
			if (_isDie == false) {
				StopAllCoroutines();

				SetState(STATE.NONE, true);
			}
		}
	}

	override public void StartOperation(bool isSpawn) {
		base.StartOperation(isSpawn);
		
		// The destination x is random in [-6.5, 6.5] and z is fixed at -16.5, so each enemy heads
		// to its own point along the same line.
		float destX					= UnityEngine.Random.Range(-6.5f, 6.5f);
		_destPathPos				= new Vector3(destX, 0.0f, -16.5f);

		if (!isSpawn) {
			SetState(STATE.FIND_PATH);
		} else {
			SetState(STATE.SPAWN);
		}
	}

	override public void FinishOperation() {
		base.FinishOperation();
	}

	#endregion

	#region State - SPAWN

	virtual protected IEnumerator SPAWN_EnterState() {
		PlaySfx(sfxOnState.spawn);
		PlayFx(fxOnState.spawn);

		// SPAWN lasts only long enough to play its sound and effect, then hands over to path
		// finding.
		SetState(STATE.FIND_PATH);

		yield break;
	}

	virtual protected void SPAWN_Update() {
		if (!IsUpdatable()) {
			return;
		}

		CommonState_Update();
	}

	#endregion

	#region State - IDLE

	virtual protected IEnumerator IDLE_EnterState() {
		_animation.Play(aniClips.idle.name);

		yield break;
	}

	#endregion

	#region State - FIND_PATH

	virtual protected IEnumerator FIND_PATH_EnterState() {
		_animation.Play(aniClips.idle.name);

		yield return StartCoroutine(FindPath(_destPathPos));

		// An empty path means no route was found; the state waits one second and re-enters itself
		// to try again.
		if (_path.vectorPath.Count > 0) {
			SetState(STATE.MOVE);
		} else {
			yield return new WaitForSeconds(1.0f);
			SetState(STATE.FIND_PATH);
		}
	}

	virtual protected void FIND_PATH_Update() {
		if (!IsUpdatable()) {
			return;
		}

		UpdateCommonState();
	}

	#endregion

	#region State - MOVE

	virtual protected IEnumerator MOVE_EnterState() {
		// A stun that arrives during another state is applied here, because KNOCKBACK, TAKE_DAMAGE
		// and ATTACK all return through MOVE.
		if (IsStun) {
			SetState(STATE.STUN);
			yield break;
		}

		_animation.Play(aniClips.walk.name);
	}

	virtual protected void MOVE_Update() {
		if (!IsUpdatable()) {
			return;
		}

		UpdateCommonState();

		if (_path.vectorPath.Count > 0) {
			// The box cast runs only while a path exists; an empty path sends the enemy back to
			// FIND_PATH instead.
			_trAttackTarget			= SearchTargetByBoxCast(_attackTargetTags, meleeAttackRange);
			if (_trAttackTarget == null) {
				MovePath();
			} else {
				SetState(STATE.DELAY_ATTACK);
			}
		} else {
			SetState(STATE.FIND_PATH);
		}
	}

	#endregion
	
	#region State - DELAY_ATTACK

	virtual protected IEnumerator DELAY_ATTACK_EnterState() {
		_updateStateTime			= 0.0f;

		yield break;
	}

	virtual protected void DELAY_ATTACK_Update() {
		if (!IsUpdatable()) {
			return;
		}

		CommonState_Update();

		// Time is counted with a strict comparison; with meleeAttackDelay 0.5 and 0.02 s frames,
		// ATTACK starts on the 26th frame (0.52 > 0.5).
		_updateStateTime			+= Time.deltaTime;
		if (_updateStateTime > meleeAttackDelay) {
			SetState(STATE.ATTACK);
		}
	}

	#endregion

	#region State - ATTACK

	virtual protected IEnumerator ATTACK_EnterState() {
		_animation.Play(aniClips.attack.name);

		_updateStateTime = 0.0f;

		yield break;
	}

	virtual protected void ATTACK_Update() {
		if (!IsUpdatable()) {
			return;
		}

		UpdateCommonState();

		_updateStateTime			+= Time.deltaTime;
		// The attack lasts exactly one length of the attack clip; the damage itself lands through
		// OnAnimationEvent_GiveAttackDamage during that clip.
		if (_updateStateTime > aniClips.attack.length) {
			SetState(STATE.MOVE);
		}
	}

	#endregion

	#region State - TAKE_DAMAGE

	virtual protected IEnumerator TAKE_DAMAGE_EnterState() {
		PlaySfx(sfxOnState.damage);
		PlayFx(fxOnState.damage);

		_animation.Play(aniClips.damage.name);

		_updateStateTime = 0.0f;

		yield break;
	}

	virtual protected void TAKE_DAMAGE_Update() {
		if (!IsUpdatable()) {
			return;
		}

		UpdateCommonState();

		_updateStateTime			+= Time.deltaTime;
		if (_updateStateTime > aniClips.damage.length) {
			SetState(STATE.MOVE);
		}
	}

	#endregion

	#region State - KNOCKBACK

	virtual protected IEnumerator KNOCKBACK_EnterState() {
		PlaySfx(sfxOnState.damage);
		PlayFx(fxOnState.damage);

		// The knockback target is computed once on entry from the distance stored by TakeDamage.
		_destMovePos				= GetKnockbackDestPosition(_transform.position, _knockbackDistance);

		_animation.Play(aniClips.damage.name);

		yield break;
	}

	virtual protected void KNOCKBACK_Update() {
		if (!IsUpdatable()) {
			return;
		}

		CommonState_Update();

		// Movement runs at _knockbackSpeed units per second; at speed 10 and a 0.02 s frame the
		// enemy slides 0.2 units, never past the target.
		_transform.position			= Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * _knockbackSpeed);

		if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos)) {
			SetState(STATE.MOVE);
		}
	}

	#endregion

	#region State - STUN

	/// <summary>
	/// STUN has no enter coroutine; the enemy just holds here until IsStun clears and then resumes
	/// moving.
	/// </summary>
	virtual protected void STUN_Update() {
		if (!IsUpdatable()) {
			return;
		}

		CommonState_Update();

		if (!IsStun) {
			SetState(STATE.MOVE);
		}
	}

	#endregion

	#region State - DIE

	virtual protected IEnumerator DIE_EnterState() {
		base.Die();

		PlaySfx(sfxOnState.die);
		PlayFx(fxOnState.die);

		// throwWhenDie takes precedence over the die animation, and the block is also thrown when
		// no die animation exists. FinishOperation runs only after either branch completes.
		if (_throwDelivery.throwWhenDie == true) {
		  	yield return StartCoroutine(ThrowBlock(_throwDelivery));
		} else if (_aniStates.die != null) {
			yield return StateMachines.PlayAnimation(_aniStates.die);
		} else {
			yield return StartCoroutine(ThrowBlock(_throwDelivery));
		}

		FinishOperation();
	}

	virtual protected IEnumerator SELF_DESTRUCT_EnterState() {
		base.Die();

		PlaySfx(sfxOnState.selfDestruct);
		PlayFx(fxOnState.selfDestruct);

		if (_aniStates.selfDestruct != null) {
			yield return StateMachines.PlayAnimation(_aniStates.selfDestruct);
		} else {
			// Without a self-destruct animation, the throw is set up here: it ends at a random
			// offset of up to one unit on x and z, scaled by DIE_THROW_DISTANCE.
			_throwDelivery.sender = GlobalDefines.OBJECT_TYPE.Self;
			_throwDelivery.startPos = _transform.position;
			_throwDelivery.finishPos = _transform.position - new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), 0.0f, UnityEngine.Random.Range(-1.0f, 1.0f)) * GlobalDefines.DIE_THROW_DISTANCE;
			_throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
			_throwDelivery.startTime = Time.time;

			yield return StartCoroutine(ThrowBlock(_throwDelivery));
		}

		FinishOperation();
	}

	#endregion

	#region Update 

	virtual protected void UpdateCommonState() {
		if (!IsUpdatable()) {
			return;
		}

		base.CommonState_Update();
	}

	#endregion

	#region Event

	public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery) {
		// Once dead, further hits change nothing and the current hp is returned.
		if (_isDie == true) {
			return _hp;
		}

		_hp						= base.TakeDamage(damageDelivery);
		// Exactly zero hp counts as death. A surviving hit with a positive knockback distance
		// stores the distance and speed for KNOCKBACK; otherwise it plays TAKE_DAMAGE.
		if (_hp > 0.0f) {
			if (damageDelivery.knockbackDistance > 0.0f) {
				_knockbackDistance = damageDelivery.knockbackDistance;
				_knockbackSpeed = damageDelivery.knockbackSpeed;

				SetState(STATE.KNOCKBACK);
			} else {
				SetState(STATE.TAKE_DAMAGE);
			}
		} else {
			SetState(STATE.DIE);
		}

		return _hp;
	}

	override public void SelfDestruct() {
		SetState(STATE.SELF_DESTRUCT, true);
	}

	override public void Teleport(Vector3 position) {
		base.Teleport(position);

		// After a teleport the old path no longer fits the position, so a new one is planned.
		SetState(STATE.FIND_PATH);
	}

	#endregion

	#region Animation Event

	virtual protected void OnAnimationEvent_GiveAttackDamage() {
		if (!IsUpdatable()) {
			return;
		}

		if (_trAttackTarget != null) {
			// The target is checked again at the moment of the hit, so a target that moved out of
			// range takes no damage.
			if (IsTargetByBoxCast(_trAttackTarget, meleeAttackRange)) {
				GlobalDefines.DamageDelivery damageDelivery;

				damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Enemy;

				damageDelivery.throwWhenDie = false;
				damageDelivery.instantDeath = false;

				// Damage comes from the level table's meleePower, with no knockback and no hp
				// ratio.
				damageDelivery.damage = _tbLevel.meleePower;
				damageDelivery.hpDamageRatio		= 0.0f;
				damageDelivery.hitPos				= _transform.position;
				damageDelivery.knockbackSpeed		= 0.0f;
				damageDelivery.knockbackDistance	= 0.0f;
				
				damageDelivery.ballBounceCount = 0;
				damageDelivery.ballKillCount = 0;

				// With DontRequireReceiver, a target that lacks TakeDamage ignores the message
				// instead of raising an error.
				_trAttackTarget.SendMessage("TakeDamage", damageDelivery, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	virtual protected void OnAnimationEffectEvent(string effectName) {
		for (int i = 0; i < fxOnAnimation.Length; i++) {
			if (fxOnAnimation[i].name == effectName) {
				// The first entry whose name matches is played at that entry's transform if one is
				// set, otherwise at the enemy's own position.
				EffectManager.Instance.Play(fxOnAnimation[i].name, (fxOnAnimation[i].transform != null ? fxOnAnimation[i].transform.position : _transform.position));

				return;
			}
		}

		Debug.LogWarning("Can't find effect: " + effectName);
	}

	virtual protected void OnAnimationSoundEvent(string soundName) {
		for (int i = 0; i < sfxOnAnimation.Length; i++) {
			// The first matching name is played; a name that is not listed only logs a warning.
			if (sfxOnAnimation[i] == soundName) {
				SoundManager.Instance.PlayOneShot(sfxOnAnimation[i]);

				return;
			}
		}

		Debug.LogWarning("Can't find sound: " + soundName);
	}

	#endregion
}
