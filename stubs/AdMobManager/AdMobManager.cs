// Stand-in for the AdMob manager (ElveviaGames.AdMobManager): ads are always at hand; a rewarded video is shown at once and reported watched to the end.
using System;
using UnityEngine;

namespace ElveviaGames.AdMobManager
{
    public class AdMobManager : MonoBehaviour
    {
        private static AdMobManager instance;

        // The scene's manager, or a new one kept across scene loads when the scene has none.
        public static AdMobManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject managerObject = new GameObject("AdMobManager");
                    instance = managerObject.AddComponent<AdMobManager>();
                    DontDestroyOnLoad(managerObject);
                }
                return instance;
            }
        }

        public bool useRewardedVideo = true;
        public bool useIntersitial = true;
        public bool useBanner = true;

        [field: NonSerialized]
        public event Action rewardVideoOnLoad;
        [field: NonSerialized]
        public event Action InterLoaded;
        [field: NonSerialized]
        public event Action BannerLoaded;

        // Ads being loaded; each reports loaded on the next frame.
        [NonSerialized]
        private bool loadingRewardedVideo;
        [NonSerialized]
        private bool loadingIntersitial;
        [NonSerialized]
        private bool loadingBanner;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (instance != this)
            {
                Destroy(gameObject);
                return;
            }
            loadingRewardedVideo = useRewardedVideo;
            loadingIntersitial = useIntersitial;
            loadingBanner = useBanner;
        }

        private void Update()
        {
            if (loadingRewardedVideo)
            {
                loadingRewardedVideo = false;
                Debug.Log("[AdMob] Rewarded video loaded");
                if (rewardVideoOnLoad != null)
                {
                    rewardVideoOnLoad();
                }
            }
            if (loadingIntersitial)
            {
                loadingIntersitial = false;
                Debug.Log("[AdMob] Interstitial loaded");
                if (InterLoaded != null)
                {
                    InterLoaded();
                }
            }
            if (loadingBanner)
            {
                loadingBanner = false;
                Debug.Log("[AdMob] Banner loaded");
                if (BannerLoaded != null)
                {
                    BannerLoaded();
                }
            }
        }

        // Shows the video, which is always watched to the end, so onSuccess is called (onFail never is); then loads the next one.
        public void ShowRewardedVideo(Action onFail, Action onSuccess)
        {
            Debug.Log("[AdMob] Rewarded video shown and watched to the end");
            loadingRewardedVideo = true;
            if (onSuccess != null)
            {
                onSuccess();
            }
        }

        public void ShowIntersitial()
        {
            Debug.Log("[AdMob] Interstitial shown");
            loadingIntersitial = true;
        }

        public void ShowBanner()
        {
            Debug.Log("[AdMob] Banner shown");
        }
    }
}
