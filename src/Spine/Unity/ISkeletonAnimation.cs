/*
 * Exposes a Skeleton and three events, UpdateLocal, UpdateWorld and UpdateComplete, each of whose
 * handlers receives an ISkeletonAnimation.
 */
namespace Spine.Unity {
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);
	public interface ISkeletonAnimation {
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;
		Skeleton Skeleton { get; }
	}
}
