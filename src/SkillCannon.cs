/*
 * Plays a launch animation and, at an animation event, fires a pooled arc projectile a fixed
 * distance forward along z. LoadStuffs must finish first: it loads the state sound and each
 * animation sound, then preloads preLoadProjectileCount projectiles named projectileName. Play
 * switches to PLAY, whose enter routine positions the cannon, sets the projectile power and
 * target, and starts the clip. OnAnimationEvent_Launch does the firing, and PLAY_Update finishes
 * once the clip stops. OnAnimationSoundEvent plays named sounds from sfxOnAnimation.
 */
using System.Collections;
using UnityEngine;

public class SkillCannon : Skill
{
    public enum STATE
    {
        NONE = 0,
        STOP,
        PLAY,
    };

    [System.Serializable]
    public class AnimationClips
    {
        public AnimationClip       play  = default( AnimationClip );
    };

    [System.Serializable]
    public class AnimationStates
    {
        public AnimationState      play  = default( AnimationState );
    };

    [System.Serializable]
    public class SoundOnState
    {
        public string       play  = default( string );
    };

    [Header("[Debug SkillCannon]")]
    [SerializeField]
    private TableSkillCannon.Data       _tbLevel = default( TableSkillCannon.Data );

    /// <summary>
    /// World target of the arc, set on PLAY entry as the cannon's position moved launchDistance
    /// along z.
    /// </summary>
    private Vector3 _projectileTargetPosition = default(Vector3);
    /// <summary>
    /// Only its power is filled, on PLAY entry, and it is read at the launch event.
    /// </summary>
    private GlobalDefines.ProjectileDelivery   _projectileDelivery = default( GlobalDefines.ProjectileDelivery );



    [Header("[Setting SkillCannon]")]
    public float            zPosition = 0f;
    /// <summary>
    /// Must be assigned: the launch event reads its position as the arc's start.
    /// </summary>
    public Transform        trLaunchPosition = default( Transform );
    public string           projectileName = string.Empty;
    public int              preLoadProjectileCount = default( int );
    public float            launchDistance = default( float );
    public float            projectileFlightTime = default( float );

    [Header("[Setting Animation State]")]
    public AnimationClips   aniClips = default( AnimationClips );
    protected AnimationStates   aniStates = default( AnimationStates );

    [Header("[Setting Sound]")]
    public SoundOnState     sfxOnState = default( SoundOnState );
    /// <summary>
    /// Names that animation events may ask for; each non-empty one is preloaded by LoadSounds.
    /// </summary>
    public string[]         sfxOnAnimation = default( string[] );

    protected override void OnAwake()
    {
        base.OnAwake();

        aniStates               = new AnimationStates();
        // Needs aniClips.play set and present in the Animation component, because its name is the
        // lookup key.
        aniStates.play          = _animation[aniClips.play.name];

        SetState( SkillCannon.STATE.NONE, true );
    }

    public override void Init( TableSkill.Data tbData )
    {
        base.Init( tbData );

        _tbLevel = TableSkillCannon.Instance.GetDataByLevel( 1 );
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


        // Loads run one after another, and empty entries are skipped.
        for ( int i = 0; i < sfxOnAnimation.Length; ++i )
        {
            if ( sfxOnAnimation[i] != string.Empty )
            {
                yield return StartCoroutine( SoundManager.Instance.LoadSFXAudioClip( sfxOnAnimation[i] ) );
            }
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

        // Stage clear and game over force STOP even while the clip is running.
        if ( playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER )
        {
            SetState( SkillCannon.STATE.STOP, true );
        }
    }

    public override void StartOperation( GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level )
    {
        base.StartOperation( trOwner );

        // The row is reloaded only when the level differs from the cached one, which is level 1
        // after Init.
        if ( level != _tbLevel.level )
        {
            _tbLevel = TableSkillCannon.Instance.GetDataByLevel( level );
        }
        SetState( SkillCannon.STATE.STOP, false );
    }

    public override void FinishOperation()
    {
        SetState( SkillCannon.STATE.STOP, true );

        base.FinishOperation();
    }

    public override bool IsPlayState()
    {
        return ( (SkillCannon.STATE)CurrentState == SkillCannon.STATE.PLAY );
    }

    public override bool Play( )
    {
        if ( base.Play() == false )
        {
            return false;
        }

        SetState( SkillCannon.STATE.PLAY, false );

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
        // Example: owner at (1, 0, 5), zPosition 2 and launchDistance 10 put the cannon at (1, 0,
        // 2) and the target at (1, 0, 12).
        Vector3 _pos = _trOwner.position;
        _pos.z = zPosition;
        _transform.position = _pos;

        PlaySfx( sfxOnState.play );
        
        _projectileDelivery.power = _tbLevel.power;

        _projectileTargetPosition = _transform.position;
        _projectileTargetPosition.z += launchDistance;

        _animation.Play( aniClips.play.name );

        yield break;
    }

    void PLAY_Update()
    {
        if ( !IsUpdatable() )
        {
            return;
        }

        // The skill ends when the clip stops, so the launch event has to sit inside the clip.
        if ( _animation.isPlaying == false )
        {
            FinishOperation();
            // Returning skips CommonState_Update after finishing.
            return;
        }

        CommonState_Update();
    }
    #endregion

    //  발사 타이밍
    void OnAnimationEvent_Launch( )
    {
        //  발사체 풀에서 꺼내서 날려 보내줌.
        // The arc should start at the point where it is launched
        ProjectileArc projectileArc = (ProjectileArc)SingletonGameObject<ProjectileManager>.Instance.GetInactiveProjectile( projectileName );
        // The arc starts at trLaunchPosition while the target was taken from the cannon's own
        // position; projectileName must name a pool of ProjectileArc objects for this cast.
        projectileArc.StartOperation( GlobalDefines.OBJECT_TYPE.Paddle, trLaunchPosition.position, Quaternion.identity, _projectileDelivery );
        // The same flight time drives both the arc and its target marker, so they last equally
        // long.
        projectileArc.SetArcPath( trLaunchPosition.position, _projectileTargetPosition, projectileFlightTime );
        projectileArc.DisplayTargetPosition( true, projectileFlightTime );
        projectileArc.Launch( );
    }

    void OnAnimationSoundEvent( string soundName )
    {
        // Only exact matches from the list play; any other name logs a warning and plays nothing.
        for ( int i = 0; i < sfxOnAnimation.Length; ++i )
        {
            if ( sfxOnAnimation[i] == soundName )
            {
                SoundManager.Instance.PlayOneShot( sfxOnAnimation[i] );
                return;
            }
        }

        Debug.LogWarning( "Can't find sound: " + soundName );
    }
}
