// Stand-in for the Spine runtime and its Unity renderer (skeleton animation): own code written
// from what src/ calls, not the real library. Nothing is drawn; the settings and the animation
// asked for on each track are only kept, so they can be read back.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>The animation name set on each track.</summary>
    public class AnimationState
    {
        readonly Dictionary<int, string> tracks = new Dictionary<int, string>();

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = animationName;
        }

        /// <summary>The animation name on the track, or null when the track is empty.</summary>
        public string GetCurrent(int trackIndex)
        {
            string name;
            tracks.TryGetValue(trackIndex, out name);
            return name;
        }

        public void ClearTracks()
        {
            tracks.Clear();
        }
    }
}

namespace Spine.Unity
{
    /// <summary>A skeleton's data (bones, skins, animations); here only its name.</summary>
    public class SkeletonDataAsset : UnityEngine.Object
    {
    }

    /// <summary>UI skeleton renderer.</summary>
    public class SkeletonGraphic : UnityEngine.MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public string startingAnimation;

        readonly AnimationState state = new AnimationState();

        public AnimationState AnimationState
        {
            get { return state; }
        }

        /// <summary>Drops the built skeleton and empties every track.</summary>
        public void Clear()
        {
            state.ClearTracks();
        }

        /// <summary>
        /// Builds the skeleton, then puts a looping startingAnimation, when there is one, on track
        /// 0. Other tracks keep their animations.
        /// </summary>
        public void Initialize(bool overwrite)
        {
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                state.SetAnimation(0, startingAnimation, true);
            }
        }

        /// <summary>Would advance the animations; there is no time line here.</summary>
        public void Update()
        {
        }
    }
}
