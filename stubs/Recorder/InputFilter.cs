// Stand-in for Unity Recorder's InputFilter (UnityEngine.Recorder): named by the unused InputGroupFilter fragment in src/; a declaration so it compiles.
namespace UnityEngine.Recorder
{
    public class InputFilter
    {
    }
}
