// Stand-ins for the services the game talks to and that are not rebuilt here:
// - the Android channel SDK (AndroidJavaClass/AndroidJavaObject): "Pay" always answers unpaid, "PlayAD" answers
//   that the ad was shown to its end, "exit" answers ExitResult; each answer reaches the GameObject named
//   SDKManager the next frame, as UnitySendMessage would. Only a test's own call may change an answer.
// - Social (sign-in and leaderboard): Authenticate answers false (no account here), ReportScore keeps the
//   score and answers the sign-in state, ShowLeaderboardUI prints the kept scores.
// - Analytics.CustomEvent logs the event.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>What the next Pay answers: "1" (PayFail) unless a test sets "0".</summary>
        public static string PayAnswer = "1";
        /// <summary>What the next PlayAD answers: "0" (shown to its end) unless a test sets "1".</summary>
        public static string AdAnswer = "0";

        public void Call(string method, params object[] args)
        {
            Debug.Log("channel SDK: " + method + "(" + string.Join(", ", args) + ")");
            switch (method)
            {
                case "Pay": Answer("PayResult", PayAnswer); break;
                case "PlayAD": Answer("PlayVideoResult", AdAnswer); break;
                case "exit": Answer("ExitResult", null); break;
            }
        }

        static void Answer(string method, string value)
        {
            var host = new GameObject("channel SDK answer");
            host.AddComponent<ChannelAnswer>().Send(method, value);
        }
        public void Dispose() { }
    }

    /// <summary>Delivers one channel SDK answer to SDKManager on the next frame, then goes away.</summary>
    class ChannelAnswer : MonoBehaviour
    {
        string _method, _value;
        internal void Send(string method, string value) { _method = method; _value = value; }
        void Update()
        {
            var target = GameObject.Find("SDKManager");
            if (target != null) target.SendMessage(_method, _value);
            Destroy(gameObject);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string field) where T : class => new AndroidJavaObject() as T;
    }

    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();
        internal static readonly Dictionary<string, List<long>> Scores = new Dictionary<string, List<long>>();
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!Scores.TryGetValue(board, out var list)) Scores[board] = list = new List<long>();
            list.Add(score);
            callback?.Invoke(localUser.authenticated);
        }
        public static void ShowLeaderboardUI()
        {
            foreach (var b in Scores)
                Console.WriteLine("leaderboard " + b.Key + ": " + string.Join(", ", b.Value.OrderByDescending(s => s)));
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
    class LocalUser : ILocalUser
    {
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized }
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data)
        {
            Debug.Log("analytics: " + name + " " + string.Join(", ", data?.Select(p => p.Key + "=" + p.Value) ?? new string[0]));
            return AnalyticsResult.Ok;
        }
    }
}
