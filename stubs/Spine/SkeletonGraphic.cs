// Stand-in for Spine's SkeletonGraphic (Spine.Unity): the UI component that plays the character's
// skeleton. Here it only owns an AnimationState and advances it each frame; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        // PLACEHOLDER durations (seconds): the skeleton art and its animation data are not shipped,
        // so these stand in for the lengths of the animations SpineCharacterController names.
        static readonly Animation[] PlaceholderAnimations =
        {
            new Animation("idle", 2f),
            new Animation("random_gaze", 3f),
            new Animation("jump", 0.8f),
        };

        // Created with the component, so it exists before any Start. The field is readonly so that
        // a copy made by Instantiate keeps its own state rather than sharing this one.
        readonly AnimationState animationState = new AnimationState(PlaceholderAnimations);

        public AnimationState AnimationState { get { return animationState; } }

        public void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}
