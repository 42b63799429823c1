using UnityEngine;
using Spine.Unity;

/// <summary>
/// Changes the Spine animation each time the animator enters the state this behaviour is attached
/// to.
/// </summary>
public class SpineAnimatorScript : StateMachineBehaviour
{
    // When added to an animator state, this script changes the Spine animation on the SkeletonAnimation component
    // on the same GameObject to match the state, looping it at the given speed.
    public string animationName;
    public float speed;

    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        var skeletonAnimation = animator.GetComponent<SkeletonAnimation>();
        // Does nothing if the GameObject has no SkeletonAnimation.
        if(skeletonAnimation) {
            // Replaces whatever is on track 0 and loops it until another state sets a new one.
            Spine.TrackEntry trackEntry = skeletonAnimation.state.SetAnimation(0, animationName, true);
            trackEntry.timeScale = speed;
        }
    }
}
