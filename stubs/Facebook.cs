// Stand-in for the Facebook SDK for Unity (sign-in and Graph API): own code written from what the
// game calls, not the real library. There is no Facebook: one stand-in user signs in. Init finishes
// on the engine's next frame, as the SDK's finishes after the call; every other callback runs at
// once, inside the call.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        /// <summary>Null on success.</summary>
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public class AccessToken
    {
        public string UserId { get; private set; }

        /// <summary>The signed-in user's token, null when signed out.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        internal AccessToken(string userId)
        {
            UserId = userId;
        }
    }

    class StandInResult : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    /// <summary>Finishes FB.Init when the engine starts it, on the next frame.</summary>
    class StandInInit : MonoBehaviour
    {
        internal InitDelegate onInitComplete;

        void Start()
        {
            FB.IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
            Destroy(gameObject);
        }
    }

    public static class FB
    {
        /// <summary>Stand-in: the id of the user who signs in.</summary>
        public static string StandInUserId = "1000";
        /// <summary>Stand-in: the name of the user who signs in.</summary>
        public static string StandInUserName = "Stand-in User";

        public static bool IsInitialized { get; internal set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            new GameObject("FB.Init").AddComponent<StandInInit>().onInitComplete = onInitComplete;
        }

        /// <summary>Signs the stand-in user in; fails with an error before Init.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            StandInResult result = new StandInResult();
            if (!IsInitialized)
            {
                result.Error = "FB.Init has not been called";
            }
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken(StandInUserId);
                result.AccessToken = AccessToken.CurrentAccessToken;
                result.RawResult = JsonSerializer.Serialize(new Dictionary<string, string> { { "user_id", StandInUserId } });
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Answers "/me..." queries for the signed-in user with JSON holding its id and name; any
        /// other query, no user signed in or no network gets an error.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            StandInResult result = new StandInResult();
            if (!IsLoggedIn)
            {
                result.Error = "No user is signed in";
            }
            else if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                result.Error = "No network";
            }
            else if (!query.StartsWith("/me"))
            {
                result.Error = "The stand-in answers only /me";
            }
            else
            {
                Dictionary<string, string> me = new Dictionary<string, string>
                {
                    { "id", AccessToken.CurrentAccessToken.UserId },
                    { "name", StandInUserName }
                };
                result.RawResult = JsonSerializer.Serialize(me);
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>Stand-in: the app starts again: not initialized, a signed-in user stays signed in.</summary>
        public static void StandInRestart()
        {
            IsInitialized = false;
        }

        /// <summary>Stand-in: not initialized, signed out, the default user.</summary>
        public static void StandInReset()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
            StandInUserId = "1000";
            StandInUserName = "Stand-in User";
        }
    }
}
