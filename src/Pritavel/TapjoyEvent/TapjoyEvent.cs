using System.Text;
using System.Collections.Generic;
using UnityEngine;
using TapjoyUnity;

namespace Pritavel.TapjoyEvent
{
    /// <summary>
    /// Singleton that wires Tapjoy connection and placement callbacks once and owns one TJPlacement
    /// per configured PlacementInfo, keyed by the enum name as a string.
    /// </summary>
    public class TapjoyEvent : MonoBehaviour 
    {
        public static TapjoyEvent Instance { get; private set; }
        private static TapjoyEvent instance = null;

        [System.Serializable]
        public class PlacementInfo
        {
            public PlacementName name;
            public bool isReload;
        }

        public enum PlacementName
        {
            None = 0,
            CompleteW01,
            CompleteW02,
        }

        public enum FunnelType
        {
            AppLaunch = 0,
            WorldStart,
            WorldFinish,
            WorldComplete,
        }

        public enum GamePlayType
        {
            PlayAnyStart = 0,
            PlayAnyOops,
            PlayAnyComplete,
            Upgrade,
            BuyCharacter,
            GoldGetPlayNormal,
            GoldGetPlayAd,
            GoldGetLoginNormal,
            GoldGetLoginAd,
            GoldGetFreeAd,
            AdContinue,
            AdUpgrade,
        }

        const long DEFAULT_VALUE = 0;

        const string PID = "com.pritavel.zombiebricks.vc001";
        const string currency = "USD";

        [SerializeField]
        [Header("Event")]
        string funnelName = "Funnel";
        [SerializeField] string gameplayName = "GamePlay";

        [SerializeField]
        [Header("Placement")]
        List<PlacementInfo> listPlacementInfo;
        public Dictionary<string, TJPlacement> _dicPlacement = new Dictionary<string, TJPlacement>();

        bool _isInitTapjoy;

		#region Interface
        void Awake()
        {
            // The first instance wins and survives scene loads; any later copy destroys its whole
            // GameObject before Init, so callbacks are never subscribed twice.
            if(Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(this.gameObject);
                return;
            }

            DontDestroyOnLoad(this.gameObject);

            Init();
        }

        void Init()
        {
            Debug.Log("TapjoyEvent::Init()");
            if(_isInitTapjoy==false)
            {
                Tapjoy.OnConnectSuccess += HandleConnectSuccess;    // Connection Callbacks
                Tapjoy.OnConnectFailure += HandleConnectFailure;

                // Placements Callbacks
                TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
                TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
                TJPlacement.OnContentReady += HandlePlacementContentReady;
                TJPlacement.OnContentShow += HandlePlacementContentShow;
                TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;

                // Two entries with the same PlacementName make Dictionary.Add throw, so each name
                // may appear only once in the list.
                for (int i = 0; i < listPlacementInfo.Count; ++i)
                {
                    string name = listPlacementInfo[i].name.ToString();

                    Debug.Log("TapjoyEvent::Init() - Placement: " + name);

                    // Placements are only created here; content is requested later in
                    // LoadPlacements once the connection succeeds.
                    _dicPlacement.Add(name, TJPlacement.CreatePlacement(name));
                }

                _isInitTapjoy = true;
            }
        }

        public void HandleConnectSuccess()
        {
            Debug.Log("Tapjoy Connect Success");

            // Content requests need a live connection, so placements are loaded from the success
            // callback rather than from Init.
            LoadPlacements();
        }

        public void HandleConnectFailure()
        {
            Debug.Log("Tapjoy Connect Fail");
        }

        /// <summary>
        /// The caller's name goes into the log only, so a skipped call can be traced to where it
        /// came from.
        /// </summary>
        public bool IsConnected(string callFunctionName)
        {
            if (!Tapjoy.IsConnected)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("TapjoyEvent::{0} - Not connected to Tapjoy", callFunctionName);
                Debug.Log(sb.ToString());
                return false;
            }

            return true;
        }

