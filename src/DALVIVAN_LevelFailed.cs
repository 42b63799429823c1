/*
 * Runs the screen shown after a lost fight. On start it records a failed attempt, shows the energy
 * cost of another try, hides the out-of-fuel popup and posts a fight-lose event. Retry and map
 * buttons ask for scene changes by posting CHANGE_SCENE events through the event manager, not by
 * loading scenes themselves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;


public class DALVIVAN_LevelFailed : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI EnergyText;
    [SerializeField]
    private GameObject PopUpFuel;

    void Start()
    {
        DALVIVAN_PersistentDataManager.Instance.SetFailedAttempt();

        EnergyText.text = DALVIVAN_PersistentDataManager.Instance.Fight.EnergyCost.ToString();
        PopUpFuel.SetActive(false);
        // The cost label's parent is shown only while Attempts is below 3, so at 3 or more the
        // whole cost display is hidden.
        EnergyText.transform.parent.gameObject.SetActive(DALVIVAN_PersistentDataManager.Instance.Fight.Attempts < 3);
        
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_FIGHT_LOSE, this);
    }

    public void ReStart()
    {
        // Without enough energy, no attempt is recorded and no scene change is posted; the fuel
        // popup opens instead.
        if (DALVIVAN_PersistentDataManager.Instance.CheckHasEnergy())
        {
            DALVIVAN_PersistentDataManager.Instance.SetAttempt();

            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender
            {
                sceneName = "Fight"
            });
            DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this);
        }
        else
        {
            PopUpFuel.SetActive(true);
        }
    }

    public void GoToMap()
    {
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.ON_CLICK_BUTTON_GENERIC, this);
        DALVIVAN_EventManager.Instance.PostNotification(EVENT_TYPE.CHANGE_SCENE, this, new DALVIVAN_ChangeSceneSender
        {
            sceneName = "Map"
        });
    }
}
