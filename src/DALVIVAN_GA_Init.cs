using UnityEngine;

public class DALVIVAN_GA_Init : MonoBehaviour
{
	// Start is called before the first frame update
	private void Start()
	{
		// Initializes analytics at Start; DALVIVAN_GA_SampleEvent also calls Initialize in its Awake.
		GameAnalyticsSDK.GameAnalytics.Initialize();
	}
}
