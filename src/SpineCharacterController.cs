/*
 * Drives a Spine UI character. At start it queues the looping idle and random_gaze animations on
 * track 1, and when tapped it plays a one-off jump on track 2.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class SpineCharacterController : MonoBehaviour
{
    private SkeletonGraphic _skeletonGraphic;

    void Start()
    {
        _skeletonGraphic = GetComponent<SkeletonGraphic>();
        _skeletonGraphic.AnimationState.AddAnimation(1, "idle", true, 0f);
        _skeletonGraphic.AnimationState.AddAnimation(1, "random_gaze", true, 0f);
    }

    public void Tapped()
    {
        // A jump and its sound are queued only when no track is playing jump, so repeated taps do
        // not stack jumps.
        var jumpTrack = _skeletonGraphic.AnimationState.Tracks.Find(track => track != null && track.Animation.Name == "jump");
        if(jumpTrack == null)
        {
            _skeletonGraphic.AnimationState.AddAnimation(2, "jump", false, 0f);
            SoundManager.Play ("jump");
        }
    }
}
