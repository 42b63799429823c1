/*
 * Three body states, Idle, Running and Jumping; Idle is 0, the default.
 */
namespace Spine.Unity.Examples {
	public enum SpineBeginnerBodyState {
		Idle,
		Running,
		Jumping
	}
}
