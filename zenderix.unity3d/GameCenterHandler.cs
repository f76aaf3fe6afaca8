/*
 * Bridges Game Center sign-in state to BELNELIOMgr.HandleAuthenticated. StartLogin reports success
 * at once when Unity's Social.localUser is already authenticated; otherwise it calls the native
 * _AuthenticatedCheckRes_IOS. AuthenticatedCheckRes turns a string result of "1" or anything else
 * into the same success or failure report. UILogin instead asks Unity to authenticate, allowing
 * three attempts per process before it reports failure directly.
 */
using UnityEngine;
using System.Runtime.InteropServices;
namespace zenderix.unity3d
{
    public class GameCenterHandler {
        #region Plugins_iOS

        /// <summary>
        /// Native functions linked into the app binary itself, which is what the "__Internal"
        /// library name selects.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void _AuthenticatedCheckRes_IOS();

        [DllImport("__Internal")]
        private static extern void _GoGamecenter_IOS();

        #endregion

        private static GameCenterHandler _instance = null;

        /// <summary>
        /// Static and not reset by this class, so the count of UILogin attempts lasts for the whole
        /// process; after three attempts, UILogin reports failure without asking again.
        /// </summary>
        private static int m_gameCenterTryTime = 0;     //GameCenter 登录尝试次数

        public static GameCenterHandler Instance {
            get { 
                if (_instance == null) {
                    _instance = new GameCenterHandler ();
                }
                return _instance; 
            }
        }

        private GameCenterHandler () {
        }

        public void StartLogin () {   //  GameCenter 游戏启动时登录
            if (UnityEngine.Social.localUser.authenticated) {
                BELNELIOMgr.Instance.HandleAuthenticated (true);
            } else {
                _AuthenticatedCheckRes_IOS ();
            }
        }

        public void UILogin () {   //  GameCenter 在登录界面上进行授权并登录
            if (UnityEngine.Social.localUser.authenticated) {
                BELNELIOMgr.Instance.HandleAuthenticated (true);
            } else {
                if (m_gameCenterTryTime < 3) {
                    // The counter rises before Authenticate is requested, so an attempt counts
                    // even if its callback never arrives.
                    m_gameCenterTryTime++;
                    UnityEngine.Social.localUser.Authenticate ((bool suc) => {
                        BELNELIOMgr.Instance.HandleAuthenticated (suc);
                    });
                } else {
                    BELNELIOMgr.Instance.HandleAuthenticated (false);
                }
            }
        }

        #region iOS Callback

        /// <summary>
        /// GameCenter 登录检测回调  1/0
        /// </summary>
        public void AuthenticatedCheckRes (string res) {
            // Any value other than exactly "1", including null, is treated as failure.
            if (res == "1") {
                BELNELIOMgr.Instance.HandleAuthenticated (true);
                BELNELIOEncrypte.DebugLog ("GameCenter  AuthenticatedCheckRes success ，请在设置里面登录GameCenter账号");
            } else {
                BELNELIOMgr.Instance.HandleAuthenticated (false);
                BELNELIOEncrypte.DebugLog ("GameCenter  AuthenticatedCheckRes false ，请在设置里面登录GameCenter账号");
            }
        }

        #endregion
    }
}
