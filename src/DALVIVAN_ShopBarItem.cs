using UnityEngine;
using DG.Tweening;

public class DALVIVAN_ShopBarItem : MonoBehaviour
{
    [SerializeField] GameObject Selected;
    [SerializeField] GameObject Text;
    [SerializeField] GameObject Item;

    #region INITIALIZATION
    /// <summary>
    /// Starts true so the Select(false) call in Awake is not skipped by the equality guard.
    /// </summary>
    bool isSelected = true;

    private void Awake()
    {
        Select(false, true);
    }
    #endregion

    public void Select(bool selected, bool start = false)
    {
        // Repeated selection is ignored, which stops the relative tween from stacking and drifting
        // the item.
        if (selected == isSelected)
            return;

        isSelected = selected;

        Selected.SetActive(selected);
        Text.SetActive(selected);

        // During Awake the item is not moved, so its scene position counts as the unselected rest
        // position.
        if (!start)
            Item.transform.DOLocalMoveY(50 * (selected ? 1 : -1), 0.3f).SetRelative(true).SetEase(Ease.OutBounce);
    }
}
