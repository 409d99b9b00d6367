/*
 * Plays background music and sound effects, and stores the two on/off options in PlayerPrefs. Only
 * one BGM object exists at a time: PlayBgm releases the old one, then loads the new one from
 * Resources or through AssetManager. Effect sounds are instantiated as child objects and tracked
 * in effectList. Update destroys them once they stop playing. Turning effects off also destroys
 * every tracked sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class SoundManager : MonoBehaviour {

    static private SoundManager sndMain = null;
    static public SoundManager instance
    {
        get
        {
            if (sndMain == null)
            {
                SoundManager tmp = FindObjectOfType(typeof(SoundManager)) as SoundManager;
                sndMain = tmp;
            }
            return sndMain;
        }
    }

    public void OnApplicationQuit()
    {
        sndMain = null;
    }

    private Transform m_Trans;

    public bool BgSoundOn = false;
    public bool EffSoundOn = false;

    /// <summary>
    /// PlayerPrefs keys holding 1 for on and 0 for off.
    /// </summary>
    private string FXSoundKey = "FXOn"; //옵션 효과음 On Off여부 저장 키
    private string BGSoundkey = "BGOn"; //옵션 배경음 On Off여부 저장 키

    // 플레이중인 효과음 리스트
    public List<AudioSource> effectList = new List<AudioSource>();

    /// <summary>
    /// The live BGM object, if any. ReleaseBGM destroys it.
    /// </summary>
    Bgm_Control bgmSnd;

    SoundIndex bgmSoundIndex = SoundIndex.NONE;
    /// <summary>
    /// Volume for the next asset-loaded effect. LoadFxAssetSound reads it when the load finishes,
    /// so the value applied is whatever the field holds at that moment.
    /// </summary>
    float effVol = 0;

    float updateInterVal = 0;

    StringBuilder m_path = new StringBuilder(64);
	string fxPath = "Sound/Fx/{0}";

    float bgVol = 0.5f;

    private void Awake()
    {
        m_Trans = transform;
    }

    // Use this for initialization
    void Start () {
        //option 사운드 값 check - default on
        //옵션 정보 초기화 저장
        if (!PlayerPrefs.HasKey(FXSoundKey))
        {
            PlayerPrefs.SetInt(FXSoundKey, 1);
            PlayerPrefs.SetInt(BGSoundkey, 1);
        }

        EffSoundOn = (PlayerPrefs.GetInt(FXSoundKey) == 1) ? true : false;
        BgSoundOn = (PlayerPrefs.GetInt(BGSoundkey) == 1) ? true : false;
    }

    // Update is called once per frame
    void Update () {
        // Walks backwards so removing an entry does not skip the one after it.
        for (int i = effectList.Count - 1; i >= 0; i--)
        {
            if (effectList[i].isPlaying == false)
            {
                Destroy(effectList[i].gameObject);
                effectList.Remove(effectList[i]);
            }
        }
    }

    public void PlayBgm(SoundIndex index)
    {
        // Requesting the BGM that is already set does nothing. Passing NONE stops the current BGM.
        if (index != bgmSoundIndex)
        {
            ReleaseBGM();
            if (index != SoundIndex.NONE)
            {
                // Indexes 0 and 1 load at once from Resources/Sound/BGM. Higher indexes load
                // through AssetManager, and their object is created in loadBGMComplete.
                if ((int)index < 2)
                {
                    loadLocalBGM(index.ToString());
                }
                else
                {
                    AssetManager.instance.LoadBGM(index.ToString(), loadBGMComplete);
                }
                // The index is recorded at request time, before an asset-loaded BGM has arrived.
                bgmSoundIndex = index;
            }
        }
    }

    void loadBGMComplete(string _name)
    {
        if (!string.IsNullOrEmpty(_name))
        {
            GameObject obj = Instantiate(AssetManager.instance.getAssetPrefab(_name)) as GameObject;
            bgmSnd = obj.GetComponent<Bgm_Control>();
            bgmSnd.setVolume(bgVol);
            // The BGM object is created inactive when BGM is off, so BgmOn can enable it later.
            obj.SetActive(BgSoundOn);
        }
    }

    void loadLocalBGM(string _name)
    {
        if (!string.IsNullOrEmpty(_name))
        {
            GameObject obj = Instantiate(Resources.Load("Sound/BGM/" + _name)) as GameObject;
            bgmSnd = obj.GetComponent<Bgm_Control>();
            bgmSnd.setVolume(bgVol);
            obj.SetActive(BgSoundOn);
        }
    }

    void ReleaseBGM()
    {
        if (bgmSnd != null)
        {
            Destroy(bgmSnd.gameObject);
            // Only indexes 2 and above came from AssetManager, so only those are released back to
            // it.
            if (bgmSoundIndex != SoundIndex.NONE && (int)bgmSoundIndex >= 2)
            {
                AssetManager.instance.ReleaseAsset(bgmSoundIndex.ToString());
            }
        }
        bgmSoundIndex = SoundIndex.NONE;
    }

    public void BgmOn(bool bOn)
    {
        BgSoundOn = bOn;
        if(bgmSnd != null)
        {
            bgmSnd.gameObject.SetActive(BgSoundOn);
        }
    }

    /// <summary>
    /// Turning effects on changes only the flag. Turning them off destroys every tracked effect,
    /// playing or not.
    /// </summary>
    public void EffectOn(bool bOn)
    {
        EffSoundOn = bOn;
        if (!EffSoundOn)
        {
            for (int i = effectList.Count - 1; i >= 0; i--)
            {
                Destroy(effectList[i].gameObject);
                effectList.Remove(effectList[i]);
            }
        }
    }

    public void playFxSound(SoundIndex type)
    {
        if(!EffSoundOn)
        {    
            return;
        }

        if (type == SoundIndex.NONE) return;
        // Only indexes 100 to 1000 inclusive are played. Others are ignored.
        if ( ((int)type >99) && ((int)type < 1001))
        {
            AudioSource ad = CreateFxSound(type);
            if (ad != null)
            {
                effectList.Add(ad);
            }
        }       
    }


    /// <summary>
    /// Loads the named effect through AssetManager. LoadFxAssetSound plays it when the load
    /// completes.
    /// </summary>
    public void playUnitFxSound(string _name, float vol = 1.0f)
    {
        if(!EffSoundOn)
        {
            return;
        }

        if (string.IsNullOrEmpty(_name)) return;
        effVol = vol;
        AssetManager.instance.LoadFX(_name, LoadFxAssetSound);
    }

    /// <summary>
    /// Only effects still playing are stopped here. Finished ones are left for Update to remove.
    /// </summary>
    public void stopFxSound()
    {
        for (int i = effectList.Count - 1; i >= 0; i--)
        {
            if (effectList[i].isPlaying == true)
            {
                effectList[i].Stop();
                Destroy(effectList[i].gameObject);
                effectList.Remove(effectList[i]);
            }
        }
    }

    public AudioSource CreateFxSound(SoundIndex _type)
    {
        m_path.Remove(0, m_path.Length);
        // The path uses the numeric index, e.g. index 150 gives "Sound/Fx/150".
        m_path.AppendFormat(fxPath, (int)_type);
        GameObject ps = Instantiate(Resources.Load(m_path.ToString())) as GameObject;
        if (ps != null)
        {
            // Effects are parented to this manager's transform.
            ps.transform.parent = m_Trans;
            return ps.GetComponent<AudioSource>();            
        }
        return null;
    }

    /// <summary>
    /// Completion callback for playUnitFxSound. The instance is tracked only if it has an
    /// AudioSource, and it gets the volume stored in effVol.
    /// </summary>
    public void LoadFxAssetSound(string filename)
    {
        Object fxPrefab = AssetManager.instance.getAssetFxPrefab(filename);
        if (fxPrefab != null)
        {
            GameObject ps = Instantiate(fxPrefab) as GameObject;
            ps.transform.parent = m_Trans;
            AudioSource sndSource = ps.GetComponent<AudioSource>();
            if(sndSource!=null)
            {
                sndSource.volume = effVol;                
                effectList.Add(sndSource);
            }            
        }       
    }
        
    /// <summary>
    /// Persists the current flags as 1 or 0.
    /// </summary>
    public void saveSoundSetting()
    {
        PlayerPrefs.SetInt(FXSoundKey, EffSoundOn ? 1 : 0);
        PlayerPrefs.SetInt(BGSoundkey, BgSoundOn ? 1 : 0);
    }
}
