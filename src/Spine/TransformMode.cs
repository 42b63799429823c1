/*
 * Flags with overlapping values: OnlyTranslation is 7, combining bits 1, 2 and 4, and
 * NoScaleOrReflection is 6.
 */
namespace Spine {
[System.Flags]
public enum TransformMode {
	Normal = 0,
	OnlyTranslation = 0 | 7,
	NoRotationOrReflection = 1,
	NoScale = 2,
	NoScaleOrReflection = 2 | 4
}
}
