/*
 * Three texture wrap modes; MirroredRepeat is 0 and the default.
 */
using UnityEngine;
using UnityEngine.Events;
using Spine;
using Material = UnityEngine.Material;

namespace Spine
{
	public enum TextureWrap
	{
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}
}
