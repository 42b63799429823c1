// Stand-in for Spine-Unity's SkeletonAnimation component: owns the AnimationState the game sets animations on.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized]
        private Spine.AnimationState animationState;

        public Spine.AnimationState state
        {
            get
            {
                if (animationState == null)
                {
                    animationState = new Spine.AnimationState();
                }
                return animationState;
            }
        }
    }
}
