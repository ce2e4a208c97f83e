/*
 * Drives a nurse-type enemy through a state machine. It walks toward z = -14.5 and ends the game
 * when it gets there, melee-attacks a target that a box cast finds in front of it, and every
 * skillCycle seconds either heals nearby enemies or summons extra blocks. The STATE values pair
 * with methods named X_EnterState and X_Update, and these hand control to one another through
 * SetState. CHECK_STATE is the hub that most timed states return to, and CheckState there decides
 * the next state. The states only play and time animation clips. The actual hit, heal and summon
 * happen in the OnAnimationEvent handlers at the bottom.
 */
using UnityEngine;
using System.Collections;

public class EnemyNurse : Enemy
{
	[Header("[Setting State Action]")]
	public float skillCycle;
	/// <summary>
	/// Seconds counted up in CommonState_Update while the nurse is updatable. CheckState compares
	/// it with skillCycle and resets it to zero only when it picks a skill, so with skillCycle 5
	/// the first check after 5 seconds without a melee target chooses CURE or USE_DEFIBRILATOR.
	/// </summary>
	protected float _updateSkillTime;
	/// <summary>
	/// Used by TakeDamage in place of the delivery's knockback values when a hit carries no
	/// knockback but lands in front of the collider.
	/// </summary>
	public float knockbackDistanceByFrontDamage;
	public float knockbackSpeedByFrontDamage;
	/// <summary>
	/// Radius of the OverlapSphere in OnAnimationEvent_Cure.
	/// </summary>
	public float cureRadius;
	/// <summary>
	/// This field and the three spawn fields below it are passed unchanged to SummonEnemy when the
	/// defibrillator event fires.
	/// </summary>
	public float minSpawnZPosition;
	public float maxSpawnZPosition;
	public Transform[] trSpawnPositions;
	public float spawnRadius;
	/// <summary>
	/// Also handed to BlockManager's preload list in Init.
	/// </summary>
	public int[] summonedBlockIDs;


	[Header("[Setting Animation State]")]
	public AnimationClips aniClips;
	/// <summary>
	/// Filled in OnAwake from the clip names. die and selfDestruct stay null when their clips are
	/// unassigned, and the DIE and SELF_DESTRUCT entries check for that.
	/// </summary>
	protected AnimationStates _aniStates;


	[Header("[Setting Effect]")]
	public ParticleSystem fxCure;
	public ParticleSystem fxUseDefibrilator;
	public EffectOnState fxOnState;
	/// <summary>
	/// Matched by name in OnAnimationEffectEvent. Each non-empty entry is loaded in LoadEffects.
	/// </summary>
	public GlobalDefines.EffectInformation[] fxOnAnimation;


	[Header("[Setting Sound]")]
	public SoundOnState sfxOnState;
	/// <summary>
	/// Matched by name in OnAnimationSoundEvent. Each non-empty entry is loaded in LoadSounds.
	/// </summary>
	public string[] sfxOnAnimation;


	/// <summary>
	/// Tags searched by SearchTargetByBoxCast in CheckState. ENEMY is included, so another enemy in
	/// melee range also becomes an attack target.
	/// </summary>
	protected readonly string[] _attackTargetTags = new string[] { "PADDLE", "DEFENDER", "PROP", "ENEMY" };


	[System.Serializable]
	public class AnimationClips
	{
		public AnimationClip idle;
		public AnimationClip walk;
		public AnimationClip attack;
		public AnimationClip cure;
		public AnimationClip useDefibrillator;
		public AnimationClip damage;
		public AnimationClip die;
		public AnimationClip selfDestruct;
	}

	[System.Serializable]
	public class AnimationStates
	{
		public AnimationState idle;
		public AnimationState walk;
		public AnimationState attack;
		public AnimationState cure;
		public AnimationState useDefibrillator;
		public AnimationState damage;
		public AnimationState die;
		public AnimationState selfDestruct;
	}

	[System.Serializable]
	public class EffectOnState
	{
		public GlobalDefines.EffectInformation spawn;
		public GlobalDefines.EffectInformation damage;
		public GlobalDefines.EffectInformation die;
		public GlobalDefines.EffectInformation selfDestruct;
	}

	[System.Serializable]
	public class SoundOnState
	{
		public string spawn;
		public string damage;
		public string die;
		public string selfDestruct;
	}

