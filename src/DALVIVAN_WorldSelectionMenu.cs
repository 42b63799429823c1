using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu of the WorldSelection scene: one card per chapter but the auxiliary ones, set up from the
/// chapter, whose normal and hard buttons open the chapter's map.
/// </summary>
public class DALVIVAN_WorldSelectionMenu : MonoBehaviour
{
    [SerializeField]
    private Transform worldsHolder = null;
    /// <summary>
    /// A chapter card: a WorldController on its root and the buttons "Button Normal" and
    /// "Button Hard" below it.
    /// </summary>
    [SerializeField]
    private GameObject worldPrefab = null;

    void Start()
    {
        DALVIVANEditorData data = DALVIVAN_PersistentDataManager.Instance.GetData();
        for (int i = 0; i < data.Chapters.Count; i++)
        {
            Chapter chapter = data.Chapters[i];
            // An auxiliary chapter, as the tutorial's training, gets no card.
            if (chapter.Auxiliar)
                continue;
            GameObject go = Instantiate(worldPrefab, worldsHolder);
            WorldController world = go.GetComponent<WorldController>();
            // The totals are read after GetStarsIn..., which recount them.
            int starsNormal = chapter.GetStarsInNormal();
            int starsHard = chapter.GetStarsInHard();
            // Hard mode opens with the hard fight of the chapter's first level.
            world.SetUpData(chapter.Name, i, chapter.Image, chapter.Blocked, chapter.Levels[0].Fights[1].Blocked, starsNormal, chapter.starsNormalTotal, starsHard, chapter.starsHardTotal);

            go.transform.RecursiveFindChild("Button Normal").GetComponent<Button>().onClick.AddListener(() => world.PostLoadWorld(false));
            go.transform.RecursiveFindChild("Button Hard").GetComponent<Button>().onClick.AddListener(() => world.PostLoadWorld(true));
        }
    }
}
