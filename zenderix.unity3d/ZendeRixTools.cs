/*
 * Supports the SDK by reading the channel configuration file GameData.cf from StreamingAssets into
 * a cached list of GameData entries. The file is decrypted through BELNELIOEncrypte unless the
 * caller says otherwise. One entry is then selected by type into a key/value dictionary, and
 * request URLs are built from its base address plus accumulated name/value parameters. Calls must
 * follow this order: UpdateGameDataConfigByType sets the base address, CleanTokenStructData
 * empties the parameters, UpdateGameDataInfoToken adds each one, and GetCurHttpInfoByType
 * assembles the URL. The ZendeRixRoot GameObject created on first Instance access hosts the HTTP
 * coroutines and pumps CHttp every frame. The guest ID and login type are kept in PlayerPrefs
 * across runs.
 */
using System.Text;
using System.Security.Cryptography;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
namespace zenderix.unity3d
{
    #region GameData Data
    /// <summary>
    /// One query-string parameter; GetParams renders it as "&amp;name=value" with only the value
    /// URL-escaped, for example ("id", "a&amp;b") gives "&amp;id=a%26b".
    /// </summary>
    internal class TokenStruct {
        public string m_strName = "";
        public string m_strValue = "";

        public TokenStruct(string strName,string strValue) {
            m_strName = strName;
            m_strValue = strValue;
        }
        
        public string GetParams()
        {
            return string.Format("&{0}={1}", m_strName, WWW.EscapeURL(m_strValue));
		}
    }
    //TORTADOR json data
    internal class ListBELNELIOGameData {
        /// <summary>
        /// The field name must match the top-level JSON key "BELNELIO" for JsonMapper.ToObject to
        /// fill it.
        /// </summary>
        public List<GameData> BELNELIO = new List<GameData>();
    }
    //TORTADOR json data
    internal class GameData {
        /// <summary>
        /// LitJson fills these fields by matching JSON property names exactly, so renaming one
        /// stops it loading; each field defaults to an empty string.
        /// </summary>
        public string GameID = "";
        public string type = "";
        public string PackageName = "";
        public string Https = "";
        public string Https_Debug = "";
        public string LoginChannelID = "";
        public string PayChannelID = "";

        public string cch_id = "";
        public string app_id = "";
        public string md_id = "";
    };
    /// <summary>
    /// One key per GameData field, used to index m_DictGameData; Config_Max is a sentinel that
    /// GetGameDataConfigByType answers with an empty string.
    /// </summary>
    internal enum GameDataConfig {
        eGameID =0,
        eType,
        ePackageName,
        eHttps,
        eHttps_Debug,
        eLoginChannel,
        ePayChannel,
        eCch_id,
        eApp_id,
        eMd_id,

        Config_Max,
    };
    #endregion

    #region Token Data
    //token传输种类
    internal enum HttpType
    {
        /// <summary>
        /// Values start at 1; GetCurHttpInfoByType maps each one to a URL path.
        /// </summary>
        m_nLogin = 1,     //登录token
        m_nCreateOrder,   //创建订单
        m_nPayInfo,       //支付信息
        m_nBind,           //账号绑定操作
        m_unBind,            //账号解绑操作
        m_productid,
        m_productlist,
    };

    #endregion

    #region ZendeRixTools
    internal class ZendeRixTools : MonoBehaviour {

        #region Instance variables
        static ZendeRixTools _Instance = null;
        const string m_strCallBack = "ZendeRixRoot";     //回调Object名称

        /// <summary>
        /// First access creates a GameObject, names it m_strCallBack, attaches this component and
        /// marks the object DontDestroyOnLoad, so Update and the coroutines keep running across
        /// scene loads; Unity requires this to happen on the main thread.
        /// </summary>
        public static ZendeRixTools Instance {
            get {
                if (_Instance == null) {

                    //initialize.
                    GameObject objgb = new GameObject ();
                    objgb.name = m_strCallBack;
                    m_objGameObject = objgb;
                    _Instance = m_objGameObject.AddComponent<ZendeRixTools> ();
					DontDestroyOnLoad(m_objGameObject);
                }

                return _Instance;
            }
        }
        #endregion

