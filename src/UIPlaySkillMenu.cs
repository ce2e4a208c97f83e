/*
 * Skill bar for a run. Awake unlocks as many slots as PlayManager allows, LoadUIs builds an
 * id-to-sprite table for skills that can sit in a slot, and RegisterSkill places a skill into a
 * given slot or into the first one that accepts it. For continuing a run, GetContinueSkillSlotData
 * captures the filled slots, and PreregisterSkills plus ApplyPreregisterSkills put them back into
 * the same slots. Using any slot gives every slot a cooldown.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class UIPlaySkillMenu : MonoBehaviour
{
    [System.Serializable]
    public class SkillInfo
    {
        public TableSkill.Data  tbData;
        public Sprite           sprite;
    }

    Transform                   _transform;

    [Header("Settings")]
    public UIPlaySkillSlot[]    uiSkillSlots;

    /// <summary>
    /// Filled by LoadUIs; RegisterSkill fails for any id not in it, so LoadUIs has to run first.
    /// </summary>
    Dictionary<int, SkillInfo>      _dicSkillInfo = new Dictionary<int, SkillInfo>( );
    List<ContinueData.SkillSlot>    _listPreregistration = new List<ContinueData.SkillSlot>( );
   
    void Awake( )
    {
        _transform = transform;

        for( int i = 0; i < uiSkillSlots.Length; i++ )
        {
            // Slots beyond SkillSlotCount stay locked.
            if( i < PlayManager.Instance.SkillSlotCount )
                uiSkillSlots[i].Unlock( true );
            else
                uiSkillSlots[i].Unlock( false );
        }
    }

    public IEnumerator LoadUIs( )
    {
        // build skill sprite list
        List<TableSkill.Data> datas = new List<TableSkill.Data>( );

        for( int i = 0; i < TableSkill.Instance.listData.Count; i++ )
        {
            TableSkill.Data data = TableSkill.Instance.GetDataByID( TableSkill.Instance.listData[i].id );

            // except for the types that play at once or belong to the car
            if( data.type == Skill.TYPE.PlayerUnique 
                || data.type == Skill.TYPE.CarUnique 
                || data.type == Skill.TYPE.Instant )
                continue;

            datas.Add( data );
        }

        // load sprites
		string path = "UI/SkillSprites/";

        for( int i = 0; i < datas.Count; i++ )
        {
			Texture2D skillTexture = Resources.Load( path + datas[i].name ) as Texture2D;
            // A missing texture stops loading; skills already added stay, and later ones are left
            // out.
            if( !skillTexture )
            {
                Debug.LogError( "Can't find textrue :  " + path + datas[i].name );
                yield break;
            }
            Rect skillRect = new Rect( 0, 0, skillTexture.width, skillTexture.height );

            SkillInfo newSkillInfo = new SkillInfo( );

            newSkillInfo.tbData = datas[i];
            newSkillInfo.sprite = Sprite.Create( skillTexture, skillRect, new Vector2( 0.5f, 0.5f ) );

            // Add throws on a repeated id.
            _dicSkillInfo.Add( datas[i].id, newSkillInfo );
        }
    }

    public List<ContinueData.SkillSlot> GetContinueSkillSlotData( )
    {
        List<ContinueData.SkillSlot> list = new List<ContinueData.SkillSlot>( );

        for( int i = 0; i < uiSkillSlots.Length; i++)
        {
            // add only active skill slot
            if( uiSkillSlots[i].SkillID > 0 )
            {
                ContinueData.SkillSlot data = new ContinueData.SkillSlot( i, uiSkillSlots[i].SkillID, uiSkillSlots[i].SkillLevel );
                list.Add( data );
            }
        }

        return list;
    }

    public void PreregisterSkills( List<ContinueData.SkillSlot> list )
    {
        // Keeps a reference to the given list itself; ApplyPreregisterSkills reads it later.
        _listPreregistration = list;
    }

    /* 
        메모리 데이터에 미리 저장된 스킬정보를 스킬슬롯에 배치. 
    */
    public void ApplyPreregisterSkills( )
    {
        for( int i = 0; i < _listPreregistration.Count; i++)
        {
            // Passes the saved slot index so that each skill returns to its own slot.
            RegisterSkill( _listPreregistration[i].skillID, _listPreregistration[i].skillLevel, _listPreregistration[i].slotIdx );
        }
    }

    /* 
        Register Skill Slot
    */
    public bool RegisterSkill( int skillID, int skillLevel, int slotIdx = -1 )
    {
        //get skill sprite
        if( !_dicSkillInfo.ContainsKey( skillID ) )
        {
            Debug.LogError( "Can't find skill. ID: " + skillID );
            return false;
        }
        SkillInfo  info = _dicSkillInfo[skillID];

        // if slot index is < 0, choose empty slot index auto
        if( slotIdx < 0)
        {
            // Slots are tried in order; the first SetSkill that returns true ends the search.
            for( int i = 0; i < uiSkillSlots.Length; i++ )
            {
                if( uiSkillSlots[i].SetSkill( info.tbData, skillLevel, info.sprite ) )
                    return true;
            }
        }
        else
        {
            return uiSkillSlots[slotIdx].SetSkill( info.tbData, skillLevel, info.sprite );
        }

        // Reached when no slot accepted the skill.
        return false;
    }

    /* 
        스킬슬롯 일시정지/재개 후에, 스킬 메뉴를 숨기거나 보인다.
    */
    public void Pause( bool pause )
    {
        for( int i = 0; i < uiSkillSlots.Length; i++ )
        {
            uiSkillSlots[i].Pause( pause );
        }

        // The menu is hidden while paused and shown again on resume.
        gameObject.SetActive( !pause );
    }

    /* 
        플레이어 스킬 발동.
        발동 성공하면, 모든 슬롯 쿨타임 시작.
    */
    public void OnClickSkillSlot( int slotIdx )
    {
        if( uiSkillSlots[slotIdx].PlaySkill( ) )
        {
            for( int i = 0; i < uiSkillSlots.Length; i++ )
            {
                // Every slot, including the one just used, gets PlayCoolTime(1f).
                uiSkillSlots[i].PlayCoolTime( 1f );
            }
        }   
    }
}
