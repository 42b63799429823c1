/*
 * Initializes GameAnalytics as soon as the object wakes, then sends one design, one progression
 * and one resource event, logging a console marker before and after each call.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class DALVIVAN_GA_SampleEvent : MonoBehaviour {
  
    private void Awake()
    {
        GameAnalytics.Initialize();
        Debug.Log("--- GA Test A");
        GameAnalytics.NewDesignEvent("Bug:IsWorking");

        Debug.Log("--- GA Test B");
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Bug", "IsWorking", "Hola Equipo");

        Debug.Log("--- GA Test C");
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Bug", 0, "IsWorking", "BugFix");

        Debug.Log("--- GA Test D");
    }
}
