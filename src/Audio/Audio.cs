/*
 * Plays clips loaded from Resources, each on its own new GameObject carrying an Audio component
 * that watches its AudioSource every frame. The static Play overloads create and start the player.
 * Update then replays the clip while a repeat count remains, runs an optional completion action
 * once, and destroys the object. A positive timer can destroy it early. Stop and Play pause and
 * resume without Update treating the pause as the clip ending.
 */
using UnityEngine;

public class Audio : MonoBehaviour
{
    /// <summary>
    /// Extra plays after the first one: with count 2 the clip plays three times before mAction
    /// runs.
    /// </summary>
    int count;
    private System.Action mAction;
    private AudioClip mclip;
    private AudioSource asource;
    private bool mIsLoop;
    private float mVolume;
    private float mTime;
    private bool isStop;

    void Update()
    {
        // A positive mTime, set only by PlayByTime, is a lifetime in seconds, and the object is
        // destroyed once it drops below zero.
        if (mTime > 0)
        {
            mTime -= Time.deltaTime;
            if (mTime < 0)
            {
                DestroyAudio();
            }
        }
        // A looping clip keeps isPlaying true, so this branch runs only for non-looping clips;
        // isStop keeps a paused source from counting as finished.
        if (mclip != null && !asource.isPlaying && !isStop)
        {
            if (count > 0)
            {
                PlayAudio(mIsLoop, mVolume);
                count--;
            }
            else
            {
                if (mAction != null)
                {
                    mAction();
                    mAction = null;
                }
                DestroyAudio();
            }
        }
    }

    void PlayAudio(bool _isLoop, float _volume)
    {
        // The AudioSource is added on the first call and reused after that, because later calls
        // find the component already present.
        if (GetComponent<AudioSource>() == null)
        {
            asource = this.gameObject.AddComponent<AudioSource>();
        }
        asource.clip = mclip;
        mIsLoop = _isLoop;
        asource.loop = _isLoop;
        asource.volume = _volume;
        asource.Play();
    }

    void PlayDelayAudio(bool _isLoop, float _volume, float time)
    {
        if (GetComponent<AudioSource>() == null)
        {
            asource = this.gameObject.AddComponent<AudioSource>();
        }
        asource.clip = mclip;
        mIsLoop = _isLoop;
        asource.loop = _isLoop;
        asource.volume = _volume;

        asource.PlayDelayed(time);
    }

    public static Audio Play(string path, float _volume, bool isLoop)
    {
        GameObject gameObject = new GameObject();
        // Requires an active object named Audio in the scene to parent the new object under.
        gameObject.transform.SetParent(GameObject.Find("Audio").transform);
        // Names the object after the part of the path past the last slash, so Sound/Hit gives
        // Audio/Hit; a path with no slash is used whole.
        gameObject.name = "Audio/" + path.Substring(path.LastIndexOf("/") + 1);
        Audio audio = gameObject.AddComponent<Audio>();
        AudioClip clip = Resources.Load(path) as AudioClip;
        audio.mVolume = _volume;
        audio.mclip = clip;
        audio.PlayAudio(isLoop, _volume);
        return audio;
    }

    public static Audio Play(string path, float _volume, System.Action action, int count)
    {
        Audio audio = Play(path, _volume, false);
        audio.mAction = action;
        audio.count = count;
        return audio;
    }

    public static Audio Play(string path, float _volume, System.Action action, int count, float time)
    {
        GameObject gameObject = new GameObject();
        gameObject.transform.SetParent(GameObject.Find("Audio").transform);
        gameObject.name = "Audio/" + path.Substring(path.LastIndexOf("/") + 1);
        Audio audio = gameObject.AddComponent<Audio>();
        AudioClip clip = Resources.Load(path) as AudioClip;
        audio.mVolume = _volume;
        audio.mclip = clip;
        audio.PlayDelayAudio(false, _volume, time);
        audio.mAction = action;
        audio.count = count;
        return audio;
    }

    public static float AudioLength(string path)
    {
        float time = 0f;
        AudioClip clip = Resources.Load(path) as AudioClip;
        time = clip.length;
        Resources.UnloadUnusedAssets();
        return time;
    }

    public void Stop()
    {
        if (asource != null)
        {
            asource.Pause();
            isStop = true;
        }
    }

    public void Play()
    {
        if (asource != null)
        {
            isStop = false;
            asource.Play();
        }
    }

    /// <summary>
    /// Unlike the other overloads, the object is not parented under Audio, and it is destroyed
    /// after time seconds or when the clip ends, whichever comes first.
    /// </summary>
    public static void PlayByTime(string path, float time)
    {
        GameObject gameObject = new GameObject();
        gameObject.name = "Audio/" + path.Substring(path.LastIndexOf("/") + 1);
        Audio audio = gameObject.AddComponent<Audio>();
        AudioClip clip = Resources.Load(path) as AudioClip;
        audio.mVolume = 1f;
        audio.mclip = clip;
        audio.mTime = time;
        audio.PlayAudio(false, 1f);
    }

    public void DestroyAudio()
    {
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }
}
