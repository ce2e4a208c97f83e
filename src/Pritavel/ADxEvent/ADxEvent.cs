using Pritavel.ADxEvent;
using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace Pritavel.ADxEvent
{
    public class ADxEvent : MonoBehaviour
    {
        public static ADxEvent Instance { get; private set; } = null;
        private static ADxEvent instance = null;

        #region Check Admob Uses Release key
        [Header("Check Admob Uses Release key")]
        public bool UseReleaseKey = true;
        #endregion

        #region moPub
        [Header("App ID")]
        [Header("[ IOS ID Setting ]===============================")]
        public string IOS_appId = string.Empty;
        [Space(10)]
        [Header("[ Android  ID Setting ]============================")]
        [Header("App ID")]
        public string Android_appId = string.Empty;
        #endregion

        [Space(10)]
        [Header("배너 광고 사용")]
        public bool UseBanner;

        [Header("배너 ID")]
        public string IOS_bannerAdUnitID = string.Empty;
        [Header("배너 ID")]
        public string Android_bannerAdUnitID = string.Empty;

        public bool AutoPlayBanner;

        [Header("전면광고 사용")]
        public bool UseInterstitial;

        [Header("전면광고 ID")]
        public string IOS_interstitialAdUnitID = string.Empty;
        [Header("전면광고 ID")]
        public string Android_InterstitialAdUnitID = string.Empty;

        [Header("보상형 광고 사용")]
        public bool UseRewaredVideo;

        [Header("릴리즈용 보상형 광고 ID")]
        public string IOS_admobRvAdUnitID = string.Empty;
        private static string IOS_mopubRvAdUnitID = string.Empty;

        [Header("테스트용 보상형 광고 ID")]
        public string IOS_Test_admobRvAdUnitID = string.Empty;

        [Header("릴리즈용 보상형 광고 ID")]
        public string Android_admobRvAdUnitID = string.Empty;
        private static string Android_mopubRvAdUnitID = string.Empty;

        [Header("테스트용 보상형 광고 ID")]
        public string Android_Test_admobRvAdUnitID = string.Empty;
        #region AD ID, 광고 ID용 data, 19.04.26 - adx 에서는 mopub 용이 있어도 상관없이 들어가진다. object가 하나여서.
        private string appID = string.Empty;
        private string bannerID = string.Empty;
        private string interstitialID = string.Empty;
        private string rewardID = string.Empty;
        #endregion

        #region 광고 선언 초기화 변수
        // Init 초기화할때 체크
        bool _isInitADx = false;
        bool _isInitBanner = false;
        bool _isInitInterstitial = false;
        bool _isInitRewaredVideo = false;

        // 배너 광고 로딩중
        bool _isLoadingBanner = false;

        // 전면 광고 로딩중
        bool _isLoadingInterstitial = false;

        // 보상형 광고 로딩중
        bool _isLoadingRewaredVideo = false;

        // 광고 비디오 로드 되었는가?
        bool _isLoadedBanner = false;
        bool _isLoadedInterstitial = false;
        bool _isLoadedRewaredVideo = false;

        private static EventHandler<EventArgs> bka = null;


        #endregion

        #region 보상형, dynamic(동적) 보상 광고 할때 사용하는 20분 리로딩용 reward 선언
        // 보상형
        private static RewardBasedVideoAd _rewardedVideo;
        #endregion

        private Action<string> cbFinishinterstitial = null;
        private bool intertitialFinishSuccess = false;

        private Action<string> cbFinishRewaredVideo = null;
        private bool rewardVideoFinishSuccess = false;
        private bool rewardVideoClosed = false;

        private void Awake()
        {
            if (null == instance) // singleton 이라면?
            {
                instance = this;
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(this.gameObject);

            // 광고 초기화 싱글톤 - 기본 Banner, Interstitial Init
            this.Init(UseBanner, UseInterstitial, UseRewaredVideo);
        }

        public void Init(bool useBanner, bool useInterstitial, bool useRewaredVideo)
        {
            Debug.Log($"ADxEvent::Init() - useBanner:{useBanner}, useInterstitial:{useInterstitial}, useRewaredVideo:{useRewaredVideo}");

#if UNITY_EDITOR || UNITY_ANDROID
            appID = Android_appId;
            bannerID = Android_bannerAdUnitID;
            interstitialID = Android_InterstitialAdUnitID;
            rewardID = (UseReleaseKey) ? Android_admobRvAdUnitID : Android_Test_admobRvAdUnitID;
#elif UNITY_IOS
            appID = IOS_appId;
            bannerID = IOS_bannerAdUnitID;
            interstitialID = IOS_interstitialAdUnitID;
            rewardID = (UseReleaseKey) ? IOS_admobRvAdUnitID : IOS_Test_admobRvAdUnitID;
#endif

            //GDPR 동의 이벤트 초기화
            if (!_isInitADx)
            {
                //3. g-dpr - 제플린 팝업이 뜸
                ADXGDPRManager.InitializeWithShowADXConsent(bannerID, 0);
                ADXGDPR.OnADXConsentCompleted += onADXConsentCompleted;
                _isInitADx = true;
            }
        }


        /// <summary>
        /// GDPR 동의 이벤트. 사실상 이때 InitBanner, InitInterstitial, InitRewardedVideo 들어가서 광고 이벤트 셋팅함
        /// </summary>
        /// <param name="s"></param>
        public void onADXConsentCompleted(string s)
        {
            Debug.Log($"ADxEvent::onADXConsentCompleted() {s}");

            //4.1. 배너광고
            if (this.UseBanner) { this.InitBanner(); }

            //4.2. 전면광고
            if (this.UseInterstitial) { this.InitInterstitial(); }

            //4.3. 보상형
            if (this.UseRewaredVideo) { this.InitRewaredVideo(); }
        }

        public void InitBanner()
        {
            Debug.Log("ADxEvent::InitBanner()");

            #region AD id 만 초기화 ->  이벤트 전부 AD /Event ADx/Event Manager/ Event Admob 으로 이동
            // MoPub용도
            MoPub.LoadBannerPluginsForAdUnits(new[] { bannerID });

            // Event 등록 (19.04.26 - moPub에서 bFailedLoadEvent 와 onAdFailedEvent 를 합쳤음)
            MoPubManager.OnAdLoadedEvent += this.onAdLoadedEvent;
            MoPubManager.OnAdFailedEvent += this.onAdFailedEvent;
            #endregion
            _isInitBanner = true;
            // 로딩 완료 후 자동으로 광고 Open
            if (AutoPlayBanner)
                LoadBanner();
        }

        /** !배너광고! 미디어에서 프리로드 된 배너광고 Open */
        public bool IsLoadedBanner()
        {
            return _isLoadedBanner;
        }

        // 배너 코드 로딩한다.
        public bool LoadBanner()
        {
            if (!_isInitBanner) { return false; }
            if (_isLoadingBanner || IsLoadedBanner()) { return false; }

            Debug.Log("ADxEvent::LoadBanner()");
            _isLoadingBanner = true;
            MoPub.CreateBanner(this.bannerID, MoPubBase.AdPosition.TopCenter);

            return true;
        }
        public bool ShowBanner(bool isShow)
        {
            if (!IsLoadedBanner()) { return false; }
            Debug.Log($"ADxEvent::ShowBanner() - {isShow}");

            MoPub.ShowBanner(this.bannerID, isShow);

            return true;
        }

        // 배너 로드 완료 이벤트
        private void onAdLoadedEvent(string s,float f)
        {
            Debug.Log($"ADxEvent::onAdLoadedEvent() - s : {s}f : {f}");

            // 광고 로드 완료
            _isLoadingBanner = false;

            //광고 실행 준비 완료
            _isLoadedBanner = true;
        }

        private void onAdFailedEvent(string s1, string s2)
        {
            Debug.Log($"ADxEvent::onAdFailedEvent() - s1 : {s1}s2 : {s2}");

            // 배너 광고 실패 했기 때문에 재요청
            _isLoadingBanner = false;

        }

        public void InitInterstitial()
        {
            Debug.Log("ADxEvent::InitInterstitial()");

            // 19.06.26 - 주석, 19.04.25 - 전면광고 Caching (삭제시 interstitial 광고 초기화 실패함.)
            MoPub.LoadInterstitialPluginsForAdUnits(new[] { interstitialID });
            
           MoPubManager.OnInterstitialLoadedEvent += this.onInterstitialLoadedEvent;
            MoPubManager.OnInterstitialFailedEvent += this.onInterstitialFailedEvent;
            MoPubManager.OnInterstitialDismissedEvent += this.onInterstitialDismissedEvent;

            _isInitInterstitial = true;
            LoadInterstitial();
        }
        public bool IsLoadedInterstitial()
        {
            return _isLoadedInterstitial;
        }

        // 전면 로딩 완료 처리 (but; 이벤트 로딩 완료 되었는지 꼭 체크를 해줘야함!!(isLoadedInterstitial) 로딩되기전에 무조건 글로벌 true임.x) 
        public bool LoadInterstitial()
        {
            if (!_isInitInterstitial)
                return false;

            if (_isLoadingInterstitial || IsLoadedInterstitial()) { return false; }

            Debug.Log("ADxEvent::LoadInterstitial()");
            MoPub.RequestInterstitialAd(this.interstitialID, string.Empty, string.Empty);

            return true;
        }
        public bool ShowInterstitial(Action<string> callback)
        {
            if (!IsLoadedInterstitial()) { return false; }
            Debug.Log("ADxEvent::ShowInterstitial()");

            // 1. 외부에서 들어온 call back이 있다면 로컬에 셋팅 ---> 결국은 광고 퇴~~~장 할때 콜백으로 이보상은 됐수다. 해줘야함.
            if (null == callback)
            {
                callback = OnFinishinterstitialForInternal;
            }
            this.cbFinishinterstitial = callback;

            // 광고 오픈
            MoPub.ShowInterstitialAd(this.interstitialID);

            _isLoadingInterstitial = false;

            // 플래그 초기화
            _isLoadedInterstitial = false;

            return true;
        }

        // 전면광고 종료시 콜백 받기 위해
        private void OnFinishinterstitialForInternal(string err)
        {
            if (err == string.Empty) { return; }

            Debug.Log($"ADxEvent::OnFinishinterstitialForInternal() - {err}");
        }

        public void onInterstitialLoadedEvent(string s)
        {
            Debug.Log($"ADxEvent::onInterstitialLoadedEvent() - s : { s}");

            _isLoadingInterstitial = false;
            _isLoadedInterstitial = true;
        }

        public void onInterstitialFailedEvent(string s1, string s2)
        {
            Debug.Log($"ADxEvent::onInterstitialFailedEvent() - s1 : {s1}s2 : {s2}");

            _isLoadingInterstitial = false;

            // 전면광고 실패로 으로 바로 실패로 넘어감...(미디어에서는 콜백 없을때 페이드아웃/인으로 대처한다.)
            if (null != cbFinishinterstitial)
            {
                cbFinishinterstitial("Failed to Load..");
                cbFinishinterstitial = null;
            }
        }

        public void onInterstitialDismissedEvent(string s)
        {
            Debug.Log($"ADxEvent::onInterstitialDismissedEvent() - s : {s}");

            _isLoadingInterstitial = false;
            _isLoadedInterstitial = false;
            intertitialFinishSuccess = true;
        }

        /// <summary>
        /// 보상형 광고(RewardedVideo)
        /// </summary>
        #region 매번 생성하던 Video لl아에서 Singletone Instance 형태로 변경 인프라팀 공통사항
        public void InitRewaredVideo()
        {
            Debug.Log("ADxEvent::InitRewaredVideo()");

            // initialize AdMob
            MobileAds.Initialize(appID);

            // 보상형 비디오 초기화, 18.10.11 moPub 으로 보상형을 사용할수 있음(배너, 인터스ㅓ셜) 이지만 지금은 보상형만 admob 으로 광고 탈부착
            _rewardedVideo = RewardBasedVideoAd.Instance;

            // event
            _rewardedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            _rewardedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            _rewardedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            _rewardedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            _rewardedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            _rewardedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            _rewardedVideo.OnAdLeavingApplication += ADxEvent.HandleRewardBasedVideoLeftApplication;

            // 동적으로 생성된것 - 광고 선언
            _isInitRewaredVideo = true;

            LoadRewarededVideo();
        }
        public bool IsLoadedRewaredVideo()
        {
            return _isLoadedRewaredVideo;
        }
        public bool LoadRewarededVideo()
        {
            if (!_isInitRewaredVideo)
                return false;

            if (_isLoadingRewaredVideo || IsLoadedRewaredVideo()) { return false; }

            Debug.Log($"ADxEvent::LoadRewarededVideo() - State:{ADXGDPRManager.GetConsentState()}");
            /*
	[G-DPR] : “거부” 또는 “동의안함” 옵션을 선택한 경우 GoogleMobileAds, PlayServicesMobileAdsClient instance의 setNetworkExtrasBundle메소드를 호출하여 어드벡시블과 구글광고 네트워크의 개인정보보호 기능을 설정합니다 BUNDLE AdMobAdapter.BUNDLE_NPA 
	따라서 GDPR을 다음과 같이 설정        
			1.이용자의 “동의” 또는 “동의다시하기” 선택하였을 시 : 구글 서버로 자동 광고 요청
			2.이용자의 “거부” 또는 “동의안함” 선택하였을 시 : AdRequest.Builder().AddExtra("npa", "1") 옵션을 사용해서 구글 서버로 비개인적인 광고 요청
            */
            if (ADXGDPRManager.GetConsentState() == GDPRState.Decline)
            {
                AdRequest request = new AdRequest.Builder()
                                                .AddExtra("npa", "1")
                                                .Build();

                _rewardedVideo.LoadAd(request, this.rewardID);
            }
            else
            {
                AdRequest request = new AdRequest.Builder().Build();
                _rewardedVideo.LoadAd(request, this.rewardID);
            }
            return true;
        }

        public bool ShowRewaredVideo(Action<string> callback)
        {
            Debug.Log("ADxEvent::ShowRewaredVideo()");
            if (!IsLoadedRewaredVideo()) { return false; }

            // 광고 오픈 - 광고 종료시 이벤트 db요청 코드
            this.cbFinishRewaredVideo = callback;

            _rewardedVideo.Show();

            //광고 실행 되었으면 다시 false 선언
            _isLoadedRewaredVideo = false;
            _isLoadingRewaredVideo = false;

            return true;
        }

        public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
        {
            Debug.Log($"ADxEvent::HandleRewardBasedVideoLoaded event received: {_rewardedVideo.MediationAdapterClassName()}");

            _isLoadingRewaredVideo = false;

            _isLoadedRewaredVideo = true;
        }
        public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Debug.Log($"ADxEvent::HandleRewardBasedVideoFailedToLoad event received with message: {args.Message}");

            _isLoadingRewaredVideo = false;

            // 콜백이 있는 경우만 리로드 해서 의도하지 않게 두번 콜 되는것을 방지(의도하지 않게 광고 보기 선택창 뜨는걸 방지)
            if (null != cbFinishRewaredVideo)
            {
                cbFinishRewaredVideo("Failed..");
                cbFinishRewaredVideo = null;

                this.rewardVideoClosed = false;
                this.rewardVideoFinishSuccess = false;
            }
        }

        private void HandleRewardBasedVideoOpened(object sender, EventArgs args)
        {
            Debug.Log("ADxEvent::HandleRewardBasedVideoOpened event received");

        }
        private void HandleRewardBasedVideoStarted(object sender, EventArgs args)
        {
            Debug.Log("ADxEvent::HandleRewardBasedVideoStarted event received");

        }
        private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
        {
            Debug.Log("ADxEvent::HandleRewardBasedVideoClosed event received");
            this.rewardVideoClosed = true;
        }
        private void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            string type = args.Type;
            double amount = args.Amount;

            Debug.Log($"ADxEvent::HandleRewardBasedVideoRewarded event received for {amount.ToString()} {type}");

            //보상 완료 되었으니 다시 선언
            _isLoadedRewaredVideo = false;
            this.rewardVideoFinishSuccess = true;
        }

        public static void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
        {
            Debug.Log("ADxEvent::HandleRewardBasedVideoLeftApplication event received");
        }
        #endregion
        // 앱이 Pause 될때 보상형 광고 처리 함(진입시 배너에 먹통 현상 수정)
        void OnApplicationPause(bool focus)
        {
            bool isSuccess = true;

            if (focus) { return; }
            Debug.Log("ADxEvent::OnApplicationPause() - Focus Called");

            // 2. 로컬 콜백 처리
            // 2.1 전면광고(Interstitial)
            if (null != this.cbFinishinterstitial)
            {
                if (intertitialFinishSuccess)
                {
                    cbFinishinterstitial(string.Empty);
                }
                else
                {
                    cbFinishinterstitial("Failed Interstitial");
                }

                _isLoadingInterstitial = false;
                _isLoadedInterstitial = false;

                cbFinishinterstitial = null;
                LoadInterstitial();
            }

            // 2.2 보상형
            if (null != this.cbFinishRewaredVideo)
            {
                if ((rewardVideoClosed = true && isSuccess == rewardVideoFinishSuccess))
                {
                    Debug.Log("Reward AD Finished!!");
                    cbFinishRewaredVideo(string.Empty);
                }
                else
                {
                    Debug.Log("Reward AD Failed!!");
                    cbFinishRewaredVideo("Failed: rewardVideo is gone");
                }

                cbFinishRewaredVideo = null;

                // 팝업 띄우고 재시도 했을때 HandleRewardBasedVideoClosed 이벤트가 두번 걸리게 방지
                rewardVideoClosed = false;
                rewardVideoFinishSuccess = false;

                LoadRewarededVideo();
            }
            else if ((rewardVideoClosed = true && isSuccess == rewardVideoFinishSuccess))
            {
                cbFinishRewaredVideo = null;

                rewardVideoClosed = false;
                rewardVideoFinishSuccess = false;
            }
        }
    }
}
