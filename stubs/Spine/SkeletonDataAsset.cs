// Stand-in for Spine-Unity's SkeletonDataAsset, which only the unused IHasSkeletonDataAsset and ISkeletonComponent fragments in src/ name: a declaration so they compile.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }
}
