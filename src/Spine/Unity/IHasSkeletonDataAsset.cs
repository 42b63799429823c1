/*
 * Anything that exposes a SkeletonDataAsset through a read-only property.
 */
namespace Spine.Unity {
	public interface IHasSkeletonDataAsset {
		SkeletonDataAsset SkeletonDataAsset { get; }
	}
}