        #region Token 的所有数据
        /// <summary>
        /// Parameters for the next request URL, kept in insertion order; only CleanTokenStructData
        /// empties the list.
        /// </summary>
        List<TokenStruct> m_listTokenData = new List<TokenStruct>();

        #endregion

        #region GameData 数据
        /// <summary>
        /// Fields of the currently selected GameData entry, keyed by GameDataConfig;
        /// m_strGameDataConfig records which type filled them, so selecting the same type again is
        /// skipped.
        /// </summary>
        Dictionary<GameDataConfig,string > m_DictGameData  = new Dictionary<GameDataConfig, string>(); 
        string m_strGameDataConfig = null;
        /// <summary>
        /// Cache of parsed GameData.cf entries; once the list is non-empty, the file is not read
        /// again.
        /// </summary>
        List<GameData> m_listBELNELIOGameData = new List<GameData>();
        #endregion

        #region Json 数据
        static GameObject m_objGameObject = null;      //全局游戏对象
        static ListBELNELIOGameData m_lsBELNELIOGameData = new ListBELNELIOGameData();   //zendeRix Data整体
        #endregion

        //返回 root游戏对象 （使用时，采用这个函数）
        public GameObject GetGameobjectRoot () {
            if (m_objGameObject == null) {
                Debug.LogError ("ZendeRix:m_objGameObject==null");
            }
            return m_objGameObject;
        }
        #region HTTP   Function
        public delegate void ReadWWW (string strText);

        /// <summary>
        /// Runs every frame on the root object to drive CHttp, whose callbacks HttpCoroutine waits
        /// on.
        /// </summary>
        public void Update () {
            CHttp.Update ();
        }

        /// <summary>
        /// Polls about once a frame until the request finishes or 10 seconds of real time pass; on
        /// timeout or any WWW error the callback receives "-1", otherwise it receives the response
        /// text. Time is read again after the loop, so a download that finishes right at the limit
        /// still reports "-1".
        /// </summary>
        IEnumerator WWWCoroutine (string strUrl, ReadWWW cb, WWWForm from = null) {
            float fStartTimes = Time.realtimeSinceStartup;
            //此处采用WWW进行处理
            WWW wwwInfo;
            if (from == null) {
                wwwInfo = new WWW (strUrl);
            } else {
                wwwInfo = new WWW (strUrl, from);
            }

            // Wait until downloaded
            while ((!wwwInfo.isDone) && (Time.realtimeSinceStartup - fStartTimes) < 10) {
                yield return new WaitForSeconds (Time.deltaTime);
            } if ((Time.realtimeSinceStartup - fStartTimes) >= 10) {
                cb ("-1");
            } else {
                if (string.IsNullOrEmpty (wwwInfo.error)) {
                    cb (wwwInfo.text);
                } else {
                    Debug.LogError ("ZendeRix:wwwInfo.error:" + wwwInfo.error);
                    cb ("-1");
                }
            }
        }
        #endregion

        /// <summary>
        /// Passes a timeout of 10000 to CHttp, then waits; the callback fires only after CHttp
        /// delivers a non-empty string, and an empty or null reply leaves the coroutine polling.
        /// </summary>
        IEnumerator HttpCoroutine (string url, ReadWWW cb) {
            string returnStr = "";
            CHttp.CHttpRequest (url, (string str) => {
                returnStr = str;
            }, 10000);

            while (string.IsNullOrEmpty (returnStr)) {
                yield return new WaitForSeconds (Time.deltaTime);
            }

            cb (returnStr);
        }
        /// <summary>
        /// Runs HttpCoroutine (CHttp) rather than WWWCoroutine; with a null callback, an error is
        /// logged and no request is made.
        /// </summary>
        public void StartWWWW (string strUrl, ReadWWW cb) {
            if (cb == null) {
                Debug.LogError ("ZendeRix:www回调为null");
                return;
            }
            this.StartCoroutine(HttpCoroutine(strUrl, cb));
        }


