// Stand-in for the Facebook SDK for Unity (FB, AccessToken, results, delegates): sign-in can't be had; Init completes, log-in is logged and leaves the user signed out, graph calls answer an empty result.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }

        public string UserId { get; private set; }
        public string TokenString { get; private set; }
        public DateTime ExpirationTime { get; private set; }
    }

    sealed class Result : ILoginResult, IGraphResult
    {
        public IDictionary<string, object> ResultDictionary { get; set; }
    }

    public static class FB
    {
        /// <summary>
        /// Always false here; no access token is ever set, so CurrentAccessToken stays null.
        /// </summary>
        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            UnityEngine.Debug.Log("FB.LogInWithReadPermissions(" + string.Join(", ", permissions) + "): sign-in can't be had, the user stays signed out");
            if (callback != null)
                callback(new Result { ResultDictionary = new Dictionary<string, object>() });
        }

        public static void LogOut()
        {
        }

        /// <summary>
        /// Calls back at once with an empty result and sends no Graph request, unlike the SDK.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            if (callback != null)
                callback(new Result { ResultDictionary = new Dictionary<string, object>() });
        }
    }
}