	public enum STATE
	{
		NONE = 0,
		SPAWN = 1,
		IDLE = 2,
		CHECK_STATE = 3,
		MOVE = 4,
		DELAY_ATTACK = 5,
		ATTACK = 6,
		CURE = 7,
		USE_DEFIBRILATOR = 8,
		TAKE_DAMAGE = 9,
		KNOCKBACK = 10,
		STUN = 11,
		DIE = 12,
		SELF_DESTRUCT = 13,
	}


	/// <summary>
	/// Resolves each clip into its AnimationState by name. Every clip except die and selfDestruct
	/// must be assigned, or reading .name throws. The die and selfDestruct states are taken from
	/// dieAnimation when it is set and from defaultAnimation otherwise.
	/// </summary>
	protected override void OnAwake ()
	{
		base.OnAwake ();

		_aniStates = new AnimationStates ();
		_aniStates.idle = this.defaultAnimation [aniClips.idle.name];
		_aniStates.walk = this.defaultAnimation [aniClips.walk.name];
        _aniStates.attack = this.defaultAnimation [aniClips.attack.name];
		_aniStates.cure = this.defaultAnimation [aniClips.cure.name];
		_aniStates.useDefibrillator = this.defaultAnimation [aniClips.useDefibrillator.name];
		_aniStates.damage = this.defaultAnimation [aniClips.damage.name];
		if (aniClips.die != null) {
			if (this.dieAnimation != null) {
				_aniStates.die = this.dieAnimation [aniClips.die.name];
			} else {
				_aniStates.die = this.defaultAnimation [aniClips.die.name];
			}
		}
		if (aniClips.selfDestruct != null) {
			if (this.dieAnimation != null) {
				_aniStates.selfDestruct = this.dieAnimation [aniClips.selfDestruct.name];
			} else {
				_aniStates.selfDestruct = this.defaultAnimation [aniClips.selfDestruct.name];
			}
		}

		// Starts in NONE so no state runs until StartOperation picks IDLE or SPAWN.
		this.CurrentState = STATE.NONE;
	}

public override void Init (TableBlock.Data tbBlock)
{
	base.Init (tbBlock);
	
	// Registers the summoned block IDs with BlockManager at init, ahead of any defibrillator
	// summon.
	if (summonedBlockIDs != null && summonedBlockIDs.Length > 0) {
		SingletonGameObject<BlockManager>.Instance.AddPreloadBlocks (summonedBlockIDs);
	}
}

	/// <summary>
	/// Each step waits for the one before it: base content first, then effects, then sounds.
	/// </summary>
	public override IEnumerator LoadStuffs ()
	{
		yield return StartCoroutine (base.LoadStuffs ());
		yield return StartCoroutine (LoadEffects ());
		yield return StartCoroutine (LoadSounds ());
	}

	protected virtual IEnumerator LoadEffects ()
	{
		// An empty name marks an unset effect and is skipped.
		if (fxOnState.spawn.name != string.Empty) {
			yield return StartCoroutine (SingletonGameObject<EffectManager>.Instance.LoadEffect (fxOnState.spawn.name));
		}
		if (fxOnState.damage.name != string.Empty) {
			yield return StartCoroutine (SingletonGameObject<EffectManager>.Instance.LoadEffect (fxOnState.damage.name));
		}
		if (fxOnState.die.name != string.Empty) {
			yield return StartCoroutine (SingletonGameObject<EffectManager>.Instance.LoadEffect (fxOnState.die.name));
		}

		for (int i = 0; i < fxOnAnimation.Length; i++) {
			if (fxOnAnimation [i].name != string.Empty) {
				yield return StartCoroutine (SingletonGameObject<EffectManager>.Instance.LoadEffect (fxOnAnimation [i].name));
			}
		}
	}

	protected virtual IEnumerator LoadSounds ()
	{
		if (sfxOnState.spawn != string.Empty) {
			yield return StartCoroutine (SoundManager.Instance.LoadSFXAudioClip (sfxOnState.spawn));
		}
		if (sfxOnState.damage != string.Empty) {
			yield return StartCoroutine (SoundManager.Instance.LoadSFXAudioClip (sfxOnState.damage));
		}
		if (sfxOnState.die != string.Empty) {
			yield return StartCoroutine (SoundManager.Instance.LoadSFXAudioClip (sfxOnState.die));
		}

		for (int i = 0; i < sfxOnAnimation.Length; i++) {
			if (sfxOnAnimation [i] != string.Empty) {
				yield return StartCoroutine (SoundManager.Instance.LoadSFXAudioClip (sfxOnAnimation [i]));
			}
		}
	}

