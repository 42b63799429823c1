// Stand-in for Unity's UnityEngine.AsyncOperation: a scene load's progress (held at 0.9 until activation is allowed) and whether it is done.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;

        public float progress { get; internal set; }

        public bool isDone { get; internal set; }
    }
}
