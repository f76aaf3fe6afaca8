/*
 * Implements BELNELIO with an empty body in every override. The void methods do nothing, and the
 * device ID, model, OS and channel-label queries each return an empty string. The constructor
 * forwards the package name to InitSDK, which is also empty, so constructing an instance sets up
 * no state. Calls such as Login, Pay or Restore on this type therefore trigger no result and no
 * callback.
 */
using System.Runtime.InteropServices;
using System;
namespace zenderix.unity3d
{
    internal class EZSDKiOS :BELNELIO  {
        /// <summary>
        /// InitSDK is virtual and is called from the constructor; the override here ignores the
        /// package name.
        /// </summary>
        public EZSDKiOS(string strPackageName)
        {
            InitSDK(strPackageName);
        }

        public override void InitSDK(string strPackageName)
        {
        }

        /// <summary>
        /// strLogin defaults to an empty string and is not read here.
        /// </summary>
        public override void Login(string strLogin = "")
        {
        }

        public override void Restore(bool isSandBox)
        {
        }

        public override void RestoreProductID(string strProductID)
        {
        }

        public override void Pay(string strOrder,string strJson,string strCustom, string strParam, string strServerParam = "")
        {
        }

        public override void PayFinishSuc(string strProductID, string strSerialnumber)
        {
        }

        /// <summary>
        /// Returns an empty string rather than null, so callers can concatenate or compare the
        /// result without a null check.
        /// </summary>
        public override string GetDeviceID()
        {
           
            return "";
        }

        public override string GetDeviceModel()
        {
            
            return "";
        }

        public override string GetDeviceOS()
        {
            
            return "";
        }

        public override string GetChannelLabel()
        {
            
            return "";
        }

        public override void Logout()
        {
           
        }

        public override void CreatRole(string strJson)
        {
        }

        public override void EnterGame(string strJson)
        {
        }

        public override void GameUpdeteLevel(string strJson)
        {
        }

        public override void GameUpdateRoleName(string strJson)
        {
        }

        public override void ExitGame()
        {
        }

        public override void GetGuestUUIDByGuid(string strGuid)
        {
        }

        public override void CustomerService(int nType)
        {
        }
		
	   public override void ShowGuestWarnDialog()
       {

       }
	}
}
