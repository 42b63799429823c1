// Stand-in for Spine's Skeleton (Spine runtime), which only the unused ISkeletonAnimation and ISkeletonComponent fragments in src/ name: a declaration so they compile.
namespace Spine
{
    public class Skeleton
    {
    }
}
