/*
 * Anything that exposes a SkeletonRenderer through a read-only property.
 */
namespace Spine.Unity {
	public interface IHasSkeletonRenderer {
		SkeletonRenderer SkeletonRenderer { get; }
	}
}
