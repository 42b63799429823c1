/*
 * An updatable constraint that also exposes an integer Order through a read-only property.
 */
namespace Spine {
	public interface IConstraint : IUpdatable {
		int Order { get; }
	}
}
