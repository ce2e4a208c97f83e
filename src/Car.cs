/*
 * A player-controlled car paddle that moves by touch drag, bounces balls, rams enemies and swaps
 * damage meshes by HP. It waits in STOP until StartOperation moves it to MOVE. Ball hits and
 * damage play a short PADDLED or TAKE_DAMAGE animation before returning to MOVE. Fatal damage
 * fills a throw description and enters DIE. MOVE, PADDLED and TAKE_DAMAGE share the same trigger
 * handlers, so an enemy contact deals collision damage both ways and narrows the car's left or
 * right movement limit to keep it from passing through. TakeDamage and Cure both refresh which
 * HP-state renderers are visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Car : Paddle
{
	//----------------------------------------------------//
	public enum STATE
	{
        NONE = 0,
        STOP,
        MOVE,
        PADDLED,
        TAKE_DAMAGE,
        DIE,
    }

    /// <summary>
    /// One damage look: its renderer is shown while the HP percentage lies between rateGreaterThan
    /// and rateLessThan, both ends inclusive.
    /// </summary>
    [System.Serializable]
    public class HPStates
    {
        public SkinnedMeshRenderer _renderer = null;
        public float rateGreaterThan = 0f;
        public float rateLessThan = 0f;
    }

    [System.Serializable]
    public class AnimationClips
    {
        public AnimationClip paddled = null;
        public AnimationClip damage = null;
    }

    [System.Serializable]
    public class AnimationStates
    {
        public AnimationState paddled = null;
        public AnimationState damage = null;
    }

    [System.Serializable]
    public class EffectOnState
    {
        public GlobalDefines.EffectInformation crashWithEnemy;
    }
    
    //----------------------------------------------------//
    [SerializeField]
    [Header("[Debug Car]")]
    private TableCar.Data _tbCar = null;
    [SerializeField] private TableCarLevel.Data _tbLevel = null;

    [SerializeField] private GlobalDefines.ThrowDelivery _throwDelivery;

    //----------------------------------------------------//
    [Header("[Setting Health State]")]
    public HPStates[] hpStates;

    [Header("[Setting Animation]")]
    public AnimationClips aniClips = null;

    protected AnimationStates _aniStates = null;

    //----------------------------------------------------//
    [Header("[Setting Effect]")]
    public EffectOnState fxOnState = null;

    //----------------------------------------------------//
    protected override void OnAwake()
    {
        base.OnAwake();

        _aniStates = new AnimationStates();
        // Both clips are looked up without a null check, so the paddled and damage clips must be
        // assigned.
        _aniStates.paddled = _animation[aniClips.paddled.name];
        _aniStates.damage = _animation[aniClips.damage.name];

        CurrentState = STATE.NONE;
    }

    //----------------------------------------------------//
    public void Init(int level, TableCar.Data tbData)
    {
        // tuning data
        _tbLevel = TableCarLevel.Instance.GetData(tbData.levelID, level);

        // The base Init receives the level's hp. The car row is then stored, the mesh is set to
        // match the starting HP, and STOP is forced so the car waits for StartOperation.
        Init(_tbLevel.hp);

        _tbCar = tbData;

        ActiveHPStateMesh();

        SetState(STATE.STOP, true);
    }

    public bool IsDisplayPlayer()
    {
        return _tbCar.displayPlayer;
    }

    public override System.Collections.IEnumerator LoadStuffs()
    {
        // The base load runs first, then effects, sounds and the bonus projectile, each awaited in
        // turn.
        yield return StartCoroutine(base.LoadStuffs());

        yield return StartCoroutine(LoadEffects());
        yield return StartCoroutine(LoadSounds());

        yield return StartCoroutine(LoadBonusProjectile());
    }

    protected IEnumerator LoadEffects()
    {
        // The crash effect is loaded only when its name differs from string.Empty.
        if(fxOnState.crashWithEnemy.name != string.Empty)
            yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.crashWithEnemy.name));
    }

    protected IEnumerator LoadSounds()
    {
        yield break;
    }

    //----------------------------------------------------//
    //----------------------------------------------------//
    //----------------------------------------------------//
    protected override void OnChangePlayState(PlayManager.STATE playState)
    {
        // Stage end stops every coroutine, cutting short a PADDLED, TAKE_DAMAGE or DIE sequence,
        // and forces STOP. The base handler still runs for every play state.
        if(playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
        {
            StopAllCoroutines();

            SetState(STATE.STOP, true);
        }

        base.OnChangePlayState(playState);
    }

    public override void StartOperation()
    {
        base.StartOperation();

        SetState(STATE.MOVE);
    }

    public override void FinishOperation(bool disappear)
    {
        // Only an active car is finished; ShowOperation reactivates a hidden one.
        if(gameObject.activeSelf)
        {
            base.FinishOperation(disappear);
        }
    }

    public void ShowOperation()
    {
        if(!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    //----------------------------------------------------//
    // Move
    //----------------------------------------------------//
    private void MOVE_Update()
    {
        if(!IsUpdatable())
            return;

        base.CommonState_Update();
    }

    /// <summary>
    /// Contact is handled in MOVE, PADDLED and TAKE_DAMAGE only; STOP and DIE have no trigger
    /// handlers here.
    /// </summary>
    private void MOVE_OnTriggerEnter(Collider other)
    {
        CommonState_OnTriggerEnter(other);
    }

    private void MOVE_OnTriggerStay(Collider other)
    {
        CommonState_OnTriggerStay(other);
    }

    //----------------------------------------------------//
    // Paddled
    //----------------------------------------------------//
    private System.Collections.IEnumerator PADDLED_EnterState()
    {
        // Plays the paddled animation to its end, then returns to MOVE.
        yield return PlayAnimation(_aniStates.paddled);

        SetState(STATE.MOVE);
    }

    private void PADDLED_Update()
    {
        if(!IsUpdatable())
            return;

        base.CommonState_Update();
    }

    private void PADDLED_OnTriggerEnter(Collider other)
    {
        CommonState_OnTriggerEnter(other);
    }

    private void PADDLED_OnTriggerStay(Collider other)
    {
        CommonState_OnTriggerStay(other);
    }

    //----------------------------------------------------//
    // TakeDamage
    //----------------------------------------------------//
    private System.Collections.IEnumerator TAKE_DAMAGE_EnterState()
    {
        // Plays the damage animation to its end, then returns to MOVE.
        yield return PlayAnimation(_aniStates.damage);

        SetState(STATE.MOVE);
    }

    private void TAKE_DAMAGE_Update()
    {
        if(!IsUpdatable())
            return;

        base.CommonState_Update();
    }

    private void TAKE_DAMAGE_OnTriggerEnter(Collider other)
    {
        CommonState_OnTriggerEnter(other);
    }

    private void TAKE_DAMAGE_OnTriggerStay(Collider other)
    {
        CommonState_OnTriggerStay(other);
    }

    //----------------------------------------------------//
    // Die
    //----------------------------------------------------//
    private System.Collections.IEnumerator DIE_EnterState()
    {
        // The throw uses _throwDelivery, which TakeDamage fills just before entering DIE.
        base.Die();

        PlayManager.Instance.CarDestoryed();

        yield return base.StartCoroutine(ThrowPaddle(_throwDelivery));
    }

    //----------------------------------------------------//
    //----------------------------------------------------//
    //----------------------------------------------------//
    protected override void CommonState_OnTriggerEnter(Collider other)
    {
        base.CommonState_OnTriggerEnter(other);

        // An ENEMY-tagged collider without an Enemy component is ignored.
        if(other.CompareTag("ENEMY"))
        {
            Enemy enemy = other.GetComponent<Enemy>();
            if(enemy == null)
                return;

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
            
            // The car deals its collision power first; the returned value is the enemy's remaining
            // HP.
            float remainDamage = enemy.TakeDamage(damageDelivery);
            if(remainDamage > 0f)
            {
                Bounds oppoBounds = other.bounds;
                // A surviving enemy blocks the car. Its side is judged against _lastPos. On the
                // left, the limit is the enemy's right edge plus the car's half width plus 0.5: an
                // enemy at max.x 2 with half width 1 gives 3.5, and the car snaps there. The limit
                // only tightens, never loosens.
                if(oppoBounds.center.x < _lastPos.x)
                {
                    float limitX = oppoBounds.max.x + _xHalfSize + 0.5f;
                    if(limitX > _leftMoveLimit)
                    {
                        _leftMoveLimit = limitX;

                        Vector3 pos = _transform.position;
                        pos.x = _leftMoveLimit;
                        _transform.position = pos;
                    }
                }
                else
                {
                    // Mirror case: the right limit is pulled to the enemy's left edge minus half
                    // width minus 0.5, and only if that is tighter.
                    float limitX = oppoBounds.min.x - _xHalfSize - 0.5f;
                    if(limitX < _rightMoveLimit)
                    {
                        _rightMoveLimit = limitX;

                        Vector3 pos = _transform.position;
                        pos.x = _rightMoveLimit;
                        _transform.position = pos;
                    }
                }
            }

            // Reaction !!
            damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Enemy;
            // The same struct is reused for the return hit, so the knockback and ball-count fields
            // keep the zeros set above. The sender becomes Enemy, the damage is the enemy's
            // collision power and the hit point is its position. This return hit happens whether
            // or not the enemy survived.
            damageDelivery.throwWhenDie = false;
            damageDelivery.instantDeath = false;
            damageDelivery.damage = enemy.GetCollisionPower();
            damageDelivery.hpDamageRatio = 0f;
            damageDelivery.hitPos = enemy.GetTransform().position;

            TakeDamage(damageDelivery);

            // The crash effect plays at the enemy's position.
            PlayFx(fxOnState.crashWithEnemy, damageDelivery.hitPos);
        }
    }
    
    protected override void CommonState_OnTriggerStay(Collider other)
    {
        base.CommonState_OnTriggerStay(other);
        
        if(other.CompareTag("ENEMY"))
        {
            // 적과 겹치는 일이 발생
            Bounds oppoBounds = other.bounds;
            // Unlike the enter handler, the side is judged by the current position and the limit
            // is set without checking whether it is tighter. This pushes the car half its width
            // plus 0.5 clear of the overlapping enemy on each contact callback.
            if(oppoBounds.center.x < _transform.position.x) // Left
            {
                Vector3 pos = _transform.position;

                _leftMoveLimit = oppoBounds.max.x + _xHalfSize + 0.5f;
                pos.x = _leftMoveLimit;

                _transform.position = pos;
            }
            else // Right
            {
                Vector3 pos = _transform.position;

                _rightMoveLimit = oppoBounds.min.x - _xHalfSize - 0.5f;
                pos.x = _rightMoveLimit;

                _transform.position = pos;
            }
        }
    }

    protected override bool IsControllable()
    {
        if (!base.IsControllable())
        {
            return false;
        }

        // Input is accepted only in the three moving states.
        if((STATE)CurrentState != STATE.MOVE && (STATE)CurrentState != STATE.PADDLED && (STATE)CurrentState != STATE.TAKE_DAMAGE)
        {
            return false;
        }

        return true;
    }

    protected override void OnInputMove(RaycastHit[] hits, int id, float x, float y, float dx, float dy)
    {
        if (_ignoreInput)
            return;

        // Touch moves are dropped while slow mode is on.
        if (PlayManager.Instance.IsSlowMode)
            return;

        HorizontalDirection hDir = Paddle.HorizontalDirection.None;

        if (dx < 0f)
        {
            hDir = Paddle.HorizontalDirection.Left;
        }
        else if (dx > 0f)
        {
            hDir = Paddle.HorizontalDirection.Right;
        }

        // With dx 0.2, speedMultiple 1.5 and sensitivity 2, the car moves 0.6 to the right.
        // Direction comes from the sign of dx, and a zero dx gives None.
        float disX = dx * _tbCar.speedMultiple * PreferencesDataManager.GetData().inputSensitivity;
        Vector3 destPos = new Vector3(_transform.position.x + disX, _transform.position.y, _transform.position.z);

		MoveByTouch(destPos, disX, hDir);
	}

	protected override void MoveByTouch(Vector3 destPosition, float xMoveDistance, HorizontalDirection hDir)
	{
        if (!IsUpdatable())
            return;                                 // 동작 중이 아님.

        // Both gates must pass before the base move runs.
        if(!IsControllable())
            return;

        base.MoveByTouch(destPosition, xMoveDistance, hDir);
	}

    public override bool IsTakableDamage()
    {
        if(!base.IsTakableDamage())
            return false;

        // The car cannot take damage while the player skill is playing.
        if(PlayManager.Instance.IsPlayerPlaySkillState())
            return false;

        return true;
    }

    public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
    {
        // The base returns the remaining HP, which is stored back in _hp.
        _hp = base.TakeDamage(damageDelivery);

        if(_hp > 0f)
        {
            SetState(STATE.TAKE_DAMAGE);
        }
        else
        {
            _throwDelivery.sender = damageDelivery.sender;
            _throwDelivery.throwWhenDie = true;
            _throwDelivery.startPos = _transform.position;
            // The death throw goes away from the hit: finishPos is the position minus the unit
            // direction to hitPos, times DIE_THROW_DISTANCE, so a hit from the right throws the
            // car left. If hitPos equals the position, Vector3.Normalize returns zero and the
            // throw ends where it starts.
            _throwDelivery.finishPos = _transform.position - Vector3.Normalize(damageDelivery.hitPos - _transform.position) * GlobalDefines.DIE_THROW_DISTANCE;
            _throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;

            // The start time is stamped here so the throw runs from now over DIE_THROW_TIME.
            _throwDelivery.startTime = Time.time;

            SetState(STATE.DIE);
        }

        // Runs after every hit, fatal ones included.
        ActiveHPStateMesh();

        return _hp;
    }

	public override float Cure(float amount)
	{
		_hp = base.Cure(amount);

        ActiveHPStateMesh();

        return _hp;

	}

    /// <summary>
    /// Any ball contact triggers the paddled reaction; the ball position is unused.
    /// </summary>
    public override void OnBoundBall(Vector3 ballPos)
    {
        SetState(STATE.PADDLED);
    }

    public override void OnLaunchBullet()
    {
        PlayManager.Instance.CarShotProjectile();
    }

    public override bool ReleaseSticky() { // Button.
        if(!base.ReleaseSticky())
            return false;

        // A shot is reported only when the base release succeeds.
        PlayManager.Instance.CarShotProjectile();

        return true;
    }

    public override bool PlaySkill()
    {
        return PlayManager.Instance.CarPlayPlayerSkill();
    }

    private void ActiveHPStateMesh()
    {
        // HP as a percentage: 30 of 120 gives 25, which shows every state whose range covers 25.
        // Overlapping ranges show several renderers, and a gap in the ranges shows none.
        float radioHP = _hp / _maxHP * 100f;

        for(int i = 0; i < hpStates.Length; i++)
        {
            if(hpStates[i].rateGreaterThan <= radioHP && radioHP <= hpStates[i].rateLessThan)
            {
                // Writes enabled only when the value changes.
                if(!hpStates[i]._renderer.enabled)
                    hpStates[i]._renderer.enabled = true;
            }
            else
            {
                if(hpStates[i]._renderer.enabled)
                    hpStates[i]._renderer.enabled = false;
            }
        }
    }
}
