// Stand-in for the Facebook SDK for Unity (Facebook.Unity). Init succeeds, but nobody is signed in here:
// IsLoggedIn stays false, AccessToken.CurrentAccessToken stays null, a login calls back with an error, and ShareLink
// prints what it was asked to share and calls back with an error.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public class AccessToken
    {
        // Nobody signs in here, so there is never a token.
        public static AccessToken CurrentAccessToken { get; private set; }

        AccessToken() { }

        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Console.WriteLine("[facebook] sign-in asked for (" + string.Join(", ", permissions ?? new string[0]) + "): nobody can sign in here");
            callback?.Invoke(new Result("Not signed in: Facebook sign-in is not available"));
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null)
        {
            Console.WriteLine("[facebook] share link " + contentURL + " title \"" + contentTitle + "\" description \"" + contentDescription + "\": not shared, nobody is signed in");
            callback?.Invoke(new Result("Not signed in: cannot share"));
        }

        class Result : ILoginResult, IShareResult
        {
            public Result(string error) { Error = error; }

            public string Error { get; }
            public bool Cancelled { get { return false; } }
            public AccessToken AccessToken { get { return null; } }
            public string PostId { get { return null; } }

            public override string ToString() { return Error; }
        }
    }
}
