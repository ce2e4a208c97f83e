/*
 * Wraps Google Play Games sign-in, achievements and leaderboards behind one persistent Unity
 * object. Awake keeps only the first instance, and Start builds the Play Games configuration,
 * activates it as Unity's Social backend and can sign in right away. The show and load methods
 * check IsAuthenticated first; when not signed in they call SignIn and do their work only inside
 * its success callback, otherwise reporting "Authenticate fail". String callbacks get string.Empty
 * on success. Report methods call PlayGamesPlatform.Instance directly, with no sign-in check.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Pritavel.SocialUtility
{
    public class MultiPlatformSocial : MonoBehaviour
    {
        public static MultiPlatformSocial Instance { get; private set; } = null;
        private static MultiPlatformSocial instance = null;

        #region Inspector Property
        /// <summary>
        /// When true, Start adds saved-games support to the Play Games configuration.
        /// </summary>
        [SerializeField]
        private bool isEnableSave;

        /// <summary>
        /// When true, Start signs in as soon as the platform is activated.
        /// </summary>
        [SerializeField]
        private bool isAutoSignIn = true;
        #endregion

        /// <summary>
        /// Reads Unity's Social.localUser, which is backed by Play Games only after Activate has
        /// run in Start.
        /// </summary>
        public bool IsAuthenticated => Social.localUser.authenticated;

        private void Awake()
        {
            // Both static fields point to the first instance; any later copy destroys its whole
            // GameObject and returns before DontDestroyOnLoad and before anything else in Awake.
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
        }

        private void Start()
        {
            // InitializeInstance has to run before Activate so this configuration is the one in
            // effect, and SignIn depends on Activate having made Play Games the Social provider.
            PlayGamesClientConfiguration config;
            if (isEnableSave)
            {
                config = new PlayGamesClientConfiguration.Builder()
                    .EnableSavedGames()
                    .Build();
            }
            else
            {
                config = new PlayGamesClientConfiguration.Builder()
                    .Build();
            }

            // Google Play Games - Custom 서브클래스 초기화 및 사용 설정
            PlayGamesPlatform.InitializeInstance(config);
            // Play Games plugin logging is on in every build, not only debug ones.
            PlayGamesPlatform.DebugLogEnabled = true;
            // PlayGamesPlatform을 Unity의 ISocialPlatform으로 활성화 (로컬시점 보관용)
            PlayGamesPlatform.Activate();

            if (isAutoSignIn)
            {
                SignIn();
            }
        }

        // 로그인
        public void SignIn(Action<bool> callback = null)
        {
            // The callback is optional; with null, authentication still runs and its result is
            // only logged.
            Debug.Log($"MultiPlatformSocial::SignIn()");
            // authenticate user:
            Social.localUser.Authenticate((bool success) => {
                Debug.Log($"MultiPlatformSocial::SignIn() success: {success}");
                if (null != callback)
                {
                    callback(success);
                }
            });
        }

        // Google 로그아웃 IOS는안씀
        public void SignOut()
        {
            PlayGamesPlatform.Instance.SignOut();
        }

        #region Achievement
        public void LoadAchievements(Action<string, IAchievement[]> callback)
        {
            if (!IsAuthenticated)
            {
                // Achievements load only after a successful sign-in; on failure the callback gets
                // an error string and a null array. The callback itself is never null-checked
                // here, so it must be given.
                SignIn((bool success) => {
                    if (success)
                    {
                        Social.LoadAchievements((IAchievement[] achievements) => { callback(string.Empty, achievements); });
                    }
                    else
                    {
                        callback("Authenticate fail", null);
                    }
                });
            }
            else
            {
                // load achievement
                Social.LoadAchievements((IAchievement[] achievements) => { callback(string.Empty, achievements); });
            }
        }

        public void ReportAchievementProgress(string achievementID, float progressPercent, Action<bool> callback = null)
        {
            // Forwards straight to Play Games with no authentication check; the callback may be
            // null.
            PlayGamesPlatform.Instance.ReportProgress(achievementID, progressPercent, callback);
        }

        public void ShowAchievementUI(Action<string> callback = null)
        {
            if (!IsAuthenticated)
            {
                SignIn((bool success) => {
                    if (success)
                    {
                        Social.ShowAchievementsUI();
                        // The callback fires right after the UI is requested, not when the player
                        // closes it.
                        if (null != callback) { callback(string.Empty); }
                    }
                    else
                    {
                        if (null != callback) { callback("Authenticate fail"); }
                    }
                });
            }
            else
            {
                Social.ShowAchievementsUI();
                if(null != callback) { callback(string.Empty); }
            }
        }
        #endregion

        #region Leaderboard
        public void ReportLeaderboardScore(string leaderboardID, int score, Action<bool> callback = null)
        {
            // The int score is widened to long for the Play Games call; the wrapper lambda lets
            // callback be null.
            PlayGamesPlatform.Instance.ReportScore((long)score, leaderboardID, (bool success) => {
                if (null != callback) { callback(success); }
            });
        }

        public void ShowLeaderboardUI(Action<string> callback = null)
        {
            if (!IsAuthenticated)
            {
                SignIn((bool success) => {
                    if (success)
                    {
                        Social.ShowLeaderboardUI();
                        if (null != callback) { callback(string.Empty); }
                    }
                    else
                    {
                        if (null != callback) { callback("Authenticate fail"); }
                    }
                });
            }
            else
            {
                Social.ShowLeaderboardUI();
                if (null != callback) { callback(string.Empty); }
            }
        }

        /// <summary>
        /// Opens a single leaderboard by ID through Play Games instead of the all-leaderboards
        /// Social UI.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardID, Action<string> callback = null)
        {
            if (!IsAuthenticated)
            {
                SignIn((bool success) => {
                    if (success)
                    {
                        ShowLeaderboardUIEachPlatform(leaderboardID);
                        if (null != callback) { callback(string.Empty); }
                    }
                    else
                    {
                        if (null != callback) { callback("Authenticate fail"); }
                    }
                });
            }
            else
            {

                // Show Leaderboard UI 
                ShowLeaderboardUIEachPlatform(leaderboardID);
                if (null != callback) { callback(string.Empty); }
            }
        }

        /// <summary>
        /// Every path that shows one leaderboard goes through here.
        /// </summary>
        private void ShowLeaderboardUIEachPlatform(string leaderboardID)
        {
            // Show Leaderboard UI 
            PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
        }
        #endregion
    }
}