        #region BELNELIO Data
        //获取GameData列表
        public List<GameData> GetBELNELIOGameDataList (bool isEntryConfig = true) {
            // Returns the cached list once loaded, so isEntryConfig matters only on the first
            // successful load.
            if(m_listBELNELIOGameData.Count > 0){
                return m_listBELNELIOGameData;
            }

            string strPath = Application.streamingAssetsPath + "/GameData.cf";
            // ReadFile yields null when the file is absent or when the Android request reports an
            // error.
            byte[] bytes = ReadFile (strPath);
            if (isEntryConfig) {
                bytes = BELNELIOEncrypte.Decrypte (bytes, 4);
            }
            string strJson = Encoding.UTF8.GetString (bytes);

            BELNELIOEncrypte.DebugLog ("ZendeRix:GameData.cf:" + strJson);
            // Replaces both the static wrapper and the instance list; the returned list is the
            // cached object itself, so changes a caller makes to it affect later lookups.
            m_lsBELNELIOGameData = JsonMapper.ToObject<ListBELNELIOGameData> (strJson);
            m_listBELNELIOGameData = m_lsBELNELIOGameData.BELNELIO;
            return m_listBELNELIOGameData;
        }
        #endregion


        /// <summary>
        /// For null, empty or "auto" the first entry is returned, which throws
        /// ArgumentOutOfRangeException if the file held no entries; otherwise the first entry whose
        /// type matches exactly is returned, else a fresh GameData with every field empty.
        /// </summary>
        public GameData GetBELNELIOGameDataInfoByType (string strType) {
            GameData gdata = new GameData ();
            if (m_listBELNELIOGameData.Count == 0) {
                GetBELNELIOGameDataList ();
            }
            //1,如果没有配置，默认渠道
            if (string.IsNullOrEmpty (strType) || strType == "auto") {
                return m_listBELNELIOGameData [0];
            }

            for (int i = 0; i < m_listBELNELIOGameData.Count; i++) {
                if (strType == m_listBELNELIOGameData [i].type) {
                    return m_listBELNELIOGameData [i];
                }
            }
            return gdata;
        }
        /// <summary>
        ///配置文件中，列出类型列表
        /// </summary>
        /// <returns>The BELNELIO channel label.类型列表</returns>
        public List<string> GetBELNELIOChannelLabel () {
            // Types are listed in file order, with duplicates kept.
            List<string> listStr = new List<string>();
            if (m_listBELNELIOGameData.Count == 0) {
                GetBELNELIOGameDataList ();
            }
            for (int i = 0; i < m_listBELNELIOGameData.Count; i++) {
                listStr.Add (m_listBELNELIOGameData [i].type);
            }
            return listStr;

        }

        /// <summary>
        /// Scans the types in file order and returns the first one that is google, gamecenter or
        /// facebook. Whenever the entry just checked is none of these, it records the first entry's
        /// type, so with no match the result is the first listed type, and with an empty list the
        /// result stays empty. Example: ["guest","facebook"] gives "facebook", while
        /// ["guest","yyb"] gives "guest".
        /// </summary>
        public string GetBELNELIOChannelLabelKey () {
            string strChannel = "";
            //获取实际包含的登录方式
            List<string> listStr = GetBELNELIOChannelLabel ();
            for (int i = 0; i < listStr.Count; i++) {
                if (listStr [i] == BELNELIOPlatform.Instance.GetPlatfromName (ePlatformChannel.google)) {
                    strChannel = BELNELIOPlatform.Instance.GetPlatfromName (ePlatformChannel.google);
                    break;
                }
                if (listStr [i] == BELNELIOPlatform.Instance.GetPlatfromName (ePlatformChannel.gamecenter)) {
                    strChannel = BELNELIOPlatform.Instance.GetPlatfromName (ePlatformChannel.gamecenter);
                    break;
                }
                if (listStr [i] == BELNELIOPlatform.Instance.GetPlatfromName (ePlatformChannel.facebook)) {
                    strChannel = BELNELIOPlatform.Instance.GetPlatfromName (ePlatformChannel.facebook);
                    break;
                }
                strChannel = listStr [0];
            }
            BELNELIOEncrypte.DebugLog ("EZSDK渠道:" + strChannel);
            return strChannel;
        }
        /// <summary>
        /// On Android, StreamingAssets files sit inside the APK, where File.Exists cannot see them,
        /// so the existence check is bypassed and the file is fetched through WWW; the empty while
        /// loop blocks the calling thread until that request finishes. On other platforms the file
        /// is read from disk.
        /// </summary>
        public byte[] ReadFile (string strPath) {
            byte[] bytes = null;
            if (File.Exists (strPath) || Application.platform == RuntimePlatform.Android) {
                if (Application.platform == RuntimePlatform.Android) {
                    WWW www = new WWW (strPath);
                    while (!www.isDone) {
                    }

                    if (string.IsNullOrEmpty (www.error)) {
                        bytes = www.bytes;
                    }

                    www.Dispose ();
                }
                else {
                    //using会自动关闭流
                    using (Stream OpenFile = File.OpenRead (strPath)) {
                        bytes = new Byte[OpenFile.Length];
                        OpenFile.Read (bytes, 0, bytes.Length);
                        OpenFile.Close ();
                        OpenFile.Dispose ();
                    }
                }

            } else {
                BELNELIOEncrypte.DebugLog ("BELNELIO:GameData配置文件不存在");
            }

            return bytes;
        }

