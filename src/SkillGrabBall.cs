/*
 * Makes the paddle sticky for the inspector-set grabDurationSec and finishes inside Play. It uses
 * no level table, so the level passed to StartOperation has no effect.
 */
using System.Collections;
using UnityEngine;

public class SkillGrabBall : Skill
{
    [Header("Settings")]
    [SerializeField]
    float   grabDurationSec;


    public override void Init( TableSkill.Data tbData )
    {
        base.Init( tbData );
    }

    public override IEnumerator LoadStuffs( )
    {
        yield break;
    }

    public override void StartOperation( GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level )
    {
        base.StartOperation( trOwner );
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

        // The duration is the same at every level, since it comes only from the serialized field.
        PlayManager.Instance.GetPaddle().SetSticky( grabDurationSec );

        FinishOperation();

        return true;
    }
}
