/*
 * Drives the owner straight out along its forward axis for the level's distance, turns it around,
 * brings it back to its starting z and turns it again, damaging enemies and props it touches on
 * the way. While playing, the owner's colliders are switched off through SendMessage and this
 * object's collider takes over; STOP reverses that. StartOperation records the start and end z and
 * the cooldown, Play enters PLAY, and PLAY_Update steps through PLAY_STATUS each frame until it
 * calls FinishOperation.
 */
using System.Collections;
using UnityEngine;

public class SkillDash : Skill
{
    public enum STATE
    {
        NONE = 0,
        STOP,
        PLAY,
    };

    public enum PLAY_STATUS
    {
        NONE = 0,
        GO_OUT,
        TURN_INWARD,
        COME_IN,
        TURN_OUTWARD,
    }

    [Header("Debug SkillDash")]
    [SerializeField]
    private TableSkillDash.Data     _tbLevel = default( TableSkillDash.Data );
    [SerializeField]
    private PLAY_STATUS             _status = PLAY_STATUS.NONE;
    [SerializeField]
    private GlobalDefines.OBJECT_TYPE _ownerType = default( GlobalDefines.OBJECT_TYPE );
    [SerializeField]
    private float                   _originZ = default( float );
    [SerializeField]
    private float                   _destZ = default( float );

    [Header("Settings")]
    public float                       speed;

    protected override void OnAwake()
    {
        base.OnAwake();

        _collider = GetComponent<Collider>();
        // Kept off until PLAY so nothing is hit before a dash.
        _collider.enabled = false;

        SetState( SkillDash.STATE.NONE, true );
    }

    public override void Init( TableSkill.Data tbData )
    {
        base.Init( tbData );

        _tbLevel = TableSkillDash.Instance.GetDataByLevel( 1 );
    }

    public override IEnumerator LoadStuffs( )
    {
        yield break;
    }

    protected override void OnChangePlayState( PlayManager.STATE playState )
    {
        base.OnChangePlayState( playState );

        if ( playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER )
        {
            SetState( SkillDash.STATE.STOP, true );
        }
    }

    public override void StartOperation( GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level )
    {
        base.StartOperation( trOwner );

        if ( level != _tbLevel.level )
        {
            _tbLevel = TableSkillDash.Instance.GetDataByLevel( level );
        }

        if ( _availableStart == true )
        {
            // The cooldown is reset from the level row only when the base allows a start.
            _coolTime = _tbLevel.coolTime;
        }

        _ownerType = ownerType;
        // The trip is measured from where the owner is at StartOperation, not at Play, so any move
        // in between shifts the end points.
        _originZ = _trOwner.position.z;
        _destZ = _trOwner.position.z + _tbLevel.distance;

        SetState( SkillDash.STATE.STOP, false );
    }

    public override void FinishOperation()
    {
        SetState( SkillDash.STATE.STOP, true );

        base.FinishOperation();
    }

    public override bool IsPlayState()
    {
        return ( (SkillDash.STATE)CurrentState == SkillDash.STATE.PLAY );
    }

    public override bool Play( )
    {
        if ( base.Play() == false )
        {
            return false;
        }

        SetState( SkillDash.STATE.PLAY, false );

        return true;
    }
    #region State functions
    private IEnumerator STOP_EnterState()
    {
        // Gives collision back to the owner and turns off the dash collider.
        _trOwner.SendMessage( "SetActiveColliders", true );
        _collider.enabled = false;

        // stop
        yield break;
    }

    void STOP_Update()
    {
        if ( !IsUpdatable() )
        {
            return;
        }

        CommonState_Update();
    }

    private IEnumerator PLAY_EnterState()
    {
        _trOwner.SendMessage( "SetActiveColliders", false );
        _collider.enabled = true;

        _status = PLAY_STATUS.GO_OUT;

        yield break;
    }

    void PLAY_Update()
    {
        if ( !IsUpdatable() )
        {
            return;
        }

        // Here the common update runs before the movement step, every frame of the dash.
        CommonState_Update();

        if ( _status == PLAY_STATUS.GO_OUT )
        {
            // Translate works in the owner's local space, so the leg follows the owner's facing
            // while the stop test uses world z.
            _trOwner.Translate( Vector3.forward * speed * Time.deltaTime );
            if ( _trOwner.position.z >= _destZ )
            {
                // Overshoot is clamped: with speed 20 and a 0.1 s frame, z 9 would reach 11 and is
                // snapped back to 10.
                _trOwner.position = new Vector3( _trOwner.position.x, _trOwner.position.y, _destZ );
                _status = PLAY_STATUS.TURN_INWARD;
                return;
            }
        }
        else if ( _status == PLAY_STATUS.TURN_INWARD )
        {
            // The turn takes its own frame with no movement; after this flip the same forward
            // Translate carries the owner back toward _originZ.
            _trOwner.Rotate( Vector3.up, 180f );
            _status = PLAY_STATUS.COME_IN;
            return;
        }
        else if ( _status == PLAY_STATUS.COME_IN )
        {
            _trOwner.Translate( Vector3.forward * speed * Time.deltaTime );
            if ( _trOwner.position.z <= _originZ )
            {
                // The return leg is clamped the same way, so the owner ends exactly on its
                // starting z.
                _trOwner.position = new Vector3( _trOwner.position.x, _trOwner.position.y, _originZ );
                _status = PLAY_STATUS.TURN_OUTWARD;
                return;
            }
        }
        else if ( _status == PLAY_STATUS.TURN_OUTWARD )
        {
            _trOwner.Rotate( Vector3.up, 180f );
            _status = PLAY_STATUS.NONE;

            // The second flip restores the original facing before STOP.
            FinishOperation();
        }
    }
    #endregion
    /// <summary>
    /// Sends the level power as damage, with no knockback, once for each entering collider tagged
    /// ENEMY or PROP; the dash collider that triggers it is enabled only during PLAY.
    /// </summary>
    void PLAY_OnTriggerEnter( Collider other )
    {

        if ( other.CompareTag( "ENEMY" ) == true || other.CompareTag( "PROP") == true )
        {
            GlobalDefines.DamageDelivery damageSetting = new GlobalDefines.DamageDelivery
            {
                sender          = _ownerType,
                throwWhenDie    = false,
                instantDeath    = false,
                damage          = _tbLevel.power,
                hpDamageRatio   = 0.0f,
                hitPos          = _trOwner.position,
                knockbackSpeed  = 0.0f,
                knockbackDistance = 0.0f,
                ballBounceCount = 0,
                ballKillCount   = 0,
            };

            // DontRequireReceiver skips tagged objects that have no TakeDamage method.
            other.gameObject.SendMessage( "TakeDamage", damageSetting, SendMessageOptions.DontRequireReceiver );
        }
    }
}
