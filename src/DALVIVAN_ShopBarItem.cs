/*
 * Toggles a shop tab between selected and unselected, showing its highlight and label and bouncing
 * its icon up 50 units from the resting height recorded in Awake.
 */
using UnityEngine;
using DG.Tweening;

public class DALVIVAN_ShopBarItem : MonoBehaviour
{
    [SerializeField] GameObject Selected;
    [SerializeField] GameObject Text;
    [SerializeField] GameObject Item;

    #region INITIALIZATION
    /// <summary>
    /// Starting as true lets Awake's Select(false, true) get past the repeat check, so the
    /// highlight and label really start hidden, with no tween.
    /// </summary>
    bool isSelected = true;
    float restY;

    private void Awake()
    {
        restY = Item.transform.localPosition.y;
        Select(false, true);
    }
    #endregion

    public void Select(bool selected, bool start = false)
    {
        // Repeated selection is ignored, so the tween is not played again.
        if (selected == isSelected)
            return;

        isSelected = selected;

        Selected.SetActive(selected);
        Text.SetActive(selected);

        // The start call skips the tween so the icon stays at rest.
        if (!start)
            Item.transform.DOLocalMoveY(restY + (selected ? 50 : 0), 0.3f).SetEase(Ease.OutBounce);
    }
}
