using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level panel on the map. The selected panel shows SelectedSprite; the others keep the sprite
/// the panel was made with.
/// </summary>
public class DALVIVAN_LevelController : MonoBehaviour
{
    private Sprite normalSprite;
    private Sprite selectedSprite;

    public Sprite SelectedSprite
    {
        set { selectedSprite = value; }
    }

    void Awake()
    {
        normalSprite = GetComponent<Image>().sprite;
    }

    public void Select(bool selected)
    {
        GetComponent<Image>().sprite = selected ? selectedSprite : normalSprite;
    }
}
