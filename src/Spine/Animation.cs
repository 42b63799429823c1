/*
 * Two enums: MixPose has three values, and MixDirection is In or Out, both starting at 0.
 */
namespace Spine {
	public enum MixPose {
		Setup,
		Current,
		CurrentLayered
	}

	public enum MixDirection { In, Out }
}
