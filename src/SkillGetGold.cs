/*
 * Gives the paddle an amount of gold from the level row and plays a sound, then finishes inside
 * Play, so it never reports a play state. LoadStuffs preloads that sound. StartOperation reloads
 * the row only when the level differs from the cached one, which is level 1 after Init.
 */
using System.Collections;
using UnityEngine;

public class SkillGetGold : Skill
{
    [System.Serializable]
    public class SoundOnState
    {
        public string       play  = default( string );
    };

    [Header("Debug SkillGetGold")]
    [SerializeField]
    private TableSkillGetGold.Data     _tbLevel = default( TableSkillGetGold.Data );

    [Header("[Setting Sound]")]
    public SkillGetGold.SoundOnState   sfxOnState = default( SkillGetGold.SoundOnState );

    public override void Init( TableSkill.Data tbData )
    {
        base.Init( tbData );

        _tbLevel = TableSkillGetGold.Instance.GetDataByLevel( 1 );
    }

    public override IEnumerator LoadStuffs( )
    {
        yield return StartCoroutine( LoadSounds( ) );
    }

    protected virtual IEnumerator LoadSounds( )
    {
        // An empty name means no sound, so nothing is loaded.
        if ( sfxOnState.play != string.Empty )
        {
            yield return StartCoroutine( SoundManager.Instance.LoadSFXAudioClip( sfxOnState.play ) );
        }
    }

    public override void StartOperation( GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level )
    {
        base.StartOperation( trOwner );

        if ( level != _tbLevel.level )
        {
            _tbLevel = TableSkillGetGold.Instance.GetDataByLevel( level );
        }
    }

    public override void FinishOperation()
    {
        base.FinishOperation();
    }

    public override bool IsPlayState()
    {
        return false;
    }

    public override bool Play( )
    {
        if ( base.Play() == false )
        {
            return false;
        }

        PlaySfx( sfxOnState.play );

        // The amount comes from the row chosen at the last StartOperation, or level 1 if none ran.
        PlayManager.Instance.GetPaddle().GetGold(_tbLevel.gold);
        //  바로 종료
        FinishOperation();

        return true;
    }
}