        /// <summary>
        /// Reuses an existing component of type T on gb and adds one only when none is present, so
        /// repeated calls don't stack duplicates.
        /// </summary>
        public T GetOrAddComponent<T> (GameObject gb) where T : Component {
            T component = gb.GetComponent<T> ();
            if (component == null) {
                component = gb.AddComponent<T> ();
            }

            return component;
        }


        #region Token

        /// <summary>
        /// Must run before the parameters for a new request are added, otherwise the previous
        /// request's parameters are appended again.
        /// </summary>
        public void CleanTokenStructData () {
            //初始化token
            if (m_listTokenData.Count > 0) {
                m_listTokenData.Clear ();
            }
        }

        public List<TokenStruct> GetCurTokenDataList () {
            return m_listTokenData;
        }
        /// <summary>
        /// A null value is logged and stored as an empty string, which GetCurHttpInfoByType then
        /// leaves out of the URL; duplicate names are all kept and all emitted.
        /// </summary>
        public void UpdateGameDataInfoToken (string strName, object strValue) {
            string strData = "";
            if (strValue == null) {
                Debug.LogError ("BELNELIOToken:" + strName+"Value"+"为空");
                strData = "";
            } else {
                strData = strValue.ToString ();
            }
            m_listTokenData.Add (new TokenStruct (strName, strData));
        }

        /// <summary>
        /// The base address comes from the selected GameData entry, using Https_Debug when debug
        /// logging is on, so UpdateGameDataConfigByType must have run first; an unrecognised type
        /// adds no path. Example: base "X", m_nLogin, and parameters a=1 and b="" give
        /// "X/login?&amp;a=1".
        /// </summary>
        public string GetCurHttpInfoByType (HttpType type) {

            string strHeader = "";
            string strHttps = "";
            if (BELNELIOEncrypte.IsShowDebugLog ()) {
                strHttps = GetGameDataConfigByType (GameDataConfig.eHttps_Debug);
            } else {
                strHttps = GetGameDataConfigByType (GameDataConfig.eHttps);
            }

            if (type == HttpType.m_nLogin) {
                strHeader = "/login?";
            } else if (type == HttpType.m_nCreateOrder) {
                strHeader = "/pay/create_order?";
            } else if (type == HttpType.m_nPayInfo) {
                strHeader = "/pay/verify?";
            } else if (type == HttpType.m_nBind) {
                strHeader = "/bind?";
            } else if (type == HttpType.m_unBind) {
                strHeader = "/unbind?";
            } else if (type == HttpType.m_productid) {
                strHeader = "/pay/product_id?";
            } else if (type == HttpType.m_productlist)
            {
                strHeader = "/pay/product_list?";
            }

            strHeader = strHttps + strHeader;

            //URL拼接
            List<TokenStruct> listToken = GetCurTokenDataList ();
            for (int i = 0; i < listToken.Count; i++) {
                TokenStruct t = listToken [i];
                if (!string.IsNullOrEmpty (t.m_strValue)) {
                    strHeader += t.GetParams ();
                }
            }
                                
            BELNELIOEncrypte.DebugLog ("Http=="+strHeader);
            return strHeader;
        }
        #endregion

