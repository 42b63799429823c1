using TMPro;
using UnityEngine;

/// <summary>
/// Tooltip of a buff icon in a fight: what the buff does and how many turns it has left.
/// </summary>
public class DALVIVAN_BuffInfoController : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI Description;
    [SerializeField] TextMeshProUGUI Turns;

    /// <summary>
    /// The tooltip goes to the half of the screen the icon is not on, mirroring its x. A boost reads
    /// e.g. "Increase Attack by 20%" or "Decrease Speed by 10%"; a status reads its name.
    /// turnsLeft of zero or less, as the -999 of an unknown buff, shows no turn line.
    /// </summary>
    public void SetUpFromPosturn(DALVIVAN_PosturnInfo posturn, int turnsLeft, bool onRightHalf)
    {
        float x = Mathf.Abs(transform.position.x);
        transform.position = new Vector3(onRightHalf ? -x : x, transform.position.y, transform.position.z);

        if (posturn.type)
        {
            Description.text = GetStatusName(posturn.status);
        }
        else
        {
            // Attribute names are shown like the stats keys, e.g. SPEED as "Speed".
            string attribute = posturn.attribute.ToString().ToLower();
            attribute = attribute[0].ToString().ToUpper() + attribute.Substring(1);
            Description.text = (posturn.value < 0 ? "Decrease " : "Increase ") + attribute + " by " + Mathf.Abs(posturn.value) + "%";
        }

        Turns.text = turnsLeft > 0 ? turnsLeft + " turn(s) left" : string.Empty;
    }

    string GetStatusName(Hability.StatesEnum status)
    {
        switch (status)
        {
            case Hability.StatesEnum.PROVOCATION:
                return Constants.STATUS_STRING_TAUNT;
            case Hability.StatesEnum.COUNTER_ATTACK:
                return Constants.STATUS_STRING_COUNTER_ATTACK;
            case Hability.StatesEnum.DOUBLE_ATTACK:
                return Constants.STATUS_STRING_DOUBLE_ATTACK;
            case Hability.StatesEnum.HEALING:
                return Constants.STATUS_STRING_HEALING;
            case Hability.StatesEnum.INMUNITY:
                return Constants.STATUS_STRING_INMUNITY;
            case Hability.StatesEnum.STUN:
                return Constants.STATUS_STRING_STUN;
            case Hability.StatesEnum.HEMORRHAGE:
                return Constants.STATUS_STRING_BLEED;
        }
        return string.Empty;
    }
}
