/*
 * Contract for anything with a parameterless Update method; IConstraint extends it.
 */
namespace Spine {
public interface IUpdatable {
	void Update();
}
}
