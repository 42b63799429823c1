// Stand-in for Spine's AtlasPage (Spine runtime), which only the unused TextureLoader fragment in src/ names: a declaration so it compiles.
namespace Spine
{
    public class AtlasPage
    {
    }
}
