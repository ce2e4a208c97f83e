/*
 * Applies a timed size-change buff by broadcasting TakeBuff to the BallManager object and its
 * children, then finishes inside the same Play call, so the skill never reports a play state. The
 * buff's duration comes from the level row and its factor from scaleMultiple.
 */
using System.Collections;
using UnityEngine;

public class SkillBigBall : Skill
{
    [Header("[Debug SkillBigBall]")]
    [SerializeField]
    private TableSkillBigBall.Data  _tbLevel = default( TableSkillBigBall.Data );

    [Header("[Settings]")]
    public float    scaleMultiple  = 1.0f;

    public override void Init( TableSkill.Data tbData )
    {
        base.Init( tbData );

        // Level 1 is cached so StartOperation can skip the lookup when the level is unchanged.
        _tbLevel = TableSkillBigBall.Instance.GetDataByLevel( 1 );
    }

    public override IEnumerator LoadStuffs( )
    {
        yield break;
    }

    public override void StartOperation( GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level )
    {
        base.StartOperation( trOwner );

        // The row is reloaded only when the requested level differs from the cached one.
        if ( level != _tbLevel.level )
        {
            _tbLevel = TableSkillBigBall.Instance.GetDataByLevel( level );
        }
    }

    public override void FinishOperation()
    {
        base.FinishOperation();
    }

    public override bool IsPlayState()
    {
        // 일단 바로 종료 하니 항상 STOP 상태.
        return false;
    }

    public override bool Play( )
    {
        if ( base.Play() == false )
        {
            return false;
        }

        //  모든 볼에게 버프 부여
        Buff buff = new Buff( GlobalDefines.OBJECT_TYPE.Paddle, Buff.TYPE.ChangeSize, _tbLevel.timeSec, scaleMultiple );
        GlobalDefines.BuffDelivery buffDelivery = new GlobalDefines.BuffDelivery( buff );
        // BroadcastMessage reaches the object and all its children; DontRequireReceiver skips any
        // without a TakeBuff method without error.
        SingletonGameObject<BallManager>.Instance.BroadcastMessage( "TakeBuff", buffDelivery, SendMessageOptions.DontRequireReceiver );

        //  바로 종료
        FinishOperation();

        return true;
    }
}
