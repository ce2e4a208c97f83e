/*
 * A gate that periodically spawns blocks and spawns a final batch when destroyed. In IDLE,
 * SPAWN_BLOCK and TAKE_DAMAGE, CommonState_Update adds frame time until spawnCycle elapses;
 * SPAWN_BLOCK then spawns the next id from spawnBlockIDs in round-robin order and returns to IDLE.
 * Damage goes through Gate.TakeDamage for HP, and this class then picks TAKE_DAMAGE or a forced
 * DIE. DIE and SELF_DESTRUCT both play effects, then an animation or a throw, before
 * FinishOperation.
 */
using System.Collections;
using UnityEngine;

public class GateSelfSummons : Gate
{
	public enum STATE
	{
		NONE,
		IDLE,
		SPAWN_BLOCK,
		TAKE_DAMAGE,
		DIE,
		SELF_DESTRUCT
	}

	[System.Serializable]
	public class AnimationClips
	{
		public AnimationClip idle;

		public AnimationClip damage;

		public AnimationClip die;

		public AnimationClip selfDestruct;
	}

	[System.Serializable]
	public class AnimationStates
	{
		public AnimationState idle;

		public AnimationState damage;

		public AnimationState die;

		public AnimationState selfDestruct;
	}

	[System.Serializable]
	public class EffectOnState
	{
		public GlobalDefines.EffectInformation damage;

		public GlobalDefines.EffectInformation die;

		public GlobalDefines.EffectInformation selfDestruct;
	}

	[System.Serializable]
	public class SoundOnState
	{
		public string damage;

		public string die;

		public string selfDestruct;
	}

	[Header("Setting Animation State")]
	public AnimationClips aniClips;

	/// <summary>
	/// Built in OnAwake. Idle and damage clips are required because they are looked up without a
	/// null check; die and selfDestruct stay null when unset, and the gate is then thrown instead.
	/// </summary>
	protected AnimationStates _aniStates;

	[Header("Setting Effect")]
	public EffectOnState fxOnState;

	public GlobalDefines.EffectInformation[] fxOnAnimation;

	[Header("Setting Sound")]
	public SoundOnState sfxOnState;

	public string[] sfxOnAnimation;

	/// <summary>
	/// Next position in spawnBlockIDs; together with _spawnTime, the seconds accumulated toward
	/// spawnCycle, it is reset by StartOperation.
	/// </summary>
	private int _spawnIDIndex;

	private float _spawnTime;

	protected override void OnAwake()
	{
		base.OnAwake();
		_aniStates = new AnimationStates();
		_aniStates.idle = defaultAnimation[aniClips.idle.name];
		_aniStates.damage = defaultAnimation[aniClips.damage.name];
		if (aniClips.die != null)
		{
			_aniStates.die = defaultAnimation[aniClips.die.name];
		}
		if (aniClips.selfDestruct != null)
		{
			_aniStates.selfDestruct = defaultAnimation[aniClips.selfDestruct.name];
		}
		SetState(STATE.NONE, force: true);
	}

	public override void Init(TableBlock.Data tbBlock)
	{
		base.Init(tbBlock);
		// Both spawn lists are registered with BlockManager for preloading at Init, before any
		// spawn needs them.
		if (_tbGate.spawnBlockIDs != null && _tbGate.spawnBlockIDs.Length > 0)
		{
			SingletonGameObject<BlockManager>.Instance.AddPreloadBlocks(_tbGate.spawnBlockIDs);
		}
		if (_tbGate.spawnBlockIDsWhenDie != null && _tbGate.spawnBlockIDsWhenDie.Length > 0)
		{
			SingletonGameObject<BlockManager>.Instance.AddPreloadBlocks(_tbGate.spawnBlockIDsWhenDie);
		}
	}

	public override IEnumerator LoadStuffs()
	{
		yield return StartCoroutine(Singleton<PlayUIManager>.Instance.LoadUIObject(GlobalData.abVer.uiPlay, "UIPlay", "HPBar"));
		yield return StartCoroutine(LoadEffects());
		yield return StartCoroutine(LoadSounds());
	}

	protected virtual IEnumerator LoadEffects()
	{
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

	protected virtual IEnumerator LoadSounds()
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

	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		switch (playState)
		{
		case PlayManager.STATE.PLAY:
			// Entering PLAY resets the spawn timer and index and forces IDLE through
			// StartOperation.
			StartOperation(isSpawn: false);
			break;
		case PlayManager.STATE.CLEAR_STAGE:
		case PlayManager.STATE.GAME_OVER:
			// A dying gate is left alone so its death sequence still reaches FinishOperation.
			if (!_isDie)
			{
				StopAllCoroutines();
				SetState(STATE.NONE, force: true);
			}
			break;
		}
	}

	public override void StartOperation(bool isSpawn)
	{
		base.StartOperation(isSpawn);
		_spawnTime = 0f;
		_spawnIDIndex = 0;
		// Forced so IDLE is set regardless of what IsUpdatable reports.
		SetState(STATE.IDLE, force: true);
	}

	private void IDLE_Update()
	{
		CommonState_Update();
	}

