using System;
using Xunit;

// The engine stand-in is static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test class: xunit makes one instance per test, so each test starts from an empty
/// scene with every stand-in back at its start.
/// </summary>
public abstract class Stage
{
    protected Stage()
    {
        UnityEngine.Engine.Reset();
        PhotonNetwork.StandInReset();
        Facebook.Unity.FB.StandInReset();
        Firebase.Analytics.FirebaseAnalytics.StandInEvents.Clear();
        MoreMountains.Tools.LoadingSceneManager.SceneToLoad = null;
    }
}
