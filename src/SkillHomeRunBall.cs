/*
 * Fires one pooled arc projectile from the owner's position a fixed distance forward along z and
 * finishes in the same enter step. LoadStuffs loads the sound and preloads preLoadProjectileCount
 * copies of projectileName. StartOperation updates the level row and enters STOP. Play enters
 * PLAY, whose enter routine does the whole launch before calling FinishOperation, so there is no
 * PLAY_Update. Stop-action changes go to _shooter only when one is set.
 */
using System.Collections;
using UnityEngine;

public class SkillHomeRunBall : Skill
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

    [Header("[Debug SkillHomeRunBall]")]
    [SerializeField]
    private TableSkillHomeRunBall.Data      _tbLevel = default( TableSkillHomeRunBall.Data );

    private Vector3 _projectileTargetPosition = default(Vector3);
    /// <summary>
    /// Only power is filled, from the level row on PLAY entry.
    /// </summary>
    private GlobalDefines.ProjectileDelivery   _projectileDelivery = default( GlobalDefines.ProjectileDelivery );

    [Header("[Setting SkillHomeRunBall]")]
    protected Shooter       _shooter = default( Shooter );

    /// <summary>
    /// Must name a pool whose objects are ProjectileArc for the cast at launch; an empty name skips
    /// preloading.
    /// </summary>
    public string           projectileName = string.Empty;
    public int              preLoadProjectileCount = default( int );
    public float            launchDistance = default( float );
    /// <summary>
    /// Shared by the arc and its target marker.
    /// </summary>
    public float            projectileFlightTime = default( float );

    [Header("[Setting Sound]")]
    public SoundOnState     sfxOnState = default( SoundOnState );

    protected override void OnAwake()
    {
        base.OnAwake();

        SetState( SkillHomeRunBall.STATE.NONE, true );
    }

    public override void Init( TableSkill.Data tbData )
    {
        base.Init( tbData );

        _tbLevel = TableSkillHomeRunBall.Instance.GetDataByLevel( 1 );
    }

    public override IEnumerator LoadStuffs( )
    {
        yield return StartCoroutine( LoadSounds( ) );
        yield return StartCoroutine( LoadProjectile() );
    }

    protected virtual IEnumerator LoadSounds( )
    {
        if ( sfxOnState.play != string.Empty )
        {
            yield return StartCoroutine( SoundManager.Instance.LoadSFXAudioClip( sfxOnState.play ) );
        }
    }

    public IEnumerator LoadProjectile( )
    {
        if ( projectileName != string.Empty )
        {
            yield return StartCoroutine( SingletonGameObject<ProjectileManager>.Instance.LoadProjectile( projectileName, preLoadProjectileCount ) );
        }
    }

    protected override void OnChangePlayState( PlayManager.STATE playState )
    {
        base.OnChangePlayState( playState );

        if ( playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER )
        {
            // Stage clear and game over force the skill back to STOP.
            SetState( SkillHomeRunBall.STATE.STOP, true );
        }
    }

    protected override void OnChangeStopAction( bool stopAction )
    {
        base.OnChangeStopAction( stopAction );

        // _shooter is never assigned in this class, so it may be null here.
        if ( _shooter != null )
        {
            _shooter.StopAction( stopAction );
        }
    }

    public override void StartOperation( GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level )
    {
        base.StartOperation( trOwner );

        // The row is reloaded only when the level differs from the cached one, which is level 1
        // after Init.
        if ( level != _tbLevel.level )
        {
            _tbLevel = TableSkillHomeRunBall.Instance.GetDataByLevel( level );
        }
        SetState( SkillHomeRunBall.STATE.STOP, false );
    }

    public override void FinishOperation()
    {
        SetState( SkillHomeRunBall.STATE.STOP, true );

        base.FinishOperation();
    }

    public override bool IsPlayState()
    {
        return ( (SkillHomeRunBall.STATE)CurrentState == SkillHomeRunBall.STATE.PLAY );
    }

    public override bool Play( )
    {
        if ( base.Play() == false )
        {
            return false;
        }

        SetState( SkillHomeRunBall.STATE.PLAY, false );

        return true;
    }
    #region State functions
    private IEnumerator STOP_EnterState()
    {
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
        // The skill moves to the owner so the arc starts from the owner's position.
        _transform.position = _trOwner.position;

        PlaySfx( sfxOnState.play );
        
        _projectileDelivery.power = _tbLevel.power;

        _projectileTargetPosition = _transform.position;
        // Example: an owner at z 3 with launchDistance 8 gives a target at z 11, with the same x
        // and y.
        _projectileTargetPosition.z += launchDistance;

        ProjectileArc projectileArc = (ProjectileArc)SingletonGameObject<ProjectileManager>.Instance.GetInactiveProjectile( projectileName );
        // The arc starts at this object's position, which was just set to the owner's.
        projectileArc.StartOperation( GlobalDefines.OBJECT_TYPE.Paddle, _transform.position, Quaternion.identity, _projectileDelivery );
        projectileArc.SetArcPath( _transform.position, _projectileTargetPosition, projectileFlightTime );
        // The target marker stays visible for the whole flight time.
        projectileArc.DisplayTargetPosition( true, projectileFlightTime );
        projectileArc.Launch( );

        // Finishing inside the enter routine ends the skill once the projectile is away, and the
        // projectile then flies on its own.
        FinishOperation();
        yield break;
    }
    #endregion
}
