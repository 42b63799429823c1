/*
 * Exposes a RendererObject through a read-only property typed only as object.
 */
namespace Spine {
	public interface IHasRendererObject {
		object RendererObject { get; }
	}
}
