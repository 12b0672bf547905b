// Stand-in for Unity's assets and scenes: Resources.Load over src/Assets/Resources (layouts, text, blank
// sprites, WAV clips, MP4 video clips read for their length), SceneManager over src/Assets/Scenes layouts,
// ScriptableObject, AudioSource (plays for its clip's length) and VideoPlayer (loopPointReached at its clip's end).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
        /// <summary>
        /// Re-encodes text as UTF-8, where Unity returns the file's raw bytes.
        /// </summary>
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type t)
        {
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            Engine.Call(so, "Awake", null);
            Engine.Call(so, "OnEnable", null);
            return so;
        }
    }

    /// <summary>A blank sprite: only its name and size.</summary>
    public class Sprite : Object
    {
        public Rect rect { get; internal set; } = new Rect(0, 0, 100, 100);
        /// <summary>
        /// Always null, while a Unity sprite returns its texture; Load also leaves rect at 100 by
        /// 100 for any image.
        /// </summary>
        public Texture2D texture => null;
    }
    public class Texture2D : Object { }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
        internal static AudioClip FromWav(string name, byte[] data)
        {
            // RIFF header: byte rate at 28, then the "data" chunk's size.
            int byteRate = BitConverter.ToInt32(data, 28);
            int i = 12, size = 0;
            while (i + 8 <= data.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(data, i, 4);
                int len = BitConverter.ToInt32(data, i + 4);
                if (id == "data") { size = len; break; }
                i += 8 + len;
            }
            return new AudioClip { name = name, length = byteRate > 0 ? (float)size / byteRate : 0 };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool mute;
        public bool playOnAwake = true;
        [NonSerialized] bool _playing;
        [NonSerialized] float _start;
        [NonSerialized] AudioClip _shot;
        [NonSerialized] float _shotEnd;
        public bool isPlaying => !_destroyed && (_shot != null && Time.unscaledTime < _shotEnd
            || _playing && clip != null && (loop || Time.unscaledTime - _start < clip.length)); // a delayed start counts as playing, as in Unity
        /// <summary>
        /// Elapsed unscaled time since the start: it keeps growing past the clip's length while
        /// looping, unlike Unity's position within the clip, and is negative while a PlayDelayed
        /// start is pending.
        /// </summary>
        public float time => _playing ? Time.unscaledTime - _start : 0;
        public void Play() { _playing = true; _start = Time.unscaledTime; }
        public void PlayDelayed(float delay) { _playing = true; _start = Time.unscaledTime + delay; }
        public void Stop() { _playing = false; _shot = null; }
        public void Pause() => _playing = false;
        /// <summary>
        /// A later one-shot replaces the earlier one's end, so isPlaying follows only the last,
        /// while Unity mixes overlapping one-shots.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale = 1) { _shot = c; _shotEnd = Time.unscaledTime + c.length; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        static string _root;

        /// <summary>src/Assets: GAME_ASSETS, else found above the program's or the current folder.</summary>
        public static string AssetsRoot
        {
            get
            {
                if (_root != null) return _root;
                _root = Environment.GetEnvironmentVariable("GAME_ASSETS");
                foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (var d = new DirectoryInfo(start); _root == null && d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "src", "Assets", "Resources")))
                            _root = Path.Combine(d.FullName, "src", "Assets");
                return _root ?? throw new DirectoryNotFoundException("src/Assets not found; set GAME_ASSETS");
            }
            set => _root = value;
        }

        public static Object Load(string path)
        {
            if (_cache.TryGetValue(path, out var o) && !(o is null)) return o;
            string b = Path.Combine(AssetsRoot, "Resources", path);
            if (File.Exists(b + ".layout")) o = Layout.LoadAsset(b + ".layout");
            else if (File.Exists(b + ".txt")) o = new TextAsset { text = File.ReadAllText(b + ".txt") };
            else if (File.Exists(b + ".json")) o = new TextAsset { text = File.ReadAllText(b + ".json") };
            else if (File.Exists(b + ".png")) o = new Sprite();
            else if (File.Exists(b + ".wav")) o = AudioClip.FromWav(Path.GetFileName(path), File.ReadAllBytes(b + ".wav"));
            else if (File.Exists(b + ".controller")) o = RuntimeAnimatorController.Parse(b + ".controller");
            else if (File.Exists(b + ".mp4")) o = Video.VideoClip.FromMp4(File.ReadAllBytes(b + ".mp4"));
            else return null;
            o.name = Path.GetFileName(path);
            Paths.AddOrUpdate(o, path);
            return _cache[path] = o;
        }
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Object, string> Paths = new System.Runtime.CompilerServices.ConditionalWeakTable<Object, string>();
        /// <summary>For the host's screen: the Resources path an asset was loaded from, else its name.</summary>
        public static string PathOf(Object asset) => Paths.TryGetValue(asset, out var p) ? p : asset.name;

        public static T Load<T>(string path) where T : Object
        {
            var o = Load(path);
            if (o is GameObject g && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(object)g.GetComponent(typeof(T));
            return o as T;
        }
        public static Object Load(string path, Type t) { var o = Load(path); return t.IsInstanceOfType(o) ? o : null; }
        /// <summary>
        /// Finishes at once and frees nothing, since the Load cache keeps every asset, unlike
        /// Unity, which unloads unreferenced assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
        public static Object[] FindObjectsOfTypeAll(Type t) => Engine.SceneObjects(true).Concat(_cache.Values).Where(t.IsInstanceOfType).ToArray();
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();
        internal static void Reset() => _cache.Clear();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool IsValid() => name != null;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static string _active, _pending;
        static AsyncOperation _op;

        public static Scene GetActiveScene() => new Scene { name = _active };
        public static void LoadScene(string name) { _pending = name; _op = null; }
        /// <summary>
        /// The mode is ignored, so Additive replaces the scene just like Single.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode) => LoadScene(name);
        public static AsyncOperation LoadSceneAsync(string name)
        {
            _pending = name;
            return _op = new AsyncOperation();
        }

        internal static void EndFrame()
        {
            if (_pending == null) return;
            // allowSceneActivation is never read: an async load activates on the frame after
            // progress reaches 0.9 even when it is false, while Unity holds it at 0.9 until it is
            // set true.
            if (_op != null && _op.progress < 0.9f) { _op.progress = 0.9f; return; }
            var name = _pending; var op = _op;
            _pending = null; _op = null;
            LoadNow(name);
            if (op != null) { op.progress = 1; op.isDone = true; }
        }

        /// <summary>Replaces everything not kept by DontDestroyOnLoad with the scene's layout.</summary>
        internal static void LoadNow(string name)
        {
            string file = Path.Combine(Resources.AssetsRoot, "Scenes", name + ".layout");
            if (!File.Exists(file)) throw new FileNotFoundException("Scene '" + name + "' couldn't be loaded: no layout", file);
            foreach (var r in Engine.Roots.ToList()) if (!r._dontDestroy) Engine.DestroyNow(r);
            _active = name;
            foreach (var root in Layout.LoadScene(file))
            {
                root._inScene = true;
                Engine.Roots.Add(root);
            }
            foreach (var root in Engine.Roots.ToList()) if (!root._dontDestroy) Engine.Refresh(root);
        }

        internal static void Reset() { _active = null; _pending = null; _op = null; }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; internal set; }

        internal static VideoClip FromMp4(byte[] data)
        {
            // The movie header box ("mvhd"): time scale and duration, the duration 64-bit in version 1.
            int i = System.Text.Encoding.ASCII.GetString(data).IndexOf("mvhd") + 4;
            bool v1 = data[i] == 1;
            uint scale = BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(i + (v1 ? 20 : 12)));
            ulong duration = v1 ? BinaryPrimitives.ReadUInt64BigEndian(data.AsSpan(i + 24)) : BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(i + 16));
            return new VideoClip { length = (double)duration / scale };
        }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public VideoClip clip;
        public bool playOnAwake = true;
        public bool isLooping;
        [NonSerialized] bool _playing, _begun;
        [NonSerialized] float _start;
        static readonly List<VideoPlayer> _all = new List<VideoPlayer>();
        static VideoPlayer() { Engine.LateFrame += Tick; }
        public VideoPlayer() { _all.Add(this); }

        public bool isPlaying => _playing;
        /// <summary>
        /// Always starts from the beginning, so Play after Pause restarts the clip, where Unity
        /// resumes from the paused frame.
        /// </summary>
        public void Play() { _playing = _begun = true; _start = Time.unscaledTime; }
        public void Stop() => _playing = false;
        public void Pause() => _playing = false;

        static void Tick()
        {
            _all.RemoveAll(v => v._destroyed);
            foreach (var v in _all.ToList())
            {
                if (v.gameObject == null || !v.gameObject.Live || !v.enabled) continue;
                if (!v._playing && v.playOnAwake && !v._begun) v.Play();
                if (v._playing && v.clip != null && Time.unscaledTime - v._start >= v.clip.length)
                {
                    if (v.isLooping) v._start = Time.unscaledTime; else v._playing = false;
                    v.loopPointReached?.Invoke(v);
                }
            }
        }
    }
}
