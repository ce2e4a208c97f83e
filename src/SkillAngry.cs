/*
 * Runs a skill that fires projectiles through a child Shooter and ends once the Shooter reports
 * none still launching. Init caches the level-1 row and finds the Shooter, so it must run before
 * LoadStuffs, which loads the state sound and then the Shooter's assets. StartOperation pushes the
 * level's power to the Shooter and parks the skill in STOP. Play moves it to PLAY, whose enter
 * routine launches, and PLAY_Update calls FinishOperation to return to STOP.
 */
using System.Collections;
using UnityEngine;

public class SkillAngry : Skill
{
    public enum STATE
    {
        NONE = 0,
        STOP,
        PLAY,
    };

    [System.Serializable]
    public class SoundOnState
    {
        public string       play  = default( string );
    };

    [Header("Debug Table")]
    [SerializeField]
    private TableSkillAngry.Data    _tbLevel = default( TableSkillAngry.Data );
    protected Shooter               _shooter = default( Shooter );

    [Header("[Setting Sound]")]
    public SkillAngry.SoundOnState  sfxOnState = default( SkillAngry.SoundOnState );

    protected override void OnAwake()
    {
        base.OnAwake();
        CurrentState = (System.Enum)(SkillAngry.STATE.NONE);
    }

    public override void Init( TableSkill.Data tbData )
    {
        base.Init( tbData );

        // Level 1 is cached here, so a later StartOperation at level 1 rebuilds the delivery only
        // if the owner type differs from the Shooter's sender.
        _tbLevel = TableSkillAngry.Instance.GetDataByLevel( 1 );
        _shooter = GetComponentInChildren<Shooter>();
    }

    public override IEnumerator LoadStuffs( )
    {
        // Sounds load first, then the Shooter; both finish before LoadStuffs completes.
        yield return StartCoroutine( LoadSounds( ) );
        yield return StartCoroutine( _shooter.LoadStuffs( ) );
    }

    protected virtual IEnumerator LoadSounds( )
    {
        // An empty name means no sound, so nothing is loaded.
        if ( sfxOnState.play != string.Empty )
        {
            yield return StartCoroutine( SoundManager.Instance.LoadSFXAudioClip( sfxOnState.play ) );
        }
    }

    protected override void OnChangePlayState( PlayManager.STATE playState )
    {
        base.OnChangePlayState( playState );

        // Stage clear and game over force the skill back to STOP even in the middle of a launch.
        if ( playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER )
        {
            SetState( SkillAngry.STATE.STOP, true );
        }
    }

    protected override void OnChangeStopAction( bool stopAction )
    {
        base.OnChangeStopAction( stopAction );

        // Pausing or resuming is passed on so the Shooter's projectiles follow the skill.
        _shooter.StopAction( stopAction );
    }

    public override void StartOperation( GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level )
    {
        base.StartOperation( trOwner );

        // Rebuilds only on change: level 2 again with the same owner type keeps the Shooter's
        // settings, while level 3 or another owner reloads the row and sends its power with zero
        // ratio and distance.
        if ( level != _tbLevel.level || ownerType != _shooter.sender )
        {
            _tbLevel = TableSkillAngry.Instance.GetDataByLevel( level );

            GlobalDefines.ProjectileDelivery projectileSetting = new GlobalDefines.ProjectileDelivery
            {
                power           = _tbLevel.power,
                hpDamageRatio   = 0.0f,
                distance        = 0.0f,
            };
            _shooter.SetProjectileDelivery( ownerType, projectileSetting );
        }


        // The cooldown is reset from the level row only when the base allows a start.
        if ( _availableStart == true )
        {
            _coolTime = _tbLevel.coolTime;
        }
        SetState( SkillAngry.STATE.STOP, false );
    }

    public override void FinishOperation()
    {
        SetState( SkillAngry.STATE.STOP, true );

        base.FinishOperation();
    }

    public override bool IsPlayState()
    {
        return ( (SkillAngry.STATE)CurrentState == SkillAngry.STATE.PLAY );
    }

    public override bool Play( )
    {
        if ( base.Play() == false )
        {
            return false;
        }

        SetState( SkillAngry.STATE.PLAY, false );

        return true;
    }
    #region State functions
    private IEnumerator STOP_EnterState()
    {
        _shooter.Stop( );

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
        // Moves to the owner so the shots leave from its position.
        _transform.position = _trOwner.position;

        PlaySfx( sfxOnState.play );

        _shooter.Launch( true );

        yield break;
    }

    void PLAY_Update()
    {
        if ( !IsUpdatable() )
        {
            return;
        }

        //  발사체를 전부 발사시켰다면 스킬을 종료한다.
        if ( _shooter.IsLaunchingProjectile() == false )
        {
            // There is no return after finishing, so CommonState_Update still runs this frame.
            FinishOperation();
        }

        CommonState_Update();
    }
    #endregion
}
