/*
 * Shows one day's tile in the daily-rewards panel: a day label and one prize icon with its amount.
 * When claimed, it grants the stored PrizeData through DALVIVAN_PersistentDataManager, plays the
 * tile's Animator states and raises the static OnClaim event, which listeners hear from every
 * tile.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardElement : MonoBehaviour
{
    public Animator animator;

    [SerializeField] private TextMeshProUGUI dayTitle;
    [SerializeField] private Image icon;
    [SerializeField] private TextMeshProUGUI amount;

    [Header("Resources")]
    [SerializeField] private Sprite softcoinIcon;
    [SerializeField] private Sprite hardcoinIcon;
    [SerializeField] private Sprite fuelIcon;

    public PrizeData reward;

    public delegate void ClaimAction();
    public static event ClaimAction OnClaim;


    public void SetDay(int day)
    {
        dayTitle.text = string.Format("Day {0}", day);
    }

    public void SetReward(PrizeData reward)
    {
        this.reward = reward;
        // Only the first non-zero field, in the order soft coin, hard coin, energy, fragments, is
        // shown; a prize with both coins and fragments shows just the coins, and an all-zero prize
        // leaves the icon and text unchanged.
        if (reward.SoftCoin != 0)
        {
            icon.sprite = softcoinIcon;
            amount.text = reward.SoftCoin.ToString();
        }
        else if (reward.HardCoin != 0)
        {
            icon.sprite = hardcoinIcon;
            amount.text = reward.HardCoin.ToString();
        }
        else if (reward.Energy != 0)
        {
            icon.sprite = fuelIcon;
            amount.text = reward.Energy.ToString();
        }
        else if (reward.nFragments != 0)
        {
            icon.sprite = DALVIVAN_PersistentDataManager.Instance.GetFragment(reward.Fragment).Icon;
            amount.text = reward.nFragments.ToString();
        }
    }

    public void Claim()
    {
        // Copies the current icon onto the sibling "Icon Up" image before the reward animation
        // plays.
        icon.transform.parent.Find("Icon Up").GetComponent<Image>().sprite = icon.sprite;
        // Passing false plays the animated "Reward" trigger, while SetClaimed(true) jumps to
        // "Checked".
        SetClaimed(false);
        DALVIVAN_PersistentDataManager.Instance.GetPrize(reward, null, null, true);

        if (OnClaim != null) OnClaim();
    }

    public void SetClaimed(bool withoutAnim = false)
    {
        GetComponent<Button>().interactable = false;
        animator.SetTrigger(withoutAnim ? "Checked" : "Reward");
    }

    public void SetClaimable()
    {
        GetComponent<Button>().interactable = true;
        animator.SetTrigger("Idle Reward");
    }
}