        // GamePlay
        // PlayAnyStart - Shows the number of times the game was played and, together with the Funnel data, indicates which level of the game the player played. (e.g., if they begin Level 2, then begin Level 3, there would be 1 PlayAnyStart with 2 corresponding WorldStart and 1 WorldComplete.)
        public void TrackGamePlayAnyStart(int worldNum)
        {
            Tapjoy.TrackEvent(gameplayName, GamePlayType.PlayAnyStart.ToString(), worldNum.ToString());
            Debug.Log("TrackEvent::GamePlay - " + GamePlayType.PlayAnyStart);
        }

        // PlayAnyOops - Shows the number of times the game was left before completion.
        public void TrackGamePlayAnyFinish(int worldNum)
        {
            Tapjoy.TrackEvent(gameplayName, GamePlayType.PlayAnyOops.ToString(), worldNum.ToString());
            Debug.Log("TrackEvent::GamePlay - " + GamePlayType.PlayAnyOops);
        }

        // PlayAnyComplete - Shows the number of times the game was completed by the player.
        public void TrackGamePlayAnyComplete(int worldNum, int goldEarned, int pointEarned)
        {
            // Parameter order is category, name, parameter1, parameter2, then up to two named
            // values; parameter2 is null because the gold and points go in as the named values.
            Tapjoy.TrackEvent(gameplayName, GamePlayType.PlayAnyComplete.ToString(), worldNum.ToString(), null, "GoldEarned", goldEarned, "PointEarned", pointEarned);
            Debug.LogFormat("TrackEvent::GamePlay - {0}, GoldEarned : {1}, PointEarned : {2}", 
                GamePlayType.PlayAnyComplete, goldEarned, pointEarned);
        }

        // Upgrade - Shows the number of times a player upgrades an item, shows the upgraded item, shows the item's new level, and the total amount of gold spent each time that item is upgraded.
        public void TrackGamePlayUpgrade(string skillName, int nextLevel, int goldSpent)
        {
            Tapjoy.TrackEvent(gameplayName, GamePlayType.Upgrade.ToString(), skillName, nextLevel.ToString(), "GoldSpent", goldSpent);
        }

        public void TrackBuyCharacter(int playerID, int goldSpent)
        {
            string skillName = TableLanguage.Instance.GetDataByID(playerID).english;
            // This sends the Upgrade event name with the character's English name as the item and
            // no level, so character purchases show up among upgrades in the reports.
            Tapjoy.TrackEvent(gameplayName, GamePlayType.Upgrade.ToString(), skillName, null, "GoldSpent", goldSpent);
        }

        public void TrackGoldGet(int amount, GamePlayType gamePlayType)
        {
            // The event name is whichever GamePlayType is passed, so any enum value can be sent
            // here and not only the GoldGet ones.
            Tapjoy.TrackEvent(gameplayName, gamePlayType.ToString(), null, null, "Amount", amount);
        }

        public void TrackAdContinue(int worldNum)
        {
            Tapjoy.TrackEvent(gameplayName, GamePlayType.AdContinue.ToString(), worldNum.ToString());
        }

        // Funnel
        // WorldStart / WorldComplete / WorldFinish - indicates at which level of the game the player dropped off. For example, if 100 players begin the game, and WorldStart 100 is received, but only 10 WorldComplete 10 results are received, then 90 players did not finish the game. But where within the game’s progress did they stopped? WorldStart 100 / WorldComplete 90 may indicate the dropoff occurred sometime after World 90 but less than World 100, and WorldStart 10 / WorldComplete 10 may indicate that the dropoff occurred sometime after well into World 10. The placement of these values within the channel graph also indicates the trendline of dropoffs (is it decreasing or increasing).
        public void TrackFunnel(int worldNum, FunnelType funnelType)
        {
            StringBuilder sb = new StringBuilder();

            // An unlisted FunnelType leaves the builder empty, and an event with an empty name is
            // still sent.
            switch (funnelType)
            {
                case FunnelType.AppLaunch:
                    sb.AppendFormat("AppLaunch");
                    break;
                case FunnelType.WorldComplete:
                    // World 3 gives "W03Complete"; world 123 gives "W123Complete", because D2 sets
                    // a minimum width and does not cut digits.
                    sb.AppendFormat("W{0:D2}Complete", worldNum);   // 0-padded two-digit integer
                    break;
                case FunnelType.WorldFinish:
                    sb.AppendFormat("W{0:D2}Oops", worldNum);
                    break;
                case FunnelType.WorldStart:
                    sb.AppendFormat("W{0:D2}Start", worldNum);
                    break;
            }
            Tapjoy.TrackEvent(funnelName, sb.ToString());
            Debug.LogFormat("TrackEvent::Funnel - {0}", sb.ToString());
        }

