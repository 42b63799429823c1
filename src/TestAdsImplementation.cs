/*
 * Wires three test buttons to AdMobManager for rewarded, interstitial and banner ads. A button is
 * hidden when its ad type is turned off. Otherwise it starts disabled and becomes clickable when
 * the manager raises that type's loaded event. Clicking it disables it again and asks the manager
 * to show the ad.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveviaGames.AdMobManager;

public class TestAdsImplementation : MonoBehaviour 
{
	[SerializeField] private Button rewardedVideoButton;
	[SerializeField] private Button intersitialVideoButton;
	[SerializeField] private Button bannerVideoButton;
	private System.Action onRewardedLoaded, onInterLoaded, onBannerLoaded;
	void Start()
	{
		if(AdMobManager.Instance.useRewardedVideo)
		{
			// The lambda is stored in a field while it is subscribed, so OnDestroy can remove this
			// same delegate; for ad types left off, the field stays null and removing it changes
			// nothing.
			AdMobManager.Instance.rewardVideoOnLoad += onRewardedLoaded = () => { rewardedVideoButton.interactable = true; };
			rewardedVideoButton.interactable = false;
			rewardedVideoButton.onClick.AddListener(OnRewardedClicked);
		} else 
			rewardedVideoButton.gameObject.SetActive(false);

		if(AdMobManager.Instance.useIntersitial) 
		{
			AdMobManager.Instance.InterLoaded += onInterLoaded = () => { intersitialVideoButton.interactable = true;};
			intersitialVideoButton.interactable = false;
			intersitialVideoButton.onClick.AddListener(OnInterClicked);
		} else 
			intersitialVideoButton.gameObject.SetActive(false);

		if(AdMobManager.Instance.useBanner)
		{
			AdMobManager.Instance.BannerLoaded += onBannerLoaded = () => { bannerVideoButton.interactable = true;};
			bannerVideoButton.interactable = false;
			bannerVideoButton.onClick.AddListener(OnBannerClicked);
		} else 
			bannerVideoButton.gameObject.SetActive(false);
	}

	// The ad manager outlives the scene, so the load handlers go with this component.
	void OnDestroy()
	{
		AdMobManager.Instance.rewardVideoOnLoad -= onRewardedLoaded;
		AdMobManager.Instance.InterLoaded -= onInterLoaded;
		AdMobManager.Instance.BannerLoaded -= onBannerLoaded;
	}

	private void OnRewardedClicked()
	{
		rewardedVideoButton.interactable = false;
		// No callbacks are passed for the rewarded video, and the button stays disabled until the
		// next load event.
		AdMobManager.Instance.ShowRewardedVideo(null, null);
	}

	private void OnInterClicked()
	{
		intersitialVideoButton.interactable = false;
		AdMobManager.Instance.ShowIntersitial();
	}

	private void OnBannerClicked()
	{
		bannerVideoButton.interactable = false;
		AdMobManager.Instance.ShowBanner();
	}
}
