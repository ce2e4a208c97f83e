/*
 * Pause menu that resumes play, returns to the lobby, toggles music and effect sound, and cycles
 * the game speed. Icons load from Resources when the component wakes and are refreshed from
 * PreferencesDataManager after each change. The speed is stored as an input sensitivity of 1.0,
 * 1.5 or 2.0; GameSpeedSelect writes it, and GameSpeed maps it back to icon index 0, 1 or 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPlayPauseMenu : MonoBehaviour
{
    public enum SPEEDSELECT
    {
        SLOW = 0,
        NORMAL = 1,
        FAST = 2
    }

    [Header("[Debugs]")]
    private float currgameSpeed;

    public UIPlayPauseMenu.SPEEDSELECT gamespeed = SPEEDSELECT.NORMAL;

    private Texture2D speedtexture;
    private Texture2D BGMOntexture;
    private Texture2D BGMOfftexture;
    private Texture2D EffectOntexture;
    private Texture2D EffectOfftexture;

    public Image imgCurrSpeed;
    public RawImage imgCurrBGM;
    public RawImage imgCurrEffect;
    Texture2D[] speedList = new Texture2D[3];
    public int currSpeedTextureindex = (int)SPEEDSELECT.NORMAL;

    public void Awake()
    {
        // LoadSprite never yields before it ends, so all icons are loaded and applied during this
        // call.
        StartCoroutine(LoadSprite());
    }

    public IEnumerator LoadSprite()
    {
        string path = "UI/OptionSprites/";

        //속도빠르기
        speedtexture = Resources.Load(path + "Icon_Speed_1") as Texture2D;
        speedList[0] = speedtexture;

        speedtexture = Resources.Load(path + "Icon_Speed_1Dot5") as Texture2D;
        speedList[1] = speedtexture;

        speedtexture = Resources.Load(path + "Icon_Speed_2") as Texture2D;
        speedList[2] = speedtexture;
        
        // SetSpeedSprite then replaces this with the index derived from the saved sensitivity.
        currSpeedTextureindex = (int)gamespeed;
        SetSpeedSprite();

        //배경음악
        BGMOntexture = Resources.Load(path + "Icon_MusicOn") as Texture2D;
        BGMOfftexture = Resources.Load(path + "Icon_MusicOff") as Texture2D;
        SetBGMSprite();


        EffectOntexture = Resources.Load(path + "Icon_SFXOn") as Texture2D;
        EffectOfftexture = Resources.Load(path + "Icon_SFXOff") as Texture2D;

        SetEffectSprite();

        yield break;
    }

    public void SetSpeedSprite()
    {
        // A saved value outside the three known speeds gives 3, which leaves the current icon as
        // it is.
        currSpeedTextureindex = GameSpeed(PreferencesDataManager.GetData().inputSensitivity);

        if(currSpeedTextureindex != 3)
        {
            // Picks speedList[currSpeedTextureindex]; a new centred Sprite is built from that
            // texture on every call.
            for(int i = 0; i < speedList.Length; i++)
            {
                if(i == currSpeedTextureindex)
                {
                    speedtexture = speedList[i];
                }
            }
            Rect r = new Rect(0, 0, speedtexture.width, speedtexture.height);
            imgCurrSpeed.sprite = Sprite.Create(speedtexture, r, new Vector2(0.5f, 0.5f));
        }

    }

    public int GameSpeed(float gamespeed)
    {
        // Exact float comparisons match the values GameSpeedSelect saves, all of which are exactly
        // representable.
        if (gamespeed == 1.0f)
        {
            return 0;
        }
        else if (gamespeed == 1.5f)
        {
            return 1;
        }
        else if (gamespeed == 2.0f)
        {
            return 2;
        }
        else
        {
            return 3;
        }
    }

    public void SetBGMSprite()
    {
        Texture2D texture;
        if (PreferencesDataManager.GetData().bgmSoundOn)
        {
            texture = BGMOntexture;
        }
        else
        {
            texture = BGMOfftexture;
        }
        imgCurrBGM.texture = texture;
    }

    public void SetEffectSprite()
    {
        Texture2D texture;
        if (PreferencesDataManager.GetData().effectSoundOn)
        {
            texture = EffectOntexture;
        }
        else
        {
            texture = EffectOfftexture;
        }
        imgCurrEffect.texture = texture;
    }

    public void ContinuePlay()
    {
        Singleton<UIPlay>.Instance.OnClickContinue();

        gameObject.SetActive(false);
        //back to game
    }

    public void ToLobby()
    {
        Singleton<UIPlay>.Instance.OnClickGoToLobby();

        SoundManager.Instance.StopBGM();
    }

    public void BgSoundOnOff()
    {
        PlayManager.Instance.PlaySfxButtonClick( );

        PlayManager.Instance.MuteSound(SoundManager.TYPE.BGM);
        // Redraws the icon from the flag as MuteSound leaves it.
        SetBGMSprite();
    }

    public void EffectSoundOnOff()
    {
        PlayManager.Instance.PlaySfxButtonClick( );

        PlayManager.Instance.MuteSound(SoundManager.TYPE.EFFECT);
        SetEffectSprite();
        // Both icons are refreshed after an effect toggle.
        SetBGMSprite();
    }

    public void GameSpeedSelect(SPEEDSELECT sellectSpeed)
    {
        // Inverse of GameSpeed: SLOW, NORMAL and FAST save 1.0, 1.5 and 2.0.
        float currsensitivity = 1.0f;

        switch (sellectSpeed)
        {
            case SPEEDSELECT.SLOW:
                currsensitivity = 1.0f;
                break;
            case SPEEDSELECT.NORMAL:
                currsensitivity = 1.5f;
                break;
            case SPEEDSELECT.FAST:
                currsensitivity = 2.0f;
                break;
        }

        PlayManager.Instance.PlaySfxButtonClick( );

        PlayManager.Instance.SaveSelectedSensitivity(currsensitivity);
        currgameSpeed = PreferencesDataManager.GetData().inputSensitivity;
    }

    public void increaseSpeed()
    {
        // Wraps past FAST back to SLOW; for example, index 2 becomes 0 and saves 1.0.
        currSpeedTextureindex++;

        if (currSpeedTextureindex > 2)
        {
            currSpeedTextureindex = 0;
        }

        GameSpeedSelect((SPEEDSELECT)currSpeedTextureindex);
        // Redraws from the value just saved, which also resets the index from it.
        SetSpeedSprite();
    }

    public void decreaseSpeed()
    {
        currSpeedTextureindex--;

        // Wraps below SLOW back to FAST.
        if (currSpeedTextureindex < 0)
        {
            currSpeedTextureindex = 2;
        }

        GameSpeedSelect((SPEEDSELECT)currSpeedTextureindex);
        SetSpeedSprite();
    }
}
