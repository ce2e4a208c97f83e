/*
 * Plays background music and sound effects from clips preloaded by name into one shared
 * dictionary. A single persistent instance, found or created on demand, owns one music AudioSource
 * and a growing pool of effect sources on its own GameObject, and it follows the assigned camera
 * each frame. Clips must be loaded with LoadSFXAudioClip or LoadBGMAudioClip before they are
 * played, because play calls skip unknown names without a message. The sound on/off flags are read
 * from and saved to PreferencesDataManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    public enum TYPE
    {
        BGM,
        EFFECT,
        MAX_TYPE
    }

    private static SoundManager _instance;
    private Transform _transform;
    private Transform cameraTr;

    /// <summary>
    /// Default volume per TYPE, indexed by the enum value; both start at 0.5 and are applied when a
    /// clip is assigned to a source.
    /// </summary>
    private float[] volumes;

    private AudioSource _audioBGM;
    private Dictionary<string, AudioClip> dicClip = new Dictionary<string, AudioClip>();    
    private List<AudioSource> listAudioSfx = new List<AudioSource>();

    public static SoundManager Instance
    {
        get
        {
            // Uses an instance already in the scene if there is one; otherwise it builds a new
            // GameObject and adds the component, whose Awake then marks it to survive scene loads.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
                if (!_instance)
                {
                    GameObject obj = new GameObject();
                    obj.name = "_SoundManager";
                    _instance = obj.AddComponent(typeof(SoundManager)) as SoundManager;
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        _transform = transform;

        // The first instance survives scene loads; a later copy destroys its own GameObject.
        if (_instance == null)
        {
            DontDestroyOnLoad(_transform.gameObject);
        }
        else
        {
            Destroy(_transform.gameObject);
        }

        volumes = new float[(int)TYPE.MAX_TYPE];
        for (int i = 0; i < (int)TYPE.MAX_TYPE; ++i)
        {
            volumes[i] = 0.5f;
        }

        _audioBGM = AddAudioSource(TYPE.BGM);
        // Creates 48 effect sources up front; GetInactiveSfxAudioSource adds more when all of them
        // are busy.
        int effectSoundMaxCount = 48;

        for (int i = 0; i < effectSoundMaxCount; ++i)
        {
            AddAudioSource(TYPE.EFFECT);
        }

    }
    
    public void SetCameraTrasnform(Transform camTr)
    {
        this.cameraTr = camTr;
    }

    void Update()
    {
        // Every source lives on this GameObject, so moving it to the camera places all sounds at
        // the camera; without a camera it sits at the origin.
        if (cameraTr)
        {
            this._transform.position = cameraTr.position;
        }
        else
        {
            this._transform.position = Vector3.zero;
        }
    }

    public IEnumerator LoadSFXAudioClip(string assetName)
    {
        // Names already cached return at once. Music and effect clips share one dictionary, so a
        // name used in both folders keeps whichever clip loaded first.
        if (dicClip.ContainsKey(assetName))
        {
            yield break;
        }

        string resourcesPath = UtilFunctions.GetResourcesPath("Sounds");
        AudioClip prefab = (Resources.Load(resourcesPath + "Effect/" + assetName) as AudioClip);

        if (prefab == null)
        {
            Debug.LogError("Can't find asset: " + assetName);
            yield break;
        }

        dicClip.Add(assetName, prefab);
    }

    public IEnumerator LoadBGMAudioClip(string assetName)
    {
        if (dicClip.ContainsKey(assetName))
        {
            yield break;
        }

        string resourcesPath = UtilFunctions.GetResourcesPath("Sounds");
        AudioClip prefab = (Resources.Load(resourcesPath + "BGM/" + assetName) as AudioClip);

        if (prefab == null)
        {
            Debug.LogError("Can't find asset: " + assetName);
            yield break;
        }

        dicClip.Add(assetName, prefab);
        yield break;       
    }

    private AudioSource AddAudioSource(TYPE type)
    {
        AudioSource audioSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
              
        if (type == TYPE.EFFECT)
        {
            listAudioSfx.Add(audioSource);
        }
        
        return audioSource;
    }

    private AudioSource GetInactiveSfxAudioSource()
    {
        // Returns the first source that is not playing, in creation order. When all are busy a new
        // source is added and kept in the pool, so the pool only grows.
        for (int i = 0; i < listAudioSfx.Count; ++i)
        {
            if(!listAudioSfx[i].isPlaying)
            {
                return listAudioSfx[i];
            }
        }

        return AddAudioSource(TYPE.EFFECT);
    }

    private AudioClip GetAudioClip(string name)
    {
        if (dicClip.ContainsKey(name))
        {
            return dicClip[name];
        }

        return null;
    }
    
    public void PlayOneShot(string name)
    {
        if (!PreferencesDataManager.GetData().effectSoundOn)
        {
            return;
        }

        AudioClip unitClip = GetAudioClip(name);
        if (unitClip != null)
        {
            AudioSource audioSource = GetInactiveSfxAudioSource();
            // PlayOneShot does not assign the source's clip and uses the source's current volume,
            // so StopEffect, which matches on clip name, does not see this sound.
            audioSource.PlayOneShot(dicClip[name]);
        }
    }

    public void PlayEffect(string name, bool loop = false)
    {
        if (!PreferencesDataManager.GetData().effectSoundOn)
        {
            return;
        }

        AudioClip unitClip = GetAudioClip(name);
        if (unitClip != null)
        {
            AudioSource audioSource = GetInactiveSfxAudioSource();
            // Setting clip, loop and volume together replaces whatever the reused source held
            // before.
            audioSource.clip = unitClip;
            audioSource.loop = loop; 
            audioSource.volume = volumes[(int)TYPE.EFFECT];
            audioSource.Play();
        }
    }

    public void PlayBGM(string name, bool loop = true)
    {
        AudioClip clip = GetAudioClip(name);
        if (clip != null)
        {
            // The clip and its settings, including the mute state read from preferences, change
            // only when the name differs; the same name just calls Play again on the current
            // setup.
            if (_audioBGM.clip == null || clip.name != _audioBGM.clip.name)
            {
                _audioBGM.mute = !PreferencesDataManager.GetData().bgmSoundOn;

                _audioBGM.clip = clip;
                _audioBGM.loop = loop;
                _audioBGM.volume = volumes[(int)TYPE.BGM];
            }

            _audioBGM.Play();
        }
    }

    public void StopBGM()
    {
        if (_audioBGM.isPlaying)
        {
            _audioBGM.Stop();
        }
    }
    public void StopEffect(string name)
    {
        for (int i = 0; i < listAudioSfx.Count; ++i)
        {
            // Stops only the first playing source whose clip has this name, then stops scanning.
            if (listAudioSfx[i].clip != null && listAudioSfx[i].clip.name == name)
            {
                if (listAudioSfx[i].isPlaying)
                {
                    listAudioSfx[i].Stop();
                    break;
                }
            }
        }
    }

    public void StopAllEffect()
    {
        for (int i = 0; i < listAudioSfx.Count; ++i)
        {
            if (listAudioSfx[i].isPlaying)
            {
                listAudioSfx[i].Stop();
            }
        }
    }

    public void SetVolume(TYPE type, float vol)
    {
        if (type == TYPE.BGM)
        {
            // Only sources playing right now get the new volume. The volumes array is left
            // unchanged, so later PlayEffect and PlayBGM calls still use the stored defaults.
            if (_audioBGM.isPlaying)
            {
                _audioBGM.volume = vol;
            }
        }
        else if (type == TYPE.EFFECT)
        {
            for (int i = 0; i < listAudioSfx.Count; ++i)
            {
                if (listAudioSfx[i].isPlaying)
                {
                    listAudioSfx[i].volume = vol;
                }
            }
        }
    }
        
    /// <summary>
    /// Toggles the saved on/off flag for the type and returns the new on state. For example,
    /// bgmSoundOn true gives a result of false, mutes the music and saves false. Effects are only
    /// saved, not stopped, and any other type returns false.
    /// </summary>
    public bool MuteSound(TYPE type)
    {
        bool result = false;

        if (type == TYPE.BGM)
        {            
            result = !PreferencesDataManager.GetData().bgmSoundOn;
            _audioBGM.mute = !result;

            PreferencesDataManager.SetBGMSoundState(result);
        }
        else if (type == TYPE.EFFECT)
        {
            result = !PreferencesDataManager.GetData().effectSoundOn;

            PreferencesDataManager.SetEffectSoundState(result);
        }

        return result;
    }
}
