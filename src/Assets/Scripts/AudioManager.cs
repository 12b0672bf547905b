/*
 * Plays UI and gameplay sound effects and one background music track from a single object that
 * survives scene loads. Awake builds a pool of audioEffectCount child AudioSources once. Each
 * named Play method passes an inspector-assigned clip to PlayEffect, which plays it as a one-shot
 * on the first pooled source. Background music plays through the AudioSource on a child named
 * "BackgroundMusic". Both effects and music can also be loaded by name from Resources under
 * "Audios/".
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoSingleton<AudioManager>
{
    private bool _isInit;

    /// <summary>
    /// Number of effect AudioSources that _Init creates, read once during Awake. SetEffectVolume
    /// loops up to this same count, so it matches the list size unless the field is changed after
    /// Awake.
    /// </summary>
    public int audioEffectCount = 0;

    /// <summary>
    /// Awake first takes the AudioSource on this object; _Init then replaces it with the one on the
    /// "BackgroundMusic" child.
    /// </summary>
    private AudioSource _backgroundMusic;

    private Transform _transform;

    public AudioClip buttonClickEffect;


    [SerializeField] private AudioClip eatGold;
    [SerializeField] private AudioClip eatDiamond;
    [SerializeField] private AudioClip shootAtBoss;
    [SerializeField] private AudioClip shootAtRole;
    [SerializeField] private AudioClip shootAtHarmObject;

    [Header("打开无尽模式")]
    [SerializeField] private AudioClip openEndlessMode;

    [Header("关闭无尽模式")]
    [SerializeField] private AudioClip closeEndlessMode;

    [Header("打开右侧四个按钮")]
    [SerializeField] private AudioClip openFourRightBtn;

    [Header("关闭")]
    [SerializeField] private AudioClip close;

    [Header("返回")]
    [SerializeField] private AudioClip back;

    [Header("关卡")]
    [SerializeField] private AudioClip level;

    [Header("三级菜单确认")]
    [SerializeField] private AudioClip threeLevelConfirm;

    [Header("三级菜单返回")]
    [SerializeField] private AudioClip threeLevelBack;

    [Header("选关买体力")]
    [SerializeField] private AudioClip buyStrength;

    [Header("道具店升级按钮")]
    [SerializeField] private AudioClip levelUp;

    [Header("商店体力")]
    [SerializeField] private AudioClip shopStrength;

    [Header("商店金币")]
    [SerializeField] private AudioClip shopCoin;

    [Header("商店钻石")]
    [SerializeField] private AudioClip shopDiamond;

    [Header("角色升级")]
    [SerializeField] private AudioClip roleLevelUp;

    public AudioClip reward;

    /// <summary>
    /// Filled once by _Init; PlayEffect and Stop use only element 0, while SetEffectVolume touches
    /// every element.
    /// </summary>
    private List<AudioSource> effectSourcesList = new List<AudioSource>();


    /// <summary>
    /// Instances come from Unity adding the component, or from MonoSingleton.Instance, not from
    /// new.
    /// </summary>
    private AudioManager()
    { }

    public void PlayOpenEndlessMode()
    {
        this.PlayEffect(this.openEndlessMode);
    }

    public void PlayCloseEndlessMode()
    {
        this.PlayEffect(this.closeEndlessMode);
    }

    public void PlayOpenFourRightBtn()
    {
        PlayEffect(openFourRightBtn);
    }

    public void PlayClose()
    {
        PlayEffect(close);
    }

    public void PlayBack()
    {
        PlayEffect(back);
    }

    public void PlayLevel()
    {
        PlayEffect(level);
    }

    public void PlayThreeLevelConfirm()
    {
        PlayEffect(threeLevelConfirm);
    }

    public void PlayThreeLevelBack()
    {
        PlayEffect(threeLevelBack);
    }

    public void PlayBuyStrength()
    {
        PlayEffect(buyStrength);
    }

    public void PlayLevelUp()
    {
        PlayEffect(levelUp);
    }

    public void PlayShopCoin()
    {
        PlayEffect(shopCoin);
    }

    public void PlayShopDiamond()
    {
        PlayEffect(shopDiamond);
    }

    public void PlayRoleLevelUp()
    {
        PlayEffect(roleLevelUp);
    }

    public void PlayShopStrength()
    {
        PlayEffect(shopStrength);
    }

    public void PlayReward()
    {
        PlayEffect(reward);
    }

    public void PlayEatGold()
    {
        PlayEffect(eatGold);
    }

    public void PlayEatDiamond()
    {
        PlayEffect(eatDiamond);
    }

    public void playShootAtBoss()
    {
        PlayEffect(shootAtBoss);
    }

    public void playShootAtRole()
    {
        PlayEffect(shootAtRole);
    }

    public void PlayShootAtHarmObject()
    {
        PlayEffect(shootAtHarmObject);
    }

    void Awake()
    {
        // The transform is cached before _Init runs because _Init parents every new effect object
        // under _transform.
        _transform = transform;
        _backgroundMusic = _transform.GetComponent<AudioSource>();
        DontDestroyOnLoad(gameObject);

        _Init();
    }

    /// <summary>
    /// Plays the generic click clip only when one is assigned.
    /// </summary>
    public void OnButtonAudioPlay()
    {
        if (buttonClickEffect != null)
        {
            PlayEffect(buttonClickEffect);
        }
    }

    /// <summary>
    /// The _isInit flag keeps repeated calls from creating duplicate sources, and the method
    /// returns true after the first run. Each source gets its own GameObject named "AudioEffect_0",
    /// "AudioEffect_1" and so on. Each is kept across scene loads and placed under the manager.
    /// </summary>
    private bool _Init()
    {
        if (!_isInit)
        {
            for (int i = 0; i < audioEffectCount; i++)
            {
                GameObject audioEffectGo = new GameObject("AudioEffect_" + i);
                DontDestroyOnLoad(audioEffectGo);
                AudioSource audioSourceEffect = audioEffectGo.AddComponent<AudioSource>();
                effectSourcesList.Add(audioSourceEffect);
                audioEffectGo.transform.SetParent(_transform);
            }
            _isInit = true;

            // transform.Find looks for a child named exactly "BackgroundMusic" under this object.
            _backgroundMusic = transform.Find("BackgroundMusic").GetComponent<AudioSource>(); //背景音乐
        }
        return _isInit;
    }


    /// <summary>
    /// A null clip leaves the current music as it is. Any other clip replaces the current one and
    /// starts from the beginning.
    /// </summary>
    public void PlayBackGroundMusic(AudioClip effectClip)
    {
        if (effectClip != null)
        {
            _backgroundMusic.clip = effectClip;
            _backgroundMusic.Play();
        }
    }

    public void PlayBackGroundMusic(string bgMusic)
    {
        // For example, "Menu" loads Resources/Audios/Menu. If no AudioClip is found, the as cast
        // yields null and the overload ignores it.
        string bgMusicRes = "Audios/" + bgMusic;
        AudioClip clip = Resources.Load(bgMusicRes) as AudioClip;
        PlayBackGroundMusic(clip);
    }

    public void PlayEffect(AudioClip effectClip, float volume = 1)
    {
        if (effectClip == null)
        {
            //If effectClip by any chance becomes null then just return it as there is no sound to play.
            return;
        }

        AudioSource audioSourceEffect = effectSourcesList[0];

        // PlayOneShot lets several clips overlap on the same source. The volume argument is a
        // scale applied on top of that source's own volume.
        audioSourceEffect.PlayOneShot(effectClip, volume);
    }


    public void Stop()
    {
        // Stopping the source also cuts off every one-shot still playing on it.
        AudioSource audioSourceEffect = effectSourcesList[0];
        audioSourceEffect.Stop();
    }

    public void StopBg()
    {
        _backgroundMusic.Stop();
    }

    public void PlayEffect(string effectName)
    {
        // Uses the same "Audios/" lookup as PlayBackGroundMusic(string), and a missing clip is
        // silently ignored.
        string effectRes = "Audios/" + effectName;
        AudioClip clip = Resources.Load(effectRes) as AudioClip;
        PlayEffect(clip);
    }

    /// <summary>
    /// 设置音效音量
    /// </summary>
    /// <param name="volume"></param>
    public void SetEffectVolume(float volume)
    {
        // Sets each pooled source's volume, which in turn scales every later one-shot played on
        // it.
        for (int i = 0; i < audioEffectCount; i++)
        {
            AudioSource audioSourceEffect = effectSourcesList[i];
            audioSourceEffect.volume = volume;
        }
    }

    /// <summary>
    /// 设置背景音乐音量
    /// </summary>
    /// <param name="volume"></param>
    public void SetBGMusicVolume(float volume)
    {

    }
}
