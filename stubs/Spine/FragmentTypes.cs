// Stand-in for Spine runtime types that only the unused Spine fragments in src/ name (AtlasPage, Skeleton, SkeletonDataAsset, MeshGenerator): declarations so they compile.
using UnityEngine;

namespace Spine
{
    public class AtlasPage
    {
    }

    public class Skeleton
    {
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class MeshGenerator
    {
    }
}
