using System;
using System.Collections.Generic;
using Facebook.Unity;
using MoreMountains.Tools;

/// <summary>
/// Social sign-in over the Facebook SDK. Screens subscribe to its events to refresh the player's
/// name and avatar.
/// </summary>
public class FBManager : Singleton<FBManager>
{
    public event Action OnFBInitSuccess;
    public event Action LoginResultSuccessAction;
    public event Action OnFBLogout;

    public bool IsInit { get { return FB.IsInitialized; } }
    public bool IsLogin { get { return FB.IsLoggedIn; } }

    /// <summary>Starts the SDK; OnFBInitSuccess is raised once it is ready.</summary>
    public void FirstInit()
    {
        FB.Init(() =>
        {
            if (FB.IsInitialized && OnFBInitSuccess != null) OnFBInitSuccess();
        });
    }

    /// <summary>Asks for a login; LoginResultSuccessAction is raised only when it succeeds.</summary>
    public void FirstLogin()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile" }, result =>
        {
            if (FB.IsLoggedIn && string.IsNullOrEmpty(result.Error) && !result.Cancelled && LoginResultSuccessAction != null) LoginResultSuccessAction();
        });
    }

    public void Logout()
    {
        FB.LogOut();
        if (OnFBLogout != null) OnFBLogout();
    }
}