        #region GameData MD5Code
        /// <summary>
        /// 更新当前登录类型所有配置数据（eType）
        /// </summary>
        public void UpdateGameDataConfigByType (string strType) {
            GameData  gb= GetBELNELIOGameDataInfoByType(strType);
            if(gb == null){
                BELNELIOEncrypte.DebugLog("配置信息出错，没有该登录类型");
                return;
            }
            //一样的类型不再更新
            if(strType == m_strGameDataConfig || strType.Equals(m_strGameDataConfig)){
                return;
            }
            m_strGameDataConfig = strType;

            //重新初始化
            m_DictGameData.Clear();
            m_DictGameData.Add(GameDataConfig.eGameID,gb.GameID);
            m_DictGameData.Add(GameDataConfig.eType,gb.type);
            m_DictGameData.Add(GameDataConfig.ePackageName,gb.PackageName);
            m_DictGameData.Add(GameDataConfig.eHttps,gb.Https);
            m_DictGameData.Add(GameDataConfig.eHttps_Debug,gb.Https_Debug);
            m_DictGameData.Add(GameDataConfig.eLoginChannel,gb.LoginChannelID);
            m_DictGameData.Add(GameDataConfig.ePayChannel,gb.PayChannelID);
            m_DictGameData.Add ( GameDataConfig.eCch_id,gb.cch_id);
            m_DictGameData.Add ( GameDataConfig.eApp_id,gb.app_id );
            m_DictGameData.Add (GameDataConfig.eMd_id, gb.md_id);
        }
        /// <summary>
        /// Returns an empty string for Config_Max, and for any key not loaded yet (before
        /// UpdateGameDataConfigByType has run); only the second case is logged.
        /// </summary>
        public string GetGameDataConfigByType (GameDataConfig eType) {
            string strData = "";
            if(eType == GameDataConfig.Config_Max){
                return strData;
            }

            if(!m_DictGameData.ContainsKey(eType)){
                BELNELIOEncrypte.DebugLog("配置信息出错，没有配置这个字段类型:"+eType);
                return strData;
            }

            strData = m_DictGameData[eType];
            return strData;
        }
        #endregion

        #region 公共静态函数
        //判断当前的json 数据是否存在key值
        public static bool isJsonDataContainskey (JsonData info, string key) {
            // Returns false for null input, for JSON that is not an object, or for a missing key,
            // and logs the missing key; the check relies on LitJson's JsonData implementing
            // IDictionary.
            bool result = false;
            if (info == null) {
                return false;
            }

            if (!info.IsObject) {
                return false;   //不是字典类型
            }

            System.Collections.IDictionary dictionary = info as System.Collections.IDictionary;
            if (dictionary == null) {
                return false;
            }

            if (dictionary.Contains (key)) {
                result = true;
            } else {
                BELNELIOEncrypte.DebugLog("Json不包含key值：" + key);
            }

            return result;
        }
        #endregion

		#region Get Guest ID


		//Guid 游客身份Id 获取 （使用 deviceUuid）
		public string GetGuestLoginIDByGuid(){
			//1，本地查找是否保存登录账号
			string strUUID = PlayerPrefs.GetString("BELNELIO_GusetID");
			BELNELIOEncrypte.DebugLog("ZendeRix:本地保存账号=="+strUUID);
			// On the first call nothing is stored, so an ID is generated (the Android device ID,
			// or a new GUID on other platforms) and saved; later calls return the same value until
			// PlayerPrefs is cleared.
			if(string.IsNullOrEmpty(strUUID)){
                if (Application.platform == RuntimePlatform.Android) {
                    strUUID = GetAndroidGuestID();
                } else {
                    strUUID = System.Guid.NewGuid().ToString();
                }
                SetGuestLoginIDByGuid(strUUID);
            }
		
			return strUUID;
		}
		public void SetGuestLoginIDByGuid(string strUUID){
			PlayerPrefs.SetString("BELNELIO_GusetID",strUUID);
		}


        public void SetPlayerLoginType(string strType)
        {
            PlayerPrefs.SetString("BELNELIO_LoginType", strType);
        }

