/*
 * Plays a harpoon animation at a fixed z with a trail, while a CollisionDamageSender applies the
 * damage set here. Init fills a damage delivery from the level-1 row with the paddle as sender and
 * hands it to that sender. StartOperation refreshes sender and damage for the given level, resets
 * and enables the trail, and enters STOP. Play enters PLAY, which places the harpoon and plays
 * sound and clip; PLAY_Update finishes once the clip stops, and FinishOperation hides the trail.
 */
using System.Collections;
using UnityEngine;

public class SkillHarpoon : Skill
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
        public string       collision = default( string );
    };

    [Header("[Debug SkillHarpoon]")]
    [SerializeField]
    private TableSkillHarpoon.Data      _tbLevel = default( TableSkillHarpoon.Data );
    [SerializeField]
    private GlobalDefines.DamageDelivery     _damageDelivery = default( GlobalDefines.DamageDelivery );

    private TrailRenderer   _trail = default( TrailRenderer );

    [Header("[Setting SkillHarpoon]")]
    public CollisionDamageSender    collDamageSender = default( CollisionDamageSender );
    public float            zPosition = 0f;


    [Header("[Setting Animation State]")]
    public AnimationClips   aniClips = default( AnimationClips );
    protected AnimationStates   aniStates = default( AnimationStates );

    [Header("[Setting Sound]")]
    public SoundOnState     sfxOnState = default( SoundOnState );
    public string[]         sfxOnAnimation = default( string[] );

    protected override void OnAwake()
    {
        base.OnAwake();

        _trail = GetComponentInChildren<TrailRenderer>();
        // Hidden until StartOperation turns it on.
        _trail.enabled = false;

        aniStates               = new AnimationStates();
        // Needs aniClips.play set and present in the Animation component, because its name is the
        // lookup key.
        aniStates.play          = _animation[aniClips.play.name];

        SetState( SkillHarpoon.STATE.NONE, true );
    }

    public override void Init( TableSkill.Data tbData )
    {
        base.Init( tbData );

        _tbLevel = TableSkillHarpoon.Instance.GetDataByLevel( 1 );
        _damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Paddle;
        _damageDelivery.instantDeath = false;
        _damageDelivery.damage    = _tbLevel.power;
        _damageDelivery.hpDamageRatio = 0.0f;
        // hitPos is the harpoon's position when Init runs and is not updated when it moves later.
        _damageDelivery.hitPos   = _transform.position;

        collDamageSender.SetDamageDelivery( _damageDelivery );

    }

    public override IEnumerator LoadStuffs( )
    {
        yield return StartCoroutine( LoadSounds( ) );
    }

    protected virtual IEnumerator LoadSounds( )
    {
        if ( sfxOnState.play != string.Empty )
        {
            yield return StartCoroutine( SoundManager.Instance.LoadSFXAudioClip( sfxOnState.play ) );
        }

        for ( int i = 0; i < sfxOnAnimation.Length; ++i )
        {
            if ( sfxOnAnimation[i] != string.Empty )
            {
                yield return StartCoroutine( SoundManager.Instance.LoadSFXAudioClip( sfxOnAnimation[i] ) );
            }
        }
    }

    protected override void OnChangePlayState( PlayManager.STATE playState )
    {
        base.OnChangePlayState( playState );

        // Stage clear and game over force STOP even while the clip is running.
        if ( playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER )
        {
            SetState( SkillHarpoon.STATE.STOP, true );
        }
    }

    public override void StartOperation( GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level )
    {
        base.StartOperation( trOwner );

        // Here the row is fetched on every start, even when the level has not changed.
        _tbLevel              = TableSkillHarpoon.Instance.GetDataByLevel( level );
        _damageDelivery.sender = ownerType;
        _damageDelivery.damage = _tbLevel.power;

        // The delivery is handed over again after the edit so collDamageSender gets the current
        // owner and damage.
        collDamageSender.SetDamageDelivery( _damageDelivery );

        // The trail's time is zeroed while clearing and then restored, so points from the previous
        // use are dropped before it is enabled again.
        float trailTime = _trail.time;
        _trail.time = 0f;
        _trail.Clear();
        _trail.time = trailTime;

        _trail.enabled = true;

        SetState( SkillHarpoon.STATE.STOP, false );
    }

    public override void FinishOperation()
    {
        // The trail is hidden before STOP so it does not stay on screen after the harpoon
        // finishes.
        _trail.enabled = false;
        SetState( SkillHarpoon.STATE.STOP, true );

        base.FinishOperation();
    }

    public override bool IsPlayState()
    {
        return ( (SkillHarpoon.STATE)CurrentState == SkillHarpoon.STATE.PLAY );
    }

    public override bool Play( )
    {
        if ( base.Play() == false )
        {
            return false;
        }

        SetState( SkillHarpoon.STATE.PLAY, false );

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
        Vector3 _pos = _trOwner.position;
        // Example: an owner at (3, 0, 7) with zPosition 1 places the harpoon at (3, 0, 1).
        _pos.z = zPosition;
        _transform.position = _pos;

        PlaySfx( sfxOnState.play );

        _animation.Play( aniClips.play.name );
        yield break;
    }

    void PLAY_Update()
    {
        if ( !IsUpdatable() )
        {
            return;
        }

        // The clip's end finishes the skill, and returning skips the common update.
        if ( _animation.isPlaying == false )
        {
            FinishOperation();
            return;
        }

        CommonState_Update();
    }
    #endregion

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