	private IEnumerator SPAWN_BLOCK_EnterState()
	{
		if (_tbGate.spawnBlockIDs != null)
		{
			// Example: with ids [7, 9], successive spawns use index 0, then 1, then wrap back to
			// 0.
			SpawnBlock(_tbGate.spawnBlockIDs[_spawnIDIndex]);
			_spawnIDIndex++;
			if (_spawnIDIndex >= _tbGate.spawnBlockIDs.Length)
			{
				_spawnIDIndex = 0;
			}
		}
		// SPAWN_BLOCK lasts a single step; the gate goes straight back to IDLE.
		SetState(STATE.IDLE);
		yield break;
	}

	private void SPAWN_BLOCK_Update()
	{
		if (IsUpdatable())
		{
			CommonState_Update();
		}
	}

	private IEnumerator TAKE_DAMAGE_EnterState()
	{
		PlaySfxDamage();
		PlayFxDamage();
		// The damage animation always plays here before the return to IDLE, and the spawn timer
		// keeps counting meanwhile through TAKE_DAMAGE_Update.
		yield return PlayAnimation(_aniStates.damage);
		SetState(STATE.IDLE);
	}

	private void TAKE_DAMAGE_Update()
	{
		if (IsUpdatable())
		{
			CommonState_Update();
		}
	}

	private IEnumerator DIE_EnterState()
	{
		// Death spawns every when-die id at once, before the effects and death animation.
		if (_tbGate.spawnBlockIDsWhenDie != null)
		{
			for (int i = 0; i < _tbGate.spawnBlockIDsWhenDie.Length; i++)
			{
				SpawnBlock(_tbGate.spawnBlockIDsWhenDie[i]);
			}
		}
		base.Die();
		PlaySfxDie();
		PlayFxDie();
		if (_aniStates.die != null)
		{
			yield return PlayAnimation(_aniStates.die);
		}
		else
		{
			// Without a die animation, the gate is thrown using the current _throwDelivery values.
			yield return StartCoroutine(ThrowBlock(_throwDelivery));
		}
		FinishOperation();
	}

	private IEnumerator SELF_DESTRUCT_EnterState()
	{
		base.Die();
		PlaySFxSelfDestruct();
		PlayFxSelfDestruct();
		if (_aniStates.selfDestruct != null)
		{
			yield return PlayAnimation(_aniStates.selfDestruct);
		}
		else
		{
			// Pushes the gate back along -Z by DIE_THROW_DISTANCE over DIE_THROW_TIME, starting
			// now.
			_throwDelivery.sender = GlobalDefines.OBJECT_TYPE.Self;
			_throwDelivery.startPos = _transform.position;
			_throwDelivery.finishPos = _transform.position - Vector3.forward * GlobalDefines.DIE_THROW_DISTANCE;
			_throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
			_throwDelivery.startTime = Time.time;
			yield return StartCoroutine(ThrowBlock(_throwDelivery));
		}
		FinishOperation();
	}

	private void CommonState_Update()
	{
		if (IsUpdatable())
		{
			_spawnTime += Time.deltaTime;
			// Example: with spawnCycle 3 at 60 frames per second, the timer reaches 3 after about
			// 180 frames. SPAWN_BLOCK is then requested and the timer restarts at 0, even if
			// SetState refuses the change.
			if (_spawnTime >= _tbGate.spawnCycle)
			{
				SetState(STATE.SPAWN_BLOCK);
				_spawnTime = 0f;
			}
		}
	}

	public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
	{
		if (_isDie)
		{
			return _hp;
		}
		// Gate.TakeDamage updates HP and the bar; this override adds camera shake and the state
		// change.
		_hp = base.TakeDamage(damageDelivery);
		if (_hp > 0f)
		{
			PlayManager.Instance.ShakeCamera(CameraShaker.TYPE.SOFT);
			SetState(STATE.TAKE_DAMAGE);
		}
		else
		{
			PlayManager.Instance.ShakeCamera(CameraShaker.TYPE.HARD);
			// DIE is forced so it takes effect even when IsUpdatable would refuse it.
			SetState(STATE.DIE, force: true);
		}
		return _hp;
	}

	public override void SelfDestruct()
	{
		// Forced as well; this path skips HP entirely and spawns no when-die blocks.
		SetState(STATE.SELF_DESTRUCT, force: true);
	}

	private void OnAnimationEffectEvent(string effectName)
	{
		for (int i = 0; i < fxOnAnimation.Length; i++)
		{
			// The first entry with a matching name plays, at its transform when set and otherwise
			// at the gate's position; an unknown name only logs a warning.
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
		// An empty name skips playback; the other effect and sound helpers below follow the same
		// rule.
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

	protected virtual void PlayFxSelfDestruct()
	{
		if (fxOnState.selfDestruct.name != string.Empty)
		{
			SingletonGameObject<EffectManager>.Instance.Play(fxOnState.selfDestruct.name, (!(fxOnState.selfDestruct.transform != null)) ? _transform.position : fxOnState.selfDestruct.transform.position);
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

	protected virtual void PlaySFxSelfDestruct()
	{
		if (sfxOnState.selfDestruct != string.Empty)
		{
			SoundManager.Instance.PlayOneShot(sfxOnState.selfDestruct);
		}
	}
}