        public string GetPlayerLoginType()
        {
            // PlayerPrefs.GetString returns an empty string when nothing has been saved under the
            // key.
            string strLoginType= PlayerPrefs.GetString("BELNELIO_LoginType");
            BELNELIOEncrypte.DebugLog("当前玩家的登录模式:::ZendeRix:strLoginType" + strLoginType);
            return strLoginType;
        }

        public void ResetPlayerLoginType()
        {
			// Stores the auto code "0" rather than deleting the key.
			PlayerPrefs.SetString("BELNELIO_LoginType", BELNELIOParam.m_strLoginAuto);
        }

        public string GetPlayerFinishChooseLogin(string strLogin)
        {
            // Only the auto code is resolved against the saved login type, and an empty saved
            // value falls back to auto; any other code passes through unchanged. Example: "0" with
            // "6" saved gives "6", and "4" gives "4".
            string _strLogin = "";
            if (strLogin == BELNELIOParam.m_strLoginAuto)
            {
                _strLogin = GetPlayerLoginType();
                BELNELIOEncrypte.DebugLog("ZendeRix:strFinishType" + _strLogin);

                if (string.IsNullOrEmpty(_strLogin))
                {
                    BELNELIOEncrypte.DebugLog("ZendeRix:strFinishType1111");
                    _strLogin = BELNELIOParam.m_strLoginAuto;
                }
            }
            else
            {
                BELNELIOEncrypte.DebugLog("ZendeRix:玩家自主选择登录方式");
                _strLogin = strLogin;
            }
            return _strLogin;
        }

        #endregion

        #region MD5
        //MD5加密字符串
        public string GetMD5Hash(string strInput) {
            // Empty input short-circuits to an empty string; any other input is hashed.
            if (strInput == "") {
                return "";
            }
            MD5 mD5 = new MD5CryptoServiceProvider ();
			byte[] hash =mD5.ComputeHash(Encoding.Default.GetBytes(strInput));
			StringBuilder sBuilder = new  StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
				// "x2" writes two lowercase hex digits per byte, so the 16-byte MD5 digest becomes
				// 32 characters.
				sBuilder.Append(hash[i].ToString ("x2"));
            }
			return sBuilder.ToString();
        }

        #endregion

        #region Android Guest Id
        /// <summary>
        /// Tries three sources in order: TelephonyManager.getDeviceId; then Settings.Secure
        /// ANDROID_ID when that result is empty or the call threw; then the wlan0 MAC address with
        /// its colons removed. If the MAC file cannot be read, the placeholder default stays
        /// unchanged, matches deviceId, and a new GUID is used instead.
        /// </summary>
        public string GetAndroidGuestID()
        {
            string deviceUUID = "";

			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass clsContext = new AndroidJavaClass("android.content.Context");
            string strTELEPHONY_SERVICE = clsContext.GetStatic<string>("TELEPHONY_SERVICE");
			AndroidJavaObject objService = 
				context.Call<AndroidJavaObject>("getSystemService",strTELEPHONY_SERVICE);
            bool isException = false;
			try {
                // getDeviceId can throw, for example without the phone-state permission; the
                // exception is caught so the fallback runs.
                deviceUUID = objService.Call<string>("getDeviceId");
            }catch(Exception){
                isException = true;
            }

            if(string.IsNullOrEmpty(deviceUUID) || isException){
                AndroidJavaClass clsSetting = new AndroidJavaClass("android.provider.Settings$Secure");
                string strAndroidId = clsSetting.GetStatic<string>("ANDROID_ID");
				AndroidJavaObject objResolver = context.Call<AndroidJavaObject>("getContentResolver");
                deviceUUID = clsSetting.CallStatic<string>("getString",objResolver,strAndroidId);
            }

			if (string.IsNullOrEmpty(deviceUUID))
			{
				string deviceId1 = "00000000000000000000000000000000";
				string deviceId = deviceId1;
				try
				{
					StreamReader sr = new StreamReader("/sys/class/net/wlan0/address");
					deviceId1 = sr.ReadLine();
					sr.Close();
				}
				catch (Exception)
				{
				}
				
				deviceUUID = deviceId1.Replace(":", "");
				if (deviceId.Equals(deviceUUID))
				{
					deviceUUID = System.Guid.NewGuid().ToString();
				}
			}
            return deviceUUID;
        }

        #endregion
    };
    #endregion
}
