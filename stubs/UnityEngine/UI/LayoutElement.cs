// Stand-in for Unity's LayoutElement (UnityEngine.UI): a layout marker the game turns off and on.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
    }
}
