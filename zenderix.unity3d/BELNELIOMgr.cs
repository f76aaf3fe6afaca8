/*
 * Manages the game's account login, account binding, purchases, purchase restores and role
 * reporting. It does this by passing requests to a platform-specific object held in m_BELNELIO and
 * then checking that object's semicolon-separated result strings against HTTP endpoints chosen by
 * ZendeRixTools. InitBELNELIO must run before any other call, because it picks the config and
 * creates m_BELNELIO. Login, binding and unbinding all share LoginCallBack, and the
 * m_eHttpCallBack field decides which user callback gets the outcome. Each server request first
 * clears and restages ZendeRixTools' token data, then calls StartWWWW; a response of "-1" is
 * treated as a timeout.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

namespace zenderix.unity3d{
  /// <summary>
  /// Unity component that keeps the session state (SDK version, open IDs, tokens, current order ID,
  /// login type) shared between the login, pay and restore flows, plus the user callbacks those
  /// flows report to.
  /// </summary>
  public class BELNELIOMgr : MonoBehaviour {

  private static BELNELIOMgr _instance = null;
  /// <summary>
  /// Lazily created singleton: the first access adds this component to the root GameObject supplied
  /// by ZendeRixTools, and later accesses return that same component.
  /// </summary>
  public static BELNELIOMgr Instance {
  get {
  if (BELNELIOMgr._instance == null) {
  UnityEngine.GameObject gameobjectRoot = ZendeRixTools.Instance.GetGameobjectRoot();
  BELNELIOMgr._instance = gameobjectRoot.AddComponent<BELNELIOMgr>();
  }

  return BELNELIOMgr._instance;
        }
  }

/// <summary>
/// Platform object that receives every SDK call. InitBELNELIO assigns it once; until then it is
/// null.
/// </summary>
BELNELIO m_BELNELIO = null;
  private string m_strOrderID = "";
  /// <summary>
  /// Starts as "2" and is overwritten by field 1 of each successful login string, so pay and
  /// restore requests send the version from the last login.
  /// </summary>
  private string m_strSDKVer = "2";
  private string m_strOpenID = "";
  private string m_strEZ_OpenID = "";
  private string m_strToken = "";
  private string m_strPlayerLoginType = "";
  private string m_strEzToken = "";
  /// <summary>
  /// Selects how LoginCallBack treats a result: as a plain login, a bind or an unbind. Login sets
  /// it to login mode, SetAccountBinding sets bind or unbind, and SetHttpType can set it from a
  /// number.
  /// </summary>
  private HttpType m_eHttpCallBack = HttpType.m_nLogin;
  private string m_strPayCallBackUrl = "";
  private string m_strUUID = "";
  private string m_strLoginType = "";
  /// <summary>
  /// When true, a guest login whose server reply has ezbind_num "1" is held back once so a warning
  /// dialog can be shown; it resets to true after any login result is delivered.
  /// </summary>
  private bool m_isShowGuestBind = true;
  /// <summary>
  /// Login result held back while the guest warning dialog is shown; GuestPlayNow delivers it
  /// later.
  /// </summary>
  private TortaDorTokenData m_infoTemp = null;
  public BELNELIOMgr.OnLoginCallBackHandler m_onLogin;
  public BELNELIOMgr.OnLoginBindAccount m_onSetAccountBind;
  public BELNELIOMgr.OnSwitchAccountCallBackHandler m_onSwitchAccount;
  public BELNELIOMgr.OnPayCallBackHandler m_onPay;

  /// <summary>
  /// Chooses the active GameData entry and creates the platform object. When no player login type
  /// is stored, the first configured entry is used; otherwise the entry that matches the stored
  /// type is used. The config update runs on every call, but the UUID and platform object are only
  /// created the first time.
  /// </summary>
  public void InitBELNELIO(bool isDebug = false, bool isEncryConfig = true)
  {
    BELNELIOEncrypte.SetIsShowDebugLog(isDebug);
    List<GameData> listBELNELIOGameData = ZendeRixTools.Instance.GetBELNELIOGameDataList(isEncryConfig);
    if (listBELNELIOGameData == null || listBELNELIOGameData.Count == 0)
      Debug.LogError("ZendeRix:GameData没有配置渠道信息");
    else {
      string playerLoginType = ZendeRixTools.Instance.GetPlayerLoginType();
      // An empty stored login type means no earlier login chose a channel, so the first GameData
      // entry is the default.
      if (string.IsNullOrEmpty(playerLoginType))
        ZendeRixTools.Instance.UpdateGameDataConfigByType(listBELNELIOGameData[0].type);
      else {
        string loginType = BELNELIOPlatform.Instance.GetGameDataKeyByLoginType(playerLoginType);
        GameData sdkGameDataInfoByType = ZendeRixTools.Instance.GetBELNELIOGameDataInfoByType(loginType);
        ZendeRixTools.Instance.UpdateGameDataConfigByType(sdkGameDataInfoByType.type);
      }
      string gameDataConfigByType = ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.ePackageName);
      // Later calls return here, so m_strUUID and m_BELNELIO stay as they were first set, even
      // though the active config above may have changed.
      if (this.m_BELNELIO != null)
        return;
      // The "N" format gives 32 hex digits with no hyphens. The same value is sent as "uuid" with
      // every login verification for the life of this component.
      this.m_strUUID = Guid.NewGuid().ToString("N");
      // The order matters: iPhone always gets the iOS object; otherwise a first entry of the debug
      // type gets the debug object; otherwise Android gets the Android object. On any other
      // platform with a non-debug first entry, m_BELNELIO stays null.
      if (Application.platform == RuntimePlatform.IPhonePlayer)
        this.m_BELNELIO = new EZSDKiOS(gameDataConfigByType + ".MainActivity");
      else if (listBELNELIOGameData.Count > 0 && listBELNELIOGameData[0].type == BELNELIOPlatform.Instance.GetGameDataKeyByLoginType(BELNELIOParam.m_strDebug))
        this.m_BELNELIO = new BELNELIODebug();
      else if (Application.platform == RuntimePlatform.Android)
        this.m_BELNELIO = new BELNELIOAndroid(gameDataConfigByType + ".MainActivity");
    }
  }

  /// <summary>
  /// Ignores its argument and opens the login UI through GameCenterHandler.
  /// </summary>
  public void HandleToLogin(string res)
  {
    GameCenterHandler.Instance.UILogin();
  }

  public void ResetPlayerLoginType()
  {
    ZendeRixTools.Instance.ResetPlayerLoginType();
  }

  /// <summary>
  /// Starts a login. The callbacks are stored and the mode is reset to login before validation, so
  /// even a rejected call replaces earlier callbacks. The caller's dictionary is changed in place:
  /// its Login_Type value is replaced by the resolved type.
  /// </summary>
  public void Login(BELNELIOMgr.OnLoginCallBackHandler onLogin, BELNELIOMgr.OnSwitchAccountCallBackHandler onSwitchAccount, Dictionary<eLoginInfo, string> DicLoginData, string strDebugOpenID = "")
  {
    this.m_onLogin = onLogin;
    this.m_onSwitchAccount = onSwitchAccount;
    this.m_eHttpCallBack = HttpType.m_nLogin;
    if (DicLoginData.Count <= 0)
    {
      Debug.LogError("ZendeRix:没有填入登录类型字段0.自动；1.QQ；2.WX；3.游客");
    }
    else
    {
      if (!DicLoginData.ContainsKey(eLoginInfo.Login_Type))
      {
        Debug.LogError("ZendeRix:没有填入登录类型字段Login_Type");
      }
      else
      {
        string login_Type = DicLoginData[eLoginInfo.Login_Type];
        // Maps the requested login type to the final chosen type, which then picks the GameData
        // config used for the server verification that follows.
        this.m_strPlayerLoginType = ZendeRixTools.Instance.GetPlayerFinishChooseLogin(login_Type);
        DicLoginData[eLoginInfo.Login_Type] = this.m_strPlayerLoginType;
        BELNELIOEncrypte.DebugLog("ZendeRix:登录类型" + this.m_strPlayerLoginType);
        string loginType = BELNELIOPlatform.Instance.GetGameDataKeyByLoginType(this.m_strPlayerLoginType);
        GameData sdkGameDataInfoByType = ZendeRixTools.Instance.GetBELNELIOGameDataInfoByType(loginType);
        ZendeRixTools.Instance.UpdateGameDataConfigByType(sdkGameDataInfoByType.type);
        // Debug logins skip the platform SDK. A fake result string "1;1;<openid>" goes straight to
        // LoginCallBack, which reads it as version "1", that open ID and an empty token, and then
        // verifies with the server as usual.
        if (this.m_strPlayerLoginType == BELNELIOParam.m_strDebug)
        {
          if (string.IsNullOrEmpty(strDebugOpenID))
          {
            Debug.LogError("ZendeRix:不要输入字符串为空的openid呗");
          }
          else
          {
            this.LoginCallBack("1;1;" + strDebugOpenID);
          }
        }
        else
        {
          // Each eLoginInfo key becomes a JSON property named by the enum member, so Login_Type is
          // written as "Login_Type".
          JsonData jsonData = new JsonData();
          string strLoginJson = "";
          if (DicLoginData.Count > 0)
          {
            foreach (eLoginInfo key in DicLoginData.Keys)
              jsonData[key.ToString()] = DicLoginData[key];
            strLoginJson = jsonData.ToJson();
          }
          BELNELIOEncrypte.DebugLog("ZendeRix:strLoginJson" + strLoginJson);
          // The platform object answers later with a result string handled by LoginCallBack.
          this.m_BELNELIO.Login(strLoginJson);
        }
      }
    }
  }

  /// <summary>
  /// Parses a login result string "status;ver;openid[;token[;param[;loginType]]]" and, on status
  /// "1", verifies it with the server. The result goes to m_onLogin in login mode or to
  /// m_onSetAccountBind in bind or unbind mode. For example, "1;1;abc;;;X" gives ver "1", openid
  /// "abc", an empty token and param, and login type X. Status values other than "0" and "1" are
  /// dropped without notice.
  /// </summary>
  private void LoginCallBack(string strInfo)
  {
    string[] strArray = strInfo.Split(';');
    BELNELIOEncrypte.DebugLog("strLogin长度：" + strArray.Length);
    TortaDorTokenData info = new TortaDorTokenData();
    BELNELIOBindAccount BindInfo = new BELNELIOBindAccount();
    // Status "0" means the SDK itself failed. In login mode with a login callback, that callback
    // is told. Otherwise the bind callback is told, but only in bind or unbind mode.
    if (strArray[0] == "0")
    {
      if (this.m_onLogin != null && this.m_eHttpCallBack == HttpType.m_nLogin)
      {
        info.m_eErrorCode = eResultInfo.Result_Login_SDK_Fail;
        info.m_strErrorInfo = "Cilent Login SDK Fail";
        Debug.LogError("ZendeRix:SDK登录失败" + strInfo);
        this.m_onLogin(info);
      }
      else
      {
        // Also reached in login mode when m_onLogin is null, and in that case nobody is notified.
        if ((this.m_eHttpCallBack != HttpType.m_nBind && this.m_eHttpCallBack != HttpType.m_unBind) || this.m_onSetAccountBind == null)
          return;
        BindInfo.m_eErrorCode = eResultInfo.Result_Login_SDK_Fail;
        BindInfo.m_strErrorInfo = "Cilent Login SDK Fail";
        Debug.LogError("ZendeRix:SDK登录失败" + strInfo);
        this.m_onSetAccountBind(BindInfo);
      }
    }
    else
    {
      // Split always returns at least one element, so strArray[0] exists even for an empty string.
      if (!(strArray[0] == "1"))
        return;
      // A success status still needs a version and an open ID, so fewer than three fields count as
      // a parameter error.
      if (strArray.Length < 3)
      {
        if (this.m_eHttpCallBack == HttpType.m_nLogin)
        {
          info.m_eErrorCode = eResultInfo.Result_SDK_Param;
          info.m_strErrorInfo = "SDK登录成功，SDK返回参数数量错误";
          Debug.LogError("ZendeRix:SDK登录成功，请至少返回3个参数" + strInfo);
          this.m_onLogin(info);
        }
        else
        {
          if (this.m_eHttpCallBack != HttpType.m_nBind && this.m_eHttpCallBack != HttpType.m_unBind)
            return;
          BindInfo.m_eErrorCode = eResultInfo.Result_SDK_Param;
          BindInfo.m_strErrorInfo = "SDK登录成功，SDK返回参数数量错误";
          Debug.LogError("ZendeRix:SDK登录失败" + strInfo);
          this.m_onSetAccountBind(BindInfo);
        }
      }
      else
      {
        string strToken = "";
        string strParam = "";
        string strEzToken = "";
        // Keeps the login type as it was before this result, so the bind-completion handler below
        // can restore it after field 5 overwrites it.
        string strLoginType = this.m_strLoginType;
        string strVer = strArray[1];
        string strOpenID = strArray[2];
        if (strArray.Length > 3)
          strToken = strArray[3];
        if (strArray.Length > 4)
          strParam = strArray[4];
        // A sixth field carries the login type the SDK actually used. It replaces the current type
        // and switches the GameData config before the verification request is built.
        if (strArray.Length > 5)
        {
          this.m_strLoginType = strArray[5];
          this.m_strPlayerLoginType = ZendeRixTools.Instance.GetPlayerFinishChooseLogin(this.m_strLoginType);
          BELNELIOEncrypte.DebugLog("ZendeRix:登录类型" + this.m_strPlayerLoginType);
          string loginType = BELNELIOPlatform.Instance.GetGameDataKeyByLoginType(this.m_strPlayerLoginType);
          BELNELIOEncrypte.DebugLog("ZendeRix:strconfig " + loginType);
          GameData sdkGameDataInfoByType = ZendeRixTools.Instance.GetBELNELIOGameDataInfoByType(loginType);
          BELNELIOEncrypte.DebugLog("ZendeRix:LoginChannelID:" + sdkGameDataInfoByType.LoginChannelID);
          BELNELIOEncrypte.DebugLog("ZendeRix:type:" + sdkGameDataInfoByType.type);
          ZendeRixTools.Instance.UpdateGameDataConfigByType(sdkGameDataInfoByType.type);
          BELNELIOEncrypte.DebugLog("ZendeRix:LoginChannelID2:" + sdkGameDataInfoByType.LoginChannelID);
          BELNELIOEncrypte.DebugLog("ZendeRix:type2:" + sdkGameDataInfoByType.type);
        }
        // The token field is kept for later order requests only in login mode, so a bind or unbind
        // does not replace the session token.
        this.m_strSDKVer = strVer;
        if (this.m_eHttpCallBack == HttpType.m_nLogin)
          this.m_strToken = strToken;
        // Bind and unbind requests send the ez_token from the last successful login; in login mode
        // ez_token is sent empty.
        if (this.m_eHttpCallBack == HttpType.m_nBind || this.m_eHttpCallBack == HttpType.m_unBind)
          strEzToken = this.m_strEzToken;
        // Restages the token data with the keys this verification needs. appid and channel are
        // read after the config switch above, so they reflect the new login type.
        ZendeRixTools.Instance.CleanTokenStructData();
        ZendeRixTools.Instance.UpdateGameDataInfoToken("appid", ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.eGameID));
        ZendeRixTools.Instance.UpdateGameDataInfoToken("channel", ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.eLoginChannel));
        ZendeRixTools.Instance.UpdateGameDataInfoToken("ver", strVer);
        ZendeRixTools.Instance.UpdateGameDataInfoToken("openid", strOpenID);
        ZendeRixTools.Instance.UpdateGameDataInfoToken("ez_token", strEzToken);
        ZendeRixTools.Instance.UpdateGameDataInfoToken("token", strToken);
        ZendeRixTools.Instance.UpdateGameDataInfoToken("uuid", this.m_strUUID);
        ZendeRixTools.Instance.UpdateGameDataInfoToken("channel_label", ZendeRixTools.Instance.GetBELNELIOChannelLabelKey());
        ZendeRixTools.Instance.UpdateGameDataInfoToken("param", strParam);
        BELNELIOEncrypte.DebugLog("ZendeRix:绑定当前的Token");
        // The URL depends on the mode, so login, bind and unbind each verify against their own
        // endpoint.
        string strUrl = ZendeRixTools.Instance.GetCurHttpInfoByType(this.m_eHttpCallBack);
        // Runs when the response arrives. The lambda captures info and BindInfo, so the values set
        // here end up on the same objects that are passed to the callbacks at the end.
        ZendeRixTools.Instance.StartWWWW(strUrl, strJsonData =>
        {
          // After a bind, the login type and config go back to what they were before the bound
          // account's result switched them, so the session keeps its original login channel.
          if (this.m_eHttpCallBack == HttpType.m_nBind)
          {
            BELNELIOEncrypte.DebugLog("ZendeRix:绑定完成 登录类型还原");
            this.m_strLoginType = strLoginType;
            this.m_strPlayerLoginType = ZendeRixTools.Instance.GetPlayerFinishChooseLogin(this.m_strLoginType);
            BELNELIOEncrypte.DebugLog("ZendeRix:登录类型" + this.m_strPlayerLoginType);
            string loginType = BELNELIOPlatform.Instance.GetGameDataKeyByLoginType(this.m_strPlayerLoginType);
            BELNELIOEncrypte.DebugLog("ZendeRix:strconfig " + loginType);
            GameData sdkGameDataInfoByType = ZendeRixTools.Instance.GetBELNELIOGameDataInfoByType(loginType);
            BELNELIOEncrypte.DebugLog("ZendeRix:LoginChannelID:" + sdkGameDataInfoByType.LoginChannelID);
            BELNELIOEncrypte.DebugLog("ZendeRix:type:" + sdkGameDataInfoByType.type);
            ZendeRixTools.Instance.UpdateGameDataConfigByType(sdkGameDataInfoByType.type);
            BELNELIOEncrypte.DebugLog("ZendeRix:LoginChannelID2:" + sdkGameDataInfoByType.LoginChannelID);
            BELNELIOEncrypte.DebugLog("ZendeRix:type2:" + sdkGameDataInfoByType.type);
          }
          // On a timeout, only the error fields are set; delivery still happens further down.
          if (strJsonData == "-1")
          {
            if (this.m_eHttpCallBack == HttpType.m_nLogin)
            {
              info.m_eErrorCode = eResultInfo.Result_SDK_Timeout;
              info.m_strErrorInfo = "验证连接超时";
              Debug.LogError("ZendeRix:登录SDK成功--验证连接超时" + strJsonData);
            }
            else if (this.m_eHttpCallBack == HttpType.m_nBind || this.m_eHttpCallBack == HttpType.m_unBind)
            {
              BindInfo.m_eErrorCode = eResultInfo.Result_SDK_Timeout;
              BindInfo.m_strErrorInfo = "验证连接超时";
              Debug.LogError("ZendeRix:登录SDK成功--验证连接超时" + strJsonData);
            }
          }
          else
          {
            try
            {
              JsonData jsonData = JsonMapper.ToObject(strJsonData);
              // Only a "result" equal to "success" counts as success. A missing key falls through
              // to the failure branches, where reading "result" can throw and land in the catch.
              if (ZendeRixTools.isJsonDataContainskey(jsonData, "result") && jsonData["result"].ToString() == "success")
              {
                if (this.m_eHttpCallBack == HttpType.m_nLogin)
                {
                  info.m_strChannel = jsonData["channel"].ToString();
                  info.m_strOpenID = jsonData["openid"].ToString();
                  info.m_strTortaDorOpenID = jsonData["ez_openid"].ToString();
                  info.m_strTortaDorToken = jsonData["ez_token"].ToString();
                  info.m_strTime = jsonData["ts"].ToString();
                  info.m_strKeyIndex = jsonData["key_index"].ToString();
                  info.m_eErrorCode = eResultInfo.Result_Success;
                  // ezbind_num is optional. It stays unset unless the server sends it, and it is
                  // checked below for guest interception.
                  if (ZendeRixTools.isJsonDataContainskey(jsonData, "ezbind_num"))
                    info.m_ezbindNum = jsonData["ezbind_num"].ToString();
                  this.m_strOpenID = info.m_strOpenID;
                  this.m_strEZ_OpenID = info.m_strTortaDorOpenID;
                  this.m_strEzToken = info.m_strTortaDorToken;
                  BELNELIOEncrypte.DebugLog("ZendeRix:登录SDK成功，返回EZToken");
                }
                else
                {
                  BindInfo.m_eErrorCode = eResultInfo.Result_Success;
                  BindInfo.m_strErrorInfo = this.m_eHttpCallBack.ToString() + "成功";
                }
                // Saves the login type for the next InitBELNELIO. After an unbind it is cleared at
                // once, so the next start falls back to the first configured GameData entry.
                ZendeRixTools.Instance.SetPlayerLoginType(this.m_strPlayerLoginType);
                if (this.m_eHttpCallBack == HttpType.m_unBind)
                  ZendeRixTools.Instance.SetPlayerLoginType("");
              }
              else if (this.m_eHttpCallBack == HttpType.m_nLogin)
              {
                info.m_eErrorCode = eResultInfo.Result_SDK_Server_Fail;
                info.m_strErrorInfo = jsonData["result"].ToString();
                Debug.LogError("ZendeRix:登录SDK成功，服务器验证返回失败" + strJsonData);
              }
              else if (this.m_eHttpCallBack == HttpType.m_nBind || this.m_eHttpCallBack == HttpType.m_unBind)
              {
                BindInfo.m_strErrorInfo = jsonData["result"].ToString();
                // "account has bind" is the only server reason given its own code; every other
                // reason is reported as a server failure with the raw text.
                if (BindInfo.m_strErrorInfo == "account has bind")
                  BindInfo.m_eErrorCode = eResultInfo.Result_Account_Has_Bind;
                else
                  BindInfo.m_eErrorCode = eResultInfo.Result_SDK_Server_Fail;
                BELNELIOEncrypte.DebugLog("ZendeRix:登录SDK成功，服务器验证返回绑定或解绑失败" + strJsonData);
              }
            }
            catch (Exception ex)
            {
              // Both result objects are marked as failed because the mode may be either; the
              // delivery code below still runs after the catch.
              info.m_eErrorCode = eResultInfo.Result_SDK_Server_Fail;
              BindInfo.m_eErrorCode = eResultInfo.Result_SDK_Server_Fail;
              Debug.LogError("ZendeRix:登录异常" + strJsonData + " 异常信息: " + ex.ToString());
            }
          }
          // A guest login whose account reports ezbind_num "1" is held back once. The result is
          // stored and a warning dialog is shown, and the flag is cleared so the next such result
          // is delivered normally.
          if (info.m_ezbindNum == "1" && this.m_strPlayerLoginType == BELNELIOParam.m_strLoginGuest && (this.m_eHttpCallBack == HttpType.m_nLogin && this.m_isShowGuestBind))
          {
            this.m_infoTemp = info;
            this.m_BELNELIO.ShowGuestWarnDialog();
            BELNELIOEncrypte.DebugLog("ZendeRix:绑定拦截" + strJsonData);
            this.m_isShowGuestBind = false;
          }
          else
          {
            // Any delivered result clears the stored one and re-arms the guest interception.
            this.m_infoTemp = null;
            this.m_isShowGuestBind = true;
            if (this.m_onLogin != null && this.m_eHttpCallBack == HttpType.m_nLogin)
            {
              BELNELIOEncrypte.DebugLog("ZendeRix:调用登录回调");
              this.m_onLogin(info);
            }
            else
            {
              // Reached in login mode with no login callback, or in a mode other than bind or
              // unbind; either way no callback runs.
              if (this.m_onSetAccountBind == null || this.m_eHttpCallBack != HttpType.m_nBind && this.m_eHttpCallBack != HttpType.m_unBind)
                return;
              BELNELIOEncrypte.DebugLog("ZendeRix:调用绑定回调");
              this.m_onSetAccountBind(BindInfo);
            }
          }
        });
      }
    }
  }

  /// <summary>
  /// Delivers the login result held by the guest warning interception, then clears it and re-arms
  /// the interception. It only acts in login mode with a login callback set, and passes m_infoTemp
  /// as stored, which is null when nothing was held back.
  /// </summary>
  public void GuestPlayNow()
  {
    if (this.m_onLogin != null && this.m_eHttpCallBack == HttpType.m_nLogin)
    {
      BELNELIOEncrypte.DebugLog("ZendeRix:游客立即玩");
      this.m_onLogin(this.m_infoTemp);
      this.m_infoTemp = null;
      this.m_isShowGuestBind = true;
    }
  }

  /// <summary>
  /// Asks the platform object to restore purchases. The callback URL is stored first because any
  /// order created during the restore sends it.
  /// </summary>
  public void Restore(bool isSandBox = false, string strCallBackUrl = "")
  {
    if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
      return;
    this.m_strPayCallBackUrl = strCallBackUrl;
    this.m_BELNELIO.Restore(isSandBox);
  }

  /// <summary>
  /// Handles a restore result "productId;serialNumber"; a single field gives the product ID with an
  /// empty serial. Only a google-labelled channel skips order creation.
  /// </summary>
  private void RestoreCallBack(string strRestoreInfo)
  {
    string[] strArray = strRestoreInfo.Split(';');

    string strProductID="";
    string strSerNumber="" ;

    // strArray[0] 商品ID
    //  strArray[1] 交易流水号
    if (strArray.Length >= 2)
    {
      strProductID = strArray[0];
      strSerNumber = strArray[1];
    }
    else if (strArray.Length >= 1)
    {
      strProductID = strArray[0];
    }
    // The channel counts as google if any configured channel label equals the google platform
    // name.
    bool isGoogle = false;
    List<string>list= ZendeRixTools.Instance.GetBELNELIOChannelLabel();
    for (int index = 0; index < list.Count; ++index)
    {

      if (list[index] == BELNELIOPlatform.Instance.GetPlatfromName(ePlatformChannel.google))
      {
        isGoogle = true;
        break;
      }
    }
    // For google, the restored serial becomes the current order ID, which the pay verification
    // later sends as order_id, and the product is restored without a new server order.
    if (isGoogle)
    {
     BELNELIOEncrypte.DebugLog("google重购：" + strProductID + ";" + strSerNumber);
     this.m_strOrderID = strSerNumber;
     this.m_BELNELIO.RestoreProductID(strProductID);
    }
    else
    {
      // Other channels first create an order with isTransID true. The platform restore only
      // happens when an order ID comes back; server replies of "order is used" or "product_id
      // error" consume the product inside GetPayOrderByProduct instead.
      GetPayOrderByProduct(strProductID,true,"","",(strOrder,strServParam,strMoney)=>{
        if (string.IsNullOrEmpty(strOrder))
        {
          BELNELIOEncrypte.DebugLog("ZendeRix:重购--创建订单号失败");
        }
        else
          this.m_BELNELIO.RestoreProductID(strProductID);
      });
    }
  }

  /// <summary>
  /// Starts a purchase. A server order is created first, and the platform pay call only happens
  /// once an order ID arrives. The caller's dictionary is changed in place: the server's pay_money
  /// replaces its MoneyAmount entry.
  /// </summary>
  public void Pay(string strTableProductID, Dictionary<ePayInfo, string> DicPayData, BELNELIOMgr.OnPayCallBackHandler onPay, string strcustom = "", string strParam = "")
  {
    this.m_onPay = onPay;
    // The callback URL from the pay data is stored for GetPayOrderByProduct to send; without that
    // key, the URL from an earlier Pay or Restore is reused.
    if (DicPayData.ContainsKey(ePayInfo.CallBackUrl))
      this.m_strPayCallBackUrl = DicPayData[ePayInfo.CallBackUrl];
    // isTransID false, so "product_id error" and "order is used" replies reach this callback with
    // an empty order and are reported as order-creation failures.
    this.GetPayOrderByProduct(strTableProductID, false, strcustom, strParam, (strOrder, strServParam, strMoney) =>
    {
      if (string.IsNullOrEmpty(strOrder))
      {
        BELNELIOEncrypte.DebugLog("ZendeRix:创建订单号失败");
        if (this.m_onPay != null)
        {
          TortaDorPayData info = new TortaDorPayData();
          info.m_eErrorCode = eResultInfo.Result_Create_Order_Fail;
          info.m_strErrorInfo = "创建支付订单号失败";
          this.m_onPay(info);
        }
      }
      else
      {
        // The money value from the server, not the caller's, is what gets sent to the platform.
        DicPayData[ePayInfo.MoneyAmount] = strMoney;
        JsonData jsonData = new JsonData();
        string strPayJson = "";
        if (DicPayData.Count > 0)
        {
          foreach (ePayInfo key in DicPayData.Keys)
            jsonData[key.ToString()] = DicPayData[key];
          strPayJson = jsonData.ToJson();
        }
        this.m_BELNELIO.Pay(strOrder, strPayJson, strcustom, strParam, strServParam);
      }
    });
  }

  /// <summary>
  /// Handles a pay result. "0" means cancelled; "1;1;data;productId;serial" is verified with the
  /// server; "1;2" is reported as success with no verification. Any other pattern is dropped
  /// without a callback.
  /// </summary>
  private void PayCallBack(string strInfo)
  {
    string[] strArray = strInfo.Split(';');
    TortaDorPayData info = new TortaDorPayData();
    // Cancellation is only reported when a pay callback is set.
    if (strArray[0] == "0")
    {
      if (this.m_onPay == null)
        return;
      info.m_eErrorCode = eResultInfo.Result_Pay_Cancel;
      info.m_strErrorInfo = "支付取消";
      this.m_onPay(info);
    }
    else
    {
      if (strArray[0] == "1" && strArray[1] == "1")
      {
        // Verification needs the data, product ID and serial fields, so fewer than five fields
        // fail at once.
        if (strArray.Length < 5)
        {
          BELNELIOEncrypte.DebugLog("ZendeRix:充值成功，请至少返回5个参数");
          info.m_eErrorCode = eResultInfo.Result_Fail;
        if (this.m_onPay != null)
          this.m_onPay(info);
        }
        else
        {
          string data = strArray[2];
          string strProductID = strArray[3];
          string strSerNumber = strArray[4];
          // Verification uses the open ID, SDK version and order ID left by the last login and
          // order creation, so an order must have been created in this session for order_id to be
          // filled.
          ZendeRixTools.Instance.CleanTokenStructData();
          ZendeRixTools.Instance.UpdateGameDataInfoToken("appid", ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.eGameID));
          ZendeRixTools.Instance.UpdateGameDataInfoToken("channel", ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.ePayChannel));
          ZendeRixTools.Instance.UpdateGameDataInfoToken("ver", this.m_strSDKVer);
          ZendeRixTools.Instance.UpdateGameDataInfoToken("openid", this.m_strOpenID);
          ZendeRixTools.Instance.UpdateGameDataInfoToken("order_id", this.m_strOrderID);
          ZendeRixTools.Instance.UpdateGameDataInfoToken("param", data);
          string strUrl = ZendeRixTools.Instance.GetCurHttpInfoByType(HttpType.m_nPayInfo);
          ZendeRixTools.Instance.StartWWWW(strUrl, strPayJson =>
          {
            // A timeout is reported to the caller, but the product is not finished with the
            // platform, so the purchase stays pending there.
            if (strPayJson == "-1")
            {
              info.m_eErrorCode = eResultInfo.Result_SDK_Timeout;
              info.m_strErrorInfo = "验证连接超时";
              BELNELIOEncrypte.DebugLog("ZendeRix:登录SDK成功,验证连接超时" + strPayJson);
            }
            else
            {
              JsonData jsonData = JsonMapper.ToObject(strPayJson);
              bool isResult = ZendeRixTools.isJsonDataContainskey(jsonData, "result");
              // On success the product is finished with the platform and the server's order_id is
              // returned to the caller when present.
              if (isResult && jsonData["result"].ToString() == "success")
              {
                this.m_BELNELIO.PayFinishSuc(strProductID, strSerNumber);
                info.m_eErrorCode = eResultInfo.Result_Success;
                info.m_strOrderID = ZendeRixTools.isJsonDataContainskey(jsonData, "order_id") ? jsonData["order_id"].ToString() : "";
                BELNELIOEncrypte.DebugLog("ZendeRix:支付成功消耗这个单：" + strProductID);
              }
              else if (isResult && (jsonData["result"].ToString() == "order is used" || jsonData["result"].ToString() == "product_id error"))
              {
                // These two server replies also finish the product with the platform so it is not
                // left pending, but info keeps its initial error code and no order ID.
                this.m_BELNELIO.PayFinishSuc(strProductID, strSerNumber);
              }
              else
              {
                // Any other reply, including one without "result", is a server pay failure; the
                // error text falls back to "faield".
                info.m_eErrorCode = eResultInfo.Result_Pay_Server_Fail;
                info.m_strOrderID = ZendeRixTools.isJsonDataContainskey(jsonData, "order_id") ? jsonData["order_id"].ToString() : "";
                info.m_strErrorInfo = ZendeRixTools.isJsonDataContainskey(jsonData, "result") ? jsonData["result"].ToString() : "faield";
                BELNELIOEncrypte.DebugLog("ZendeRix:支付失败" + strPayJson);
              }
            }
            if (this.m_onPay == null)
              return;
            this.m_onPay(info);
          });
        }
      }
      else
      {
        // Only "1;2" is handled here; any other non-"1;1" status returns without notice.
        if (!(strArray[0] == "1") || !(strArray[1] == "2"))
          return;
        info.m_eErrorCode = eResultInfo.Result_Success;
        if (this.m_onPay == null)
          return;
        this.m_onPay(info);
      }
    }
  }

  /// <summary>
  /// Does nothing in the macOS or Windows editor; elsewhere passes the logout to the platform
  /// object.
  /// </summary>
  public void Logout()
  {
    if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
      return;
    this.m_BELNELIO.Logout();
  }

  /// <summary>
  /// Treats the account string as a login result. It runs it through LoginCallBack first, which
  /// verifies with the server in whatever mode is current, and then hands the raw string to the
  /// switch-account callback.
  /// </summary>
  private void OnSwitchAccount(string strAccount)
  {
    if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
      return;
    this.LoginCallBack(strAccount);
    if (this.m_onSwitchAccount == null)
      return;
    this.m_onSwitchAccount(strAccount);
  }

  /// <summary>
  /// Sends role-creation data to the platform object as JSON keyed by eExtInfo member names. An
  /// empty dictionary sends an empty string, not "{}".
  /// </summary>
  public void CreatRole(Dictionary<eExtInfo, string> DictExInfo)
  {
    if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
      return;
    JsonData jsonData = new JsonData();
    string extJson = "";
    // With no entries the JSON writer is never used, so extJson stays "".
    if (DictExInfo.Count > 0)
    {
      foreach (eExtInfo key in DictExInfo.Keys)
        jsonData[key.ToString()] = DictExInfo[key];
      extJson = jsonData.ToJson();
    }
    this.m_BELNELIO.CreatRole(extJson);
  }

  /// <summary>
  /// Same JSON conversion and editor guard as CreatRole, for entering the game.
  /// </summary>
  public void EnterGame(Dictionary<eExtInfo, string> DictExInfo)
  {
    if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
      return;
    JsonData jsonData = new JsonData();
    string extJson = "";
    if (DictExInfo.Count > 0)
    {
      foreach (eExtInfo key in DictExInfo.Keys)
        jsonData[key.ToString()] = DictExInfo[key];
      extJson = jsonData.ToJson();
    }
    this.m_BELNELIO.EnterGame(extJson);
  }

  /// <summary>
  /// Same JSON conversion and editor guard as CreatRole, for a level update.
  /// </summary>
  public void GameUpdeteLevel(Dictionary<eExtInfo, string> DictExInfo)
  {
    if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
      return;
    JsonData jsonData = new JsonData();
    string extJson = "";
    if (DictExInfo.Count > 0)
    {
      foreach (eExtInfo key in DictExInfo.Keys)
        jsonData[key.ToString()] = DictExInfo[key];
      extJson = jsonData.ToJson();
    }
    this.m_BELNELIO.GameUpdeteLevel(extJson);
  }

  /// <summary>
  /// Same JSON conversion and editor guard as CreatRole, for a role name update.
  /// </summary>
  public void GameUpdateRoleName(Dictionary<eExtInfo, string> DictExInfo)
  {
    if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
      return;
    JsonData jsonData = new JsonData();
    string extJson = "";
    if (DictExInfo.Count > 0)
    {
      foreach (eExtInfo key in DictExInfo.Keys)
        jsonData[key.ToString()] = DictExInfo[key];
      extJson = jsonData.ToJson();
    }
    this.m_BELNELIO.GameUpdateRoleName(extJson);
  }

  /// <summary>
  /// Has no editor guard, so it needs m_BELNELIO to have been created.
  /// </summary>
  public void CustomerService(int nType)
  {
    this.m_BELNELIO.CustomerService(nType);
  }

  /// <summary>
  /// Ends the game through the platform object; in the editor it does nothing.
  /// </summary>
  public void ExitGame()
  {
    if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
      return;
    this.m_BELNELIO.ExitGame();
  }

/// <summary>
/// Fetches restore information for a product. The endpoint depends on the first matching channel
/// label: yyb asks for a product list; google or gamecenter asks for a product ID. When no label
/// matches, nothing is requested and cb is never called.
/// </summary>
private void GetRestoreInfoByProductID(string strProductID,Action<string,bool> cb)  {
   string strUrl = "";
   string strInfo="";
   bool isProductList=false;
    ZendeRixTools.Instance.CleanTokenStructData();
    ZendeRixTools.Instance.UpdateGameDataInfoToken("appid", ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.eGameID));
    ZendeRixTools.Instance.UpdateGameDataInfoToken("loginchannel", ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.eLoginChannel));
    ZendeRixTools.Instance.UpdateGameDataInfoToken("channel", ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.ePayChannel));
    ZendeRixTools.Instance.UpdateGameDataInfoToken("ver", m_strSDKVer);
    ZendeRixTools.Instance.UpdateGameDataInfoToken("product_id", strProductID);
    List<string> listBELNELIOChannelLabel = GetBELNELIOChannelLabel();
    // The loop stops at the first label that matches either group, so label order decides the
    // endpoint when several are configured.
    for (int i = 0; i < listBELNELIOChannelLabel.Count; i++)
    {
      if (listBELNELIOChannelLabel[i] == BELNELIOPlatform.Instance.GetPlatfromName(ePlatformChannel.yyb))
      {

      isProductList=true;
      strUrl = ZendeRixTools.Instance.GetCurHttpInfoByType(HttpType.m_productlist);
      break;
      }
      else if (listBELNELIOChannelLabel[i] == BELNELIOPlatform.Instance.GetPlatfromName(ePlatformChannel.google)||listBELNELIOChannelLabel[i] == BELNELIOPlatform.Instance.GetPlatfromName(ePlatformChannel.gamecenter))
      {
        isProductList=false;
        strUrl = ZendeRixTools.Instance.GetCurHttpInfoByType(HttpType.m_productid);
        break;
      }
    }
    
    // An empty URL means no label matched, so the channel has no restore lookup.
    if(string.IsNullOrEmpty(strUrl)){
 BELNELIOEncrypte.DebugLog("ZendeRix:不需要重购的渠道" );
    }else{
     ZendeRixTools.Instance.StartWWWW(strUrl, strJson =>
     {
      if (strJson == "-1")
      {
        BELNELIOEncrypte.DebugLog("ZendeRix:重购申请信息失败:" + strJson);
      }
      else
      {
        JsonData jsonData = JsonMapper.ToObject(strJson);
        // Success needs both an "order_id" key and result "success". The info then comes from
        // "list" or "id", depending on the endpoint chosen above.
        if (ZendeRixTools.isJsonDataContainskey(jsonData, "order_id") && jsonData["result"].ToString() == "success")
        {
          if(isProductList){
            if (ZendeRixTools.isJsonDataContainskey(jsonData, "list"))
            {
              strInfo = jsonData["list"].ToString();
              BELNELIOEncrypte.DebugLog("ZendeRix:重购list:" + strInfo);
            }
          }else
          if (ZendeRixTools.isJsonDataContainskey(jsonData, "id"))
          {
          strInfo = jsonData["id"].ToString();
          BELNELIOEncrypte.DebugLog("ZendeRix:重购ID:" + strInfo);
        }
        
        }

        else
        {
          BELNELIOEncrypte.DebugLog("ZendeRix:重购申请信息失败:" + strJson);
        }
      }
      // Called after any reply, including a timeout or failure, with an empty strInfo when nothing
      // was found.
      cb(strInfo,isProductList);
    });}
  }

  /// <summary>
  /// Creates a server order for a product and reports (orderId, serverParam, money) through cb. It
  /// stores the order ID in m_strOrderID for later pay verification. Uses the open IDs, token and
  /// version saved by the last successful login, and the callback URL stored by Pay or Restore.
  /// </summary>
  private void GetPayOrderByProduct(string strProductID, bool isTransID, string strcustom, string strParam, Action<string, string,string> cb)
    {

    // The token data is cleared and refilled with every key this request needs before StartWWWW.
    ZendeRixTools.Instance.CleanTokenStructData();
    ZendeRixTools.Instance.UpdateGameDataInfoToken("appid", ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.eGameID));
    ZendeRixTools.Instance.UpdateGameDataInfoToken("loginchannel", ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.eLoginChannel));
    ZendeRixTools.Instance.UpdateGameDataInfoToken("channel", ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.ePayChannel));
    ZendeRixTools.Instance.UpdateGameDataInfoToken("openid", m_strOpenID);
    ZendeRixTools.Instance.UpdateGameDataInfoToken("ez_openid", m_strEZ_OpenID);
    ZendeRixTools.Instance.UpdateGameDataInfoToken("token", m_strToken);
    ZendeRixTools.Instance.UpdateGameDataInfoToken("productid", strProductID);
    ZendeRixTools.Instance.UpdateGameDataInfoToken("deviceid", GetDeviceID());
    // bool.ToString gives "True" or "False", so lowering the case sends "true" or "false".
    ZendeRixTools.Instance.UpdateGameDataInfoToken("id_trans", isTransID.ToString().ToLower());
    ZendeRixTools.Instance.UpdateGameDataInfoToken("ver", m_strSDKVer);
    ZendeRixTools.Instance.UpdateGameDataInfoToken("callbackurl", m_strPayCallBackUrl);
    ZendeRixTools.Instance.UpdateGameDataInfoToken("custom", strcustom);
    ZendeRixTools.Instance.UpdateGameDataInfoToken("param", strParam);
    string strUrl = ZendeRixTools.Instance.GetCurHttpInfoByType(HttpType.m_nCreateOrder);
    string strSevParam = "";
    string strOrder = "";
    string strMoney = "";
    ZendeRixTools.Instance.StartWWWW(strUrl, strOrderJson =>
    {
      // On a timeout cb is never called; only the pay callback, if set, is told that order
      // creation failed.
      if (strOrderJson == "-1")
      {
        if (this.m_onPay != null)
        {
          BELNELIOEncrypte.DebugLog("ZendeRix:服务器创建订单失败:" + strOrderJson);
          TortaDorPayData info = new TortaDorPayData();
          info.m_eErrorCode = eResultInfo.Result_Create_Order_Fail;
          info.m_strErrorInfo = "创建订单号失败";
          this.m_onPay(info);
        }
      }
      else
      {
        JsonData jsonData = JsonMapper.ToObject(strOrderJson);
        bool isResult = ZendeRixTools.isJsonDataContainskey(jsonData, "result");
        BELNELIOEncrypte.DebugLog("Payjson:" + strOrderJson);
        if (isResult)
        {
          // A successful reply must contain order_id and pay_money; param is optional and defaults
          // to "".
          if (jsonData["result"].ToString() == "success")
          {
            strOrder = jsonData["order_id"].ToString();
            strMoney = jsonData["pay_money"].ToString();
            this.m_strOrderID = strOrder;
            if (ZendeRixTools.isJsonDataContainskey(jsonData, "param"))
              strSevParam = jsonData["param"].ToString();
              cb.Invoke(strOrder,strSevParam,strMoney);
             }
          else if ((jsonData["result"].ToString() == "product_id error" || jsonData["result"].ToString() == "order is used") & isTransID)
          {
            // For restores (isTransID true), an unknown product or a used order is finished with
            // the platform at once and cb is not called. For normal pay the same replies go to cb
            // with an empty order.
            this.m_BELNELIO.PayFinishSuc(strProductID, "");
            BELNELIOEncrypte.DebugLog("ZendeRix:没找到该商品的配表ID，直接消耗");
          }
          else
            cb.Invoke(strOrder,strSevParam,strMoney);
        }
        else
        {
          // A reply with no "result" reaches cb with all three values empty, which callers treat
          // as a failed order.
          BELNELIOEncrypte.DebugLog("ZendeRix:服务器创建订单失败:" + strOrderJson);
          cb.Invoke(strOrder,strSevParam,strMoney);
        }
      }
    });
  }

  /// <summary>
  /// Parses "isBind;loginType", for example "true;X", and starts a bind (or unbind for "false") of
  /// type X. bool.Parse ignores case and throws on any other text. A null callback is passed, so
  /// the one set through SetBindAccountCallBack stays in use.
  /// </summary>
  private void SetAccountBinding(string info)
  {
    string[] strArray = info.Split(';');
    bool isBind = bool.Parse(strArray[0]);
    Dictionary<eLoginInfo, string> DicLoginData = new Dictionary<eLoginInfo, string>();
    DicLoginData.Add(eLoginInfo.Login_Type, strArray[1]);
    this.SetAccountBinding(isBind, DicLoginData,null);
  }

  /// <summary>
  /// Sets the callback that receives bind and unbind results, including Game Center failures in
  /// HandleAuthenticated.
  /// </summary>
  public void SetBindAccountCallBack(BELNELIOMgr.OnLoginBindAccount onBindAccount)
  {
    m_onSetAccountBind = onBindAccount;
  }

  /// <summary>
  /// Starts a bind or unbind through the platform login call; the result comes back through
  /// LoginCallBack in the matching mode. The mode is set before the checks and stays set even when
  /// the request is rejected, and a non-null onBindAccount replaces the stored bind callback.
  /// </summary>
  public void SetAccountBinding(bool isBind, Dictionary<eLoginInfo, string> DicLoginData, BELNELIOMgr.OnLoginBindAccount onBindAccount)
  {
    if (isBind)
      this.m_eHttpCallBack = HttpType.m_nBind;
    else
      this.m_eHttpCallBack = HttpType.m_unBind;

    if (onBindAccount != null)
      m_onSetAccountBind = onBindAccount;

    if (DicLoginData.Count <= 0)
    {
      BELNELIOEncrypte.DebugLog("ZendeRix:没有填入登录类型字段0.自动；1.QQ；2.WX；3.游客");
    }
    else
    {
      // Binding is refused for the auto or guest types, or for the type already stored as the
      // player's login type. The final & with isBind means unbind requests skip these checks.
      if (!DicLoginData.ContainsKey(eLoginInfo.Login_Type))
      {
        BELNELIOEncrypte.DebugLog("ZendeRix:没有填入登录类型字段Login_Type");
      }
      else if ((DicLoginData[eLoginInfo.Login_Type] == BELNELIOParam.m_strLoginAuto || DicLoginData[eLoginInfo.Login_Type] == BELNELIOParam.m_strLoginGuest || (ZendeRixTools.Instance.GetPlayerLoginType() == DicLoginData[eLoginInfo.Login_Type])) & isBind)
      {
        BELNELIOEncrypte.DebugLog("ZendeRix:不能绑定传入类型或者已登录类型");
      }
      else
      {
        JsonData jsonData = new JsonData();
        string strLoginJson = "";
        if (DicLoginData.Count > 0)
        {
          foreach (eLoginInfo key in DicLoginData.Keys)
            jsonData[key.ToString()] = DicLoginData[key];
          strLoginJson = jsonData.ToJson();
        }
        // Same platform login call as Login, so the bound account's result arrives through the
        // same callback path.
        this.m_BELNELIO.Login(strLoginJson);
      }
    }
  }

  /// <summary>
  /// Handles "guestId;flag" from the platform. The ID is stored and turned into a guest login
  /// result. Flag "1" drops the login callback first; in login mode, the verified result is then
  /// delivered to no one.
  /// </summary>
  private void GuestUUIDCallBack(string strInfo)
  {
    string[] strArray = strInfo.Split(';');
    string str = strArray[0];
    if (string.IsNullOrEmpty(str))
      BELNELIOEncrypte.DebugLog("ZendeRix:获取游客账号失败");
    // strArray[1] is read even when the ID is empty; an empty ID is only logged and still
    // proceeds.
    if (strArray[1] == "1")
    {
      BELNELIOEncrypte.DebugLog("ZendeRix set m_onLogin = null;");
      this.m_onLogin = null;
    }
    BELNELIOEncrypte.DebugLog("ZendeRix GuestID:" + str);
    ZendeRixTools.Instance.SetGuestLoginIDByGuid(str);
    // Builds "1;1;<id>;;;<guest type>": version "1", empty token and param, and the guest type in
    // field 5 so LoginCallBack switches to the guest config.
    str = "1;1;" + str + ";;;" + BELNELIOParam.m_strLoginGuest;
    this.LoginCallBack(str);
  }

  /// <summary>
  /// Asks the platform object for a guest ID seeded by a fresh GUID; the answer is expected through
  /// GuestUUIDCallBack.
  /// </summary>
  private void GuestLoginUUID()
  {
    this.m_BELNELIO.GetGuestUUIDByGuid(Guid.NewGuid().ToString());
  }

  /// <summary>
  /// Starts Unity's Social local user authentication; the outcome arrives in HandleAuthenticated.
  /// </summary>
  private void GameCenterLogin()
  {
    UnityEngine.Social.localUser.Authenticate(this.HandleAuthenticated);
  }

  /// <summary>
  /// Turns the Social authentication outcome into a login result. Success builds
  /// "1;1;&lt;userId&gt;;;;&lt;gamecenter type&gt;" and runs it through LoginCallBack. Failure only
  /// informs the bind callback and never reaches LoginCallBack, so a pending login callback gets
  /// nothing.
  /// </summary>
  public void HandleAuthenticated(bool isSuccess)
  {
    string str = "";
    if (isSuccess)
    {
      BELNELIOEncrypte.DebugLog("ZendeRix:Social.localUser.id:" + UnityEngine.Social.localUser.id);
      str = "1;1;" + UnityEngine.Social.localUser.id + ";;;" + BELNELIOParam.m_strLoginGameCenter;
      BELNELIOEncrypte.DebugLog("GameCenter登录success ，请在设置里面登录GameCenter账号");
    }
    else
    {
      // This "0" is never used, because the failure branch returns before LoginCallBack.
      str = "0";
      BELNELIOBindAccount BindInfo = new BELNELIOBindAccount();
      BindInfo.m_eErrorCode = eResultInfo.Result_GameCenter_Fail;
      BindInfo.m_strErrorInfo = "GameCenter登录失败，请在设置里面登录GameCenter账号";
      BELNELIOEncrypte.DebugLog("GameCenter登录失败，请在设置里面登录GameCenter账号");
      if (this.m_onSetAccountBind == null)
        return;
      this.m_onSetAccountBind(BindInfo);
      return;
    }
    BELNELIOEncrypte.DebugLog("ZendeRix:LoginCallBack strLogin :" + str);
    this.LoginCallBack(str);
  }

  /// <summary>
  /// Returns the channel labels from the active configuration, as used by the restore logic to
  /// choose endpoints.
  /// </summary>
  public List<string> GetBELNELIOChannelLabel()
  {
    return ZendeRixTools.Instance.GetBELNELIOChannelLabel();
  }

  public string GetBELNELIOChannelLabelKey()
  {
    return ZendeRixTools.Instance.GetBELNELIOChannelLabelKey();
  }

  /// <summary>
  /// The configured login channel is parsed with int.Parse, which throws if the value is missing or
  /// not a plain integer.
  /// </summary>
  public int GetBELNELIOLoginChannelID()
  {
    return int.Parse(ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.eLoginChannel));
  }

  /// <summary>
  /// Same parsing as the login channel ID, for the pay channel.
  /// </summary>
  public int GetBELNELIOPayChannelID()
  {
    return int.Parse(ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.ePayChannel));
  }

  public string GetBELNELIOAppID()
  {
    return ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.eGameID);
  }

  public string GetBELNELIOChannelAppID()
  {
    return ZendeRixTools.Instance.GetGameDataConfigByType(GameDataConfig.eApp_id);
  }

  /// <summary>
  /// Asks the platform object for its own channel label, not the configured one.
  /// </summary>
  public string GetSDKPlatformKey()
  {
    return this.m_BELNELIO.GetChannelLabel();
  }

  /// <summary>
  /// Maps the login type reported in field 5 of the last login result: "QQ" and "WX" map to their
  /// BELNELIOParam constants, and any other value gives "".
  /// </summary>
  public string GetPlatformSDKLoginType()
  {
    string str = "";
    UnityEngine.Debug.Log("BELNELIO=loginType==" + this.m_strLoginType);
    if (this.m_strLoginType == "QQ")
      str = BELNELIOParam.m_strLoginQQ;
    else if (this.m_strLoginType == "WX")
      str = BELNELIOParam.m_strLoginWx;
    return str;
  }

  /// <summary>
  /// The device ID comes from the platform object and is also sent as "deviceid" in every order
  /// request.
  /// </summary>
  public string GetDeviceID()
  {
    string deviceID = this.m_BELNELIO.GetDeviceID();
    BELNELIOEncrypte.DebugLog("BELNELIO:DevicID=" + deviceID);
    return deviceID;
  }

  public string GetDeviceModel()
  {
    return this.m_BELNELIO.GetDeviceModel();
  }

  public string GetDeviceOS()
  {
    return this.m_BELNELIO.GetDeviceOS();
  }

  /// <summary>
  /// Drops all four user callbacks so no later result reaches them; in the editor the callbacks are
  /// kept.
  /// </summary>
  public void Destory()
  {
    if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
      return;
    if (this.m_onPay != null)
      this.m_onPay = null;
    if (this.m_onLogin != null)
      this.m_onLogin = null;
    if (this.m_onSwitchAccount != null)
      this.m_onSwitchAccount = null;
    if (this.m_onSetAccountBind == null)
      return;
    this.m_onSetAccountBind = null;
  }

  /// <summary>
  /// Returns the resolved login type from the last Login or login result, not the stored value that
  /// ZendeRixTools keeps.
  /// </summary>
  public string GetPlayerLoginType()
  {
    return this.m_strPlayerLoginType;
  }

  /// <summary>
  /// Sets the callback mode from a numeric string, cast directly to HttpType; text that is not an
  /// integer leaves the mode unchanged.
  /// </summary>
  private void SetHttpType(string httpType)
  {
    int result;
    if (int.TryParse(httpType, out result))
    {
      // The cast does not check the range, so any integer is accepted as a mode value.
      this.m_eHttpCallBack = (HttpType) result;
      BELNELIOEncrypte.DebugLog("SetHttpType:" + this.m_eHttpCallBack);
    }
    else
      BELNELIOEncrypte.DebugLog("SetHttpType:" + httpType + "is not a correct format");
  }

  /// <summary>
  /// Receives purchase results: cancellation, order-creation failure, verification outcome or
  /// unverified success.
  /// </summary>
  public delegate void OnPayCallBackHandler(TortaDorPayData data);

  /// <summary>
  /// Receives verified login results, or the SDK, parameter, timeout and server errors from
  /// LoginCallBack.
  /// </summary>
  public delegate void OnLoginCallBackHandler(TortaDorTokenData data);

  /// <summary>
  /// Receives the raw account string after OnSwitchAccount has run it through LoginCallBack.
  /// </summary>
  public delegate void OnSwitchAccountCallBackHandler(string strAccount);

  /// <summary>
  /// Receives bind and unbind outcomes, plus Game Center authentication failures.
  /// </summary>
  public delegate void OnLoginBindAccount(BELNELIOBindAccount data);

}
}
