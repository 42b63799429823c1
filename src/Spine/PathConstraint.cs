/*
 * Position, spacing and rotate mode enums; the name Fixed appears in two separate enums.
 */
namespace Spine {
public enum PositionMode {
	Fixed,
	Percent
}

public enum SpacingMode {
	Length,
	Fixed,
	Percent
}

public enum RotateMode {
	Tangent,
	Chain,
	ChainScale
}
}
