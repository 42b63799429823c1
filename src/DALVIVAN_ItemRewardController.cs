using TMPro;
using UnityEngine;

/// <summary>
/// An item slot of the rewards screen: how many of the item were won and how many the player now
/// holds.
/// </summary>
public class DALVIVAN_ItemRewardController : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI Quantity;
    [SerializeField] TextMeshProUGUI Total;

    /// <summary>
    /// quantity is the number won, e.g. 1 shows "+1"; total is the text of the count held, e.g.
    /// "5/99".
    /// </summary>
    public void SetQuantity(int quantity, string total)
    {
        Quantity.text = "+" + quantity;
        Total.text = total;
    }
}
