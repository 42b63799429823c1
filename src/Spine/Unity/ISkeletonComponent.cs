/*
 * Exposes a SkeletonDataAsset and a Skeleton through read-only properties.
 */
namespace Spine.Unity {
	public interface ISkeletonComponent {
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}
}