        // Achievement World&Score
        // W{Stage}{Score}K for High scorers > example : W09Score15K
        public void TrackAchieveWorldScore(int worldNum, int score)
        {
            StringBuilder sb = new StringBuilder();
            // Score is written as given, so world 9 with score 15 gives "W09Score15K"; the caller
            // must pass the score already counted in thousands.
            sb.AppendFormat("W{0:D2}Score{1:D2}K", worldNum, score);
            Tapjoy.TrackEvent(funnelName, sb.ToString());
        }

        // Cohort
        private void CohortUserLevel(int level)
        {
            Tapjoy.SetUserLevel(level);
        }

        // Tapjoy Placement Event
        public void HandlePlacementRequestSuccess(TJPlacement placement)
        {
            Debug.Log("TapjoyEvent::HandlePlacementRequestSuccess() - placement: " + placement.GetName());
        }
        
        public void HandlePlacementRequestFailure(TJPlacement placement, string error)
        {
            Debug.Log("TapjoyEvent::HandlePlacementRequestFailure() - error: " + error);
        }
        
        public void HandlePlacementContentReady(TJPlacement placement)
        {
            Debug.Log("TapjoyEvent::HandlePlacementContentReady() - placement: " + placement.GetName());
        }
        
        public void HandlePlacementContentShow(TJPlacement placement)
        {
            Debug.Log("TapjoyEvent::HandlePlacementContentShow() - placement: " + placement.GetName());
        }
        
        public void HandlePlacementContentDismiss(TJPlacement placement)
        {
            Debug.Log("TapjoyEvent::HandlePlacementContentDismiss() - placement: " + placement.GetName());

            string name = placement.GetName();

            // Dismiss events for placements not made by this object are ignored.
            if (!_dicPlacement.ContainsKey(name))
            {
                return;
            }

            // 플레이스먼트 정보 가져오기
            PlacementInfo info = GetPlacementInfo(name);

            // 리로드 ? 플레이스 먼트 request content : 무시
            if (info.isReload == true)
            {
                placement.RequestContent();
            }
        }

        void LoadPlacements()
        {
            if (!IsConnected("LoadPlacements()"))
            {
                return;
            }

            foreach (KeyValuePair<string, TJPlacement> pair in _dicPlacement)
            {
                // Load Content
                pair.Value.RequestContent();
            }
        }

        PlacementInfo GetPlacementInfo(string name)
        {
            for (int i = 0; i < listPlacementInfo.Count; ++i)
            {
                if (listPlacementInfo[i].name.ToString() == name)
                {
                    return listPlacementInfo[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true only when content was shown; it returns false when not connected, when the
        /// name is unknown, or when content is not both cached and ready.
        /// </summary>
        public bool ShowPlacement(PlacementName eName)
        {
            string name = eName.ToString();

            if (!IsConnected("ShowPlacement() - name: " + name))
            {
                return false;
            }

            if (!_dicPlacement.ContainsKey(name))
            {
                return false;
            }

            // 해당 placementContent 가져옴
            TJPlacement placement = _dicPlacement[name];

            // content가 캐시되어있고 준비되었는지 확인
            if (placement.IsContentAvailable() && placement.IsContentReady())
            {
                // 광고 보여줌
                placement.ShowContent();

                return true;
            }

            return false;   // 광고콘텐츠 없으면 노티 표시안함
        }

        // Revenue
        public void TrackPurchase(double price)
        {
            // Every purchase goes under one fixed product id and USD, whatever was bought, so
            // price is the only value that changes per call.
            Tapjoy.TrackPurchase(PID, currency, price, null);

            Debug.LogFormat("TrackPurchase - spent {0} for {1}", price, PID);
        }

		#endregion
    }
}
