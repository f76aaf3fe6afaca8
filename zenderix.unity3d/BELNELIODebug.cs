/*
 * Implements every BELNELIO member as a log line through BELNELIOEncrypte.DebugLog, with nothing
 * sent to a native side. As a result, Login, Pay and Restore never trigger a callback. The getters
 * return empty strings, except the device ID, which is the locally generated guest login ID. The
 * guest UUID request is the only call that sends a message back, and it answers at once with the
 * same text format the Android class uses.
 */
namespace zenderix.unity3d
{
    //debug渠道：没有原生SDK，调试登录由BELNELIOMgr直接处理
    internal class BELNELIODebug :BELNELIO  {
        public override void InitSDK(string strPackageName)
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:InitSDK " + strPackageName);
        }

        /// <summary>
        /// Only logs the call. No LoginCallBack follows, so no login answer comes from this class.
        /// </summary>
        public override void Login(string strLogin = "")
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:Login " + strLogin);
        }

        public override void Restore(bool isSandBox)
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:Restore " + isSandBox);
        }

        public override void RestoreProductID(string strProductID)
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:RestoreProductID " + strProductID);
        }

        public override void Pay(string strOrder,string strJson,string strCustom, string strParam, string strServerParam = "")
        {
            // The arguments are joined with ';' only to build the log text; nothing else happens
            // with them.
            BELNELIOEncrypte.DebugLog("BELNELIODebug:Pay " + strOrder + ";" + strJson + ";" + strCustom + ";" + strParam + ";" + strServerParam);
        }

        public override void PayFinishSuc(string strProductID, string strSerialnumber)
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:PayFinishSuc " + strProductID + ";" + strSerialnumber);
        }

        public override string GetDeviceID()
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:GetDeviceID");
            // Returns the same value that GetGuestUUIDByGuid sends back, so in this channel the
            // device ID and the guest ID match.
            return ZendeRixTools.Instance.GetGuestLoginIDByGuid();
        }

        public override string GetDeviceModel()
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:GetDeviceModel");
            // Model, OS and channel label are all empty here. Callers get "" rather than null.
            return "";
        }

        public override string GetDeviceOS()
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:GetDeviceOS");
            return "";
        }

        public override string GetChannelLabel()
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:GetChannelLabel");
            return "";
        }

        public override void Logout()
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:Logout");
        }

        public override void CreatRole(string strJson)
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:CreatRole " + strJson);
        }

        public override void EnterGame(string strJson)
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:EnterGame " + strJson);
        }

        public override void GameUpdeteLevel(string strJson)
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:GameUpdeteLevel " + strJson);
        }

        public override void GameUpdateRoleName(string strJson)
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:GameUpdateRoleName " + strJson);
        }

        public override void ExitGame()
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:ExitGame");
        }

        //游客账号本地生成，如原生SDK一样回调
        public override void GetGuestUUIDByGuid(string Guid)
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:GetGuestUUIDByGuid " + Guid);
            // The Guid is only logged. The reply is "<guest id>;0", delivered to GuestUUIDCallBack
            // before this method returns.
            ZendeRixTools.Instance.GetGameobjectRoot().SendMessage("GuestUUIDCallBack", ZendeRixTools.Instance.GetGuestLoginIDByGuid() + ";0");
        }

        public override void CustomerService(int nType)
        {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:CustomerService " + nType);
        }
		
	   public override void ShowGuestWarnDialog()
       {
            BELNELIOEncrypte.DebugLog("BELNELIODebug:ShowGuestWarnDialog");
       }
	}
}
