// Stand-in for Spine-Unity's SkeletonRenderer component: the base of SkeletonAnimation; draws nothing here.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
    }
}
