/*
 * A lazily created singleton that plays clips through two AudioSources, each found in the scene by
 * name on first use: one for PlaySound and one for one-shot effects. The music and effect switches
 * are saved to PlayerPrefs with 0 meaning on, and Init restores them. Until a switch is turned on,
 * the one-shot methods play nothing, because mSourceOn starts false.
 */
using UnityEngine;

//声音管理器 【单例模式】
public class SoundManager
{
    // 背景音乐-声道
    AudioSource mAudioMusic = null;  
	// 效果音乐-声道
	AudioSource mAudioSource =null;
    // 设置淡入音乐渐变
    float FadeVolumeScale = 0f;
        
    #region 单例模式
    static SoundManager mSingleton = null;
    public static SoundManager Singleton
    {
        get
        {
            if (mSingleton == null) mSingleton = new SoundManager();
            return mSingleton;
        }
    }
    #endregion
	
    #region 背景音乐声道
    AudioSource CurrentAudioMusic
    {
        get {
            if (mAudioMusic == null)
            {
                // Looked up once; later reads reuse the cached component.
                mAudioMusic = GameObject.Find("AudioSource_Music").GetComponent<AudioSource>();
            }
            return mAudioMusic;
        }
        set {
            mAudioMusic = value;
        }
    }
    #endregion

    #region 效果声道
    AudioSource CurrentAudioSource
    {
        get {
            if (mAudioSource == null)
            {
                mAudioSource = GameObject.Find("AudioSource_Source").GetComponent<AudioSource>();
            }
            return mAudioSource;
        }
        set
        {
            mAudioSource = value;
        }
    }
    #endregion

    bool mMusicOn = false;
    public bool musicOn
    {
        get { return mMusicOn; }
        set { 
            // Switching off sets the volume to 0 rather than stopping the source, so the clip
            // keeps playing silently.
            mMusicOn = value;
			
			// 根据 mMusicOn 状态设置背景音乐
			CurrentAudioMusic.volume = mMusicOn ?  0.5f :  0f;
			
			// Stored inverted: on saves 0 and off saves 1, which matches the == 0 checks in Init.
			PlayerPrefs.SetInt("musicOn", (mMusicOn?0:1));
        }
    }

    bool mSourceOn = false;
    public bool sourceOn
    {
        get { return mSourceOn; }
        set
        {
            mSourceOn = value;

            PlayerPrefs.SetInt("sourceOn", (mSourceOn ? 0 : 1));
        }
    }

   
    public void Init()
    {
        // The setter first fills a missing key with the default (true writes 0), so the read below
        // gives true on a first run.
        if(!PlayerPrefs.HasKey("musicOn"))
        {
            musicOn = true;
        }

        musicOn = PlayerPrefs.GetInt("musicOn") == 0;
        
        if(!PlayerPrefs.HasKey("sourceOn"))
        {
            sourceOn = true;
        }
        sourceOn = PlayerPrefs.GetInt("sourceOn") == 0;
    }
    
	//随机播放声音
    public void PlaySound(params string[] clipnames)
    {
        // With int bounds, Random.Range excludes the upper bound, so any index from 0 to Length-1
        // can be picked; with one name, that name is always chosen.
        string clipname = clipnames[UnityEngine.Random.Range(0, clipnames.Length)];
        AudioClip clip = Resources.Load(clipname) as AudioClip;
        if (clip == null)
        {
            Window<SystemInfoWnd>.instance.Open("clip "+clipname+" is none.");
        }
        else
        {
			// Plays on the music source, replacing whatever clip it held.
			CurrentAudioMusic.clip = clip;
			CurrentAudioMusic.Play();
        }
    }
    
	//播放单次声音
    public void PlaySound(string clipname)
    {
        PlaySound(new string[] { clipname });
    }

	// 指定音量
    public void PlayOneSound(string clipname, float volume)
    {
        if (!mSourceOn) return;

        AudioClip clip = Resources.Load(clipname) as AudioClip;

		CurrentAudioSource.PlayOneShot(clip, volume);
    }

    public void PlayOneSound(string clipname)
    {
        if (!mSourceOn) return;

        AudioClip clip = Resources.Load(clipname) as AudioClip;	
		CurrentAudioSource.PlayOneShot(clip);
    }
	
	public void StopMusicPlaySource(string clipname)
	{
        mAudioMusic.Stop();
        if (!mSourceOn) return;

        AudioClip clip = Resources.Load(clipname) as AudioClip;	
		CurrentAudioSource.PlayOneShot(clip);

	}
	
}