	#region play state

	protected override void OnChangePlayState (PlayManager.STATE playState)
	{
		// PLAY starts without the spawn path, so the nurse goes straight to IDLE.
		if (playState == PlayManager.STATE.PLAY) {
			StartOperation (false);
		} else if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER) {
			// A nurse that is already dying is left alone, so its die coroutine can reach
			// FinishOperation. Any other nurse has its coroutines stopped and is forced into NONE.
			if (_isDie == false) {
				StopAllCoroutines ();
				SetState (STATE.NONE, true);
			}
		}
	}
	#endregion

	#region operation

	public override void StartOperation (bool isSpawn)
	{
		base.StartOperation (isSpawn);

		// Stops both skill particle systems so none stays playing from an earlier cure or
		// defibrillator use.
		if (fxCure) {
			fxCure.Stop ();
		}
		if (fxUseDefibrilator) {
			fxUseDefibrilator.Stop ();
		}

		// The spawn path adds the spawn sound and effect before reaching IDLE, and the other path
		// skips them.
		if (isSpawn == false) {
			this.SetState (STATE.IDLE, false);
		} else {
			this.SetState (STATE.SPAWN, false);
		}
	}

	public override void FinishOperation ()
	{
		base.FinishOperation ();
	}
	#endregion

	#region state action

	// APPEAR State
	protected virtual IEnumerator SPAWN_EnterState ()
	{
		PlaySfx (sfxOnState.spawn);
		PlayFx (fxOnState.spawn);

		// SPAWN leaves at once, so SPAWN_Update may never run after the entry.
		SetState (STATE.IDLE, false);

		yield break;
	}

	protected virtual void SPAWN_Update ()
	{
		if (! IsUpdatable ())
			return;

		CommonState_Update ();
	}


	// IDLE State
	protected virtual IEnumerator IDLE_EnterState ()
	{
		// IDLE is only a pass-through to CHECK_STATE.
		this.SetState (STATE.CHECK_STATE, false);
		yield break;
	}

	protected virtual void IDLE_Update ()
	{
		if (! IsUpdatable ())
			return;

		CommonState_Update ();
	}


	// CHECK STATE
	protected virtual IEnumerator CHECK_STATE_EnterState ()
	{
		// CHECK_STATE uses CheckState to pick the next state, and the other states come back here
		// once their clip has run out.
		STATE state = CheckState ();
		SetState (state, false);
		yield break;
	}


	// MOVE State
	protected virtual IEnumerator MOVE_EnterState ()
	{
		// get dest position
		_destMovePos = _transform.position;
		// The goal line on z; only z is pursued, since MOVE_Update copies the current x into the
		// target every frame.
		_destMovePos.z = -14.5f;

		// play the move animation
		_animation.Play (aniClips.walk.name);


		yield break;
	}

	protected virtual void MOVE_Update ()
	{
		if (! IsUpdatable ())
			return;

		CommonState_Update ();
		// decide to change state
		STATE state = CheckState ();
		// Re-checked every frame, so a walking nurse stops as soon as it is stunned, a target
		// appears or the skill timer is due.
		if (state != STATE.MOVE) {
			SetState (state, false);
			return;
		}

		// move block 
		_destMovePos.x = _transform.position.x;
		// Pulls the nurse toward the goal along z only at MoveSpeed units per second, so sideways
		// shifts such as Teleport are not undone.
		_transform.position = Vector3.MoveTowards (_transform.position, _destMovePos, Time.deltaTime * MoveSpeed);
		// Reaching the target switches to IDLE, but the z test below still runs in the same frame,
		// so arriving at -14.5 calls GameOver.
		if (UtilFunctions.Vector3Equal (_transform.position, _destMovePos)) {
			SetState (STATE.IDLE, false);
		}

		// decide the success of the mission
		if (_transform.position.z <= -14.5f) {
			PlayManager.Instance.GameOver ();
			return;
		}
	}
     
    // Melee Attack Delay type
    protected virtual IEnumerator DELAY_ATTACK_EnterState ()
    {
		// Starts the wait that DELAY_ATTACK_Update compares with meleeAttackDelay.
		_updateStateTime = 0f;

        yield break;
    }

    protected virtual void DELAY_ATTACK_Update ()
    {
		if (! IsUpdatable ())
			return;

		CommonState_Update ();

		_updateStateTime += Time.deltaTime;
		// With meleeAttackDelay 0.5, the attack starts on the first frame after half a second has
		// accumulated.
		if (_updateStateTime > meleeAttackDelay) {
			SetState (STATE.ATTACK, false);
		}
    }

	// attack
	protected virtual IEnumerator ATTACK_EnterState ()
	{
		// Damage is dealt by OnAnimationEvent_GiveAttackDamage during this clip. This state only
		// times the clip's length before rechecking.
		_animation.Play (aniClips.attack.name);

		_updateStateTime = 0f;

		yield break;
	}

	protected virtual void ATTACK_Update ()
	{
		if (! IsUpdatable ())
			return;

		CommonState_Update ();

		_updateStateTime += Time.deltaTime;
		if (_updateStateTime > aniClips.attack.length) { 
			SetState (STATE.CHECK_STATE, false);
		}
	}


	// Cure
	protected virtual IEnumerator CURE_EnterState ()
	{
		// The cure particles start here and run alongside the clip. The heal itself comes from
		// OnAnimationEvent_Cure.
		if (fxCure) {
			fxCure.Play ();
		}
		_animation.Play (aniClips.cure.name);

		_updateStateTime = 0f;
		yield break;
	}

	protected virtual void CURE_Update ()
	{
		if (! IsUpdatable ())
			return;

		CommonState_Update ();
		_updateStateTime += Time.deltaTime;
		if (_updateStateTime >= aniClips.cure.length) {
			SetState (STATE.CHECK_STATE, false);
		}
	}


	// Use Defibrilator
	protected virtual IEnumerator USE_DEFIBRILATOR_EnterState ()
	{
		// The summon and its particles come from OnAnimationEvent_UseDefibrilator during this
		// clip.
		_animation.Play (aniClips.useDefibrillator.name);

		_updateStateTime = 0f;
		yield break;
	}

	protected virtual void USE_DEFIBRILATOR_Update ()
	{
		if (! IsUpdatable ())
			return;

		CommonState_Update ();
		_updateStateTime += Time.deltaTime;
		if (_updateStateTime >= aniClips.useDefibrillator.length) {
			SetState (STATE.CHECK_STATE, false);
		}
	}


	// DAMAGE State
	protected virtual IEnumerator TAKE_DAMAGE_EnterState ()
	{
		PlaySfx (sfxOnState.damage);
		PlayFx (fxOnState.damage);

		// The hurt reaction lasts one damage clip length, then CHECK_STATE takes over.
		_animation.Play (aniClips.damage.name);


		// damage state time
		_updateStateTime = 0f;

		yield break;
	}

	protected virtual void TAKE_DAMAGE_Update ()
	{
		if (! IsUpdatable ())
			return;

		CommonState_Update ();


		// if over damage state time
		_updateStateTime += Time.deltaTime;
		if (_updateStateTime > aniClips.damage.length) {
			SetState (STATE.CHECK_STATE, false);
		}
	}


	// KNOCKBACK
	protected virtual IEnumerator KNOCKBACK_EnterState ()
	{
		PlaySfx (sfxOnState.damage);
		PlayFx (fxOnState.damage);


		// get dest move position
		_destMovePos = GetKnockbackDestPosition (_transform.position, _knockbackDistance);


		// play the damage animation
		_animation.Play (aniClips.damage.name);

		yield break;
	}

	protected virtual void KNOCKBACK_Update ()
	{
		if (! IsUpdatable ())
			return;

		CommonState_Update ();



		// move block
		_destMovePos.x = _transform.position.x;
		// Follows the current x like MOVE does and moves at _knockbackSpeed until the destination
		// is reached.
		_transform.position = Vector3.MoveTowards (_transform.position, _destMovePos, Time.deltaTime * _knockbackSpeed);
		if (UtilFunctions.Vector3Equal (_transform.position, _destMovePos)) {
			SetState (STATE.CHECK_STATE, false);
		}
	}

	// STUN State
	protected virtual void STUN_Update ()
	{
		if (! IsUpdatable ())
			return;

		CommonState_Update ();


		// if the stun is over, check the state again
		if (IsStun == false) {
			SetState (STATE.CHECK_STATE, false);
		}
	}


	// DIE State
	protected virtual IEnumerator DIE_EnterState ()
	{
		// Marks the death through the base class before the sound, effect and exit sequence play.
		base.Die ();

		PlaySfx (sfxOnState.die);
		PlayFx (fxOnState.die);

		// A throwWhenDie delivery wins over the die animation. With neither, the block is still
		// thrown. FinishOperation runs only after the chosen sequence completes.
		if (_throwDelivery.throwWhenDie) {
			yield return StartCoroutine (ThrowBlock (_throwDelivery));
		} else if (_aniStates.die != null) {
			yield return StateMachines.PlayAnimation (_aniStates.die);
		} else {
			yield return StartCoroutine (ThrowBlock (_throwDelivery));
		}

		FinishOperation ();
	}


	// SELF_DESTRUCT State
	protected virtual IEnumerator SELF_DESTRUCT_EnterState ()
	{
		base.Die ();

		PlaySfx (sfxOnState.selfDestruct);
		PlayFx (fxOnState.selfDestruct);

		if (_aniStates.selfDestruct != null) {
			yield return StateMachines.PlayAnimation (_aniStates.selfDestruct);
		} else {
			// Without a selfDestruct clip, a throw is built by hand. It starts at the current
			// position and ends DIE_THROW_DISTANCE toward negative z, over DIE_THROW_TIME starting
			// now.
			_throwDelivery.sender = GlobalDefines.OBJECT_TYPE.Self;
			_throwDelivery.startPos = _transform.position;
			_throwDelivery.finishPos = _transform.position - Vector3.forward * GlobalDefines.DIE_THROW_DISTANCE;
			_throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
			_throwDelivery.startTime = Time.time;
			yield return StartCoroutine (ThrowBlock (_throwDelivery));
		}

		FinishOperation ();
	}
	#endregion

	/// <summary>
	/// Adds the skill timer to the base per-frame work. Both are skipped while not updatable, so
	/// the timer pauses too.
	/// </summary>
	protected override void CommonState_Update ()
	{
		if (! IsUpdatable ())
			return;
		
		base.CommonState_Update ();

		_updateSkillTime += Time.deltaTime;
	}
    
    /// <summary>
    /// Priority: stun, then a melee target within meleeAttackRange, then a due skill, else MOVE.
    /// The box cast also stores _trAttackTarget for the attack event.
    /// </summary>
    protected virtual STATE CheckState ()
    {
        if (IsStun)
            return STATE.STUN;
        
		STATE nextState = STATE.MOVE;
        
        _trAttackTarget = SearchTargetByBoxCast (_attackTargetTags, meleeAttackRange);
        
        if (_trAttackTarget != null) {
			nextState = STATE.DELAY_ATTACK;
		} else if (_updateSkillTime >= skillCycle) {
			
			// The integer overload excludes the upper bound, so rand is 0 or 1 and each skill has
			// an even chance.
			int rand = Random.Range (0, 2);
			if (rand == 0) {
				nextState = STATE.CURE;
			} else {
				nextState = STATE.USE_DEFIBRILATOR;
			}

			_updateSkillTime = 0f;
		}
        
		return nextState;
    }

	/// <summary>
	/// Returns the remaining hp. A dead nurse ignores the hit and returns its current hp unchanged.
	/// </summary>
	public override float TakeDamage (GlobalDefines.DamageDelivery damageDelivery)
	{
		if (_isDie)
			return _hp;
		
		// get demage
		_hp = base.TakeDamage (damageDelivery);
		if (_hp > 0) {
			// Knockback carried by the delivery wins. Otherwise a hit inside the collider's x span
			// and below its min z counts as frontal: with bounds x 1..2 and min z 5, a hit at x
			// 1.5, z 4 uses the nurse's own knockback values. Any other hit only plays the damage
			// reaction.
			if (damageDelivery.knockbackDistance > 0.0f) {
				// knockback
				_knockbackDistance = damageDelivery.knockbackDistance;
				_knockbackSpeed = damageDelivery.knockbackSpeed;
				SetState (STATE.KNOCKBACK, false);
			} else if ((_collider.bounds.min.x <= damageDelivery.hitPos.x && damageDelivery.hitPos.x <= _collider.bounds.max.x)
			           && damageDelivery.hitPos.z < _collider.bounds.min.z) {
				// knockback - front side
				_knockbackDistance = knockbackDistanceByFrontDamage;
				_knockbackSpeed = knockbackSpeedByFrontDamage;
				SetState (STATE.KNOCKBACK, false);
			} else {
				SetState (STATE.TAKE_DAMAGE, false);
			}
		} else {
			// Zero or less hp forces DIE, the same way SelfDestruct forces SELF_DESTRUCT.
			SetState (STATE.DIE, true);
		}


		return _hp;
	}

	public override void SelfDestruct ()
	{
		SetState (STATE.SELF_DESTRUCT, true);
	}

	public override void Teleport (Vector3 position)
	{
		base.Teleport (position);

		// Keeps the move target's x in line with the new position.
		_destMovePos.x = position.x;
	}

	private void OnAnimationEvent_GiveAttackDamage ()
	{
		if (! IsUpdatable ())
			return;

		// The target is re-tested at event time, so one that has left range by the swing takes no
		// damage.
		if (_trAttackTarget != null && IsTargetByBoxCast(_trAttackTarget, meleeAttackRange)) {
			GlobalDefines.DamageDelivery damageDelivery;
			damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Enemy;
			damageDelivery.throwWhenDie = false;
			// The hit is flagged as instant death, deals meleePower with no hp ratio and no
			// knockback, and is sent from the nurse's own position.
			damageDelivery.instantDeath = true;

			// damage
			damageDelivery.damage = _tbLevel.meleePower;
			damageDelivery.hpDamageRatio = 0.0f;

			// hit position
			damageDelivery.hitPos = _transform.position;

			// not knockback
			damageDelivery.knockbackSpeed = 0.0f;
			damageDelivery.knockbackDistance = 0.0f;

			// not censorship ball
			damageDelivery.ballBounceCount = 0;
			damageDelivery.ballKillCount = 0;

			_trAttackTarget.SendMessage ("TakeDamage", damageDelivery, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnAnimationEvent_Cure ()
	{
		if (! IsUpdatable ())
			return;

		// Every collider tagged ENEMY within cureRadius is sent Cure with rangedPower, and then
		// the nurse cures itself by the same amount.
		Collider[] colliders = Physics.OverlapSphere (_transform.position, cureRadius);
		for (int i = 0; i < colliders.Length; i++) {
			if ((colliders [i]).CompareTag ("ENEMY")) {
				(colliders [i]).gameObject.SendMessage ("Cure", _tbLevel.rangedPower, SendMessageOptions.DontRequireReceiver);
			}
		}

		Cure (_tbLevel.rangedPower);
	}

	private void OnAnimationEvent_UseDefibrilator ()
	{
		if (! IsUpdatable ())
			return;

		if (fxUseDefibrilator) {
			fxUseDefibrilator.Play ();
		}

		// Summons with the spawn points, block IDs, z range and radius set in the inspector.
		SummonEnemy (trSpawnPositions, summonedBlockIDs, minSpawnZPosition, maxSpawnZPosition, spawnRadius);
	}

	private void OnAnimationEffectEvent (string effectName)
	{
		// Plays the first entry whose name matches, at its own transform if set or else at the
		// nurse. With no match, only a warning is logged.
		for (int i = 0; i < fxOnAnimation.Length; i++) {
			if (fxOnAnimation [i].name == effectName) {
				SingletonGameObject<EffectManager>.Instance.Play (fxOnAnimation [i].name, 
				                                                 fxOnAnimation [i].transform != null ? fxOnAnimation [i].transform.position : _transform.position);
				return;
			}
		}
		
		Debug.LogWarning ("Can't find effect: " + effectName);
	}

	private void OnAnimationSoundEvent (string soundName)
	{
		// Plays the first matching loaded clip name once. With no match, only a warning is logged.
		for (int i = 0; i < sfxOnAnimation.Length; i++) {
			if (sfxOnAnimation [i] == soundName) {
				SoundManager.Instance.PlayOneShot (sfxOnAnimation [i]);
				return;
			}
		}
		
		Debug.LogWarning ("Can't find sound: " + soundName);
	}
}
