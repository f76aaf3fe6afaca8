/*
 * Forwards each BELNELIO call to the static method of the same name on a Java class named by the
 * package name, passing its arguments in the same order through AndroidJavaClass.CallStatic. The
 * getters hand back whatever string the Java side returns. Login and Pay return nothing here:
 * their results arrive later as messages sent to the root object. The guest UUID request is the
 * one call that never reaches Java.
 */
using UnityEngine;
namespace zenderix.unity3d
{
    internal class BELNELIOAndroid :BELNELIO  {
        AndroidJavaClass m_javaClass = null;

        /// <summary>
        /// The constructor runs InitSDK, so m_javaClass is set before any other member is used;
        /// every override below dereferences it.
        /// </summary>
        public BELNELIOAndroid(string strPackageName)
        {
            InitSDK(strPackageName);
        }

        /// <summary>
        /// A second call replaces the handle, and every later call then goes to the new package's
        /// class.
        /// </summary>
        public override void InitSDK(string strPackageName)
        {
            m_javaClass = new AndroidJavaClass(strPackageName);
        }

        /// <summary>
        /// Nothing comes back from this call; the login answer arrives later as a LoginCallBack
        /// message to the root object.
        /// </summary>
        public override void Login(string strLogin = "")
        {
            m_javaClass.CallStatic("Login", strLogin);
        }

        public override void Restore(bool isSandBox)
        {
            m_javaClass.CallStatic("Restore", isSandBox);
        }

        public override void RestoreProductID(string strProductID)
        {
            m_javaClass.CallStatic("RestoreProductID", strProductID);
        }

        /// <summary>
        /// All five strings are passed positionally. strServerParam is sent even when it is left at
        /// its empty default.
        /// </summary>
        public override void Pay(string strOrder,string strJson,string strCustom, string strParam, string strServerParam = "")
        {
            m_javaClass.CallStatic("Pay", strOrder, strJson, strCustom, strParam, strServerParam);
        }

        public override void PayFinishSuc(string strProductID, string strSerialnumber)
        {
            m_javaClass.CallStatic("PayFinishSuc", strProductID, strSerialnumber);
        }

        public override string GetDeviceID()
        {
            return m_javaClass.CallStatic<string>("GetDeviceID");
        }

        public override string GetDeviceModel()
        {
            return m_javaClass.CallStatic<string>("GetDeviceModel");
        }

        public override string GetDeviceOS()
        {
            return m_javaClass.CallStatic<string>("GetDeviceOS");
        }

        public override string GetChannelLabel()
        {
            return m_javaClass.CallStatic<string>("GetChannelLabel");
        }

        public override void Logout()
        {
            m_javaClass.CallStatic("Logout");
        }

        public override void CreatRole(string strJson)
        {
            m_javaClass.CallStatic("CreatRole", strJson);
        }

        public override void EnterGame(string strJson)
        {
            m_javaClass.CallStatic("EnterGame", strJson);
        }

        public override void GameUpdeteLevel(string strJson)
        {
            m_javaClass.CallStatic("GameUpdeteLevel", strJson);
        }

        public override void GameUpdateRoleName(string strJson)
        {
            m_javaClass.CallStatic("GameUpdateRoleName", strJson);
        }

        public override void ExitGame()
        {
            m_javaClass.CallStatic("ExitGame");
        }

        //游客账号本地生成，如原生SDK一样回调
        public override void GetGuestUUIDByGuid(string Guid)
        {
            // SendMessage runs GuestUUIDCallBack before this method returns, so the answer comes
            // synchronously. The Guid argument is not read.
            ZendeRixTools.Instance.GetGameobjectRoot().SendMessage("GuestUUIDCallBack", ZendeRixTools.Instance.GetGuestLoginIDByGuid() + ";0");
        }

        public override void CustomerService(int nType)
        {
            m_javaClass.CallStatic("CustomerService", nType);
        }
		
	   public override void ShowGuestWarnDialog()
       {
            m_javaClass.CallStatic("ShowGuestWarnDialog");
       }
	}
}
