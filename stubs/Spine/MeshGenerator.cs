// Stand-in for Spine-Unity's MeshGenerator, which only the unused MeshGeneratorBuffers fragment in src/ names: a declaration so it compiles.
namespace Spine.Unity
{
    public class MeshGenerator
    {
    }
}
