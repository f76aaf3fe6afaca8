/*
 * Drives sign-in, guest login, account switching, binding and Game Center login through
 * BELNELIOMgr, with SdkHost playing the native side. SdkHost.Send delivers a message to the root
 * as Java or iOS would, SdkHost.RunUntil runs frames until a condition holds, and SdkHost.Login
 * sends a login type with a native answer and returns the result. Native answers are strings split
 * by ';', and in the answers shown the last field, such as 6, is the login type. Results come from
 * TortaDorTokenData and BELNELIOBindAccount, and from the Java call log m_listCall, which is
 * imported statically.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;
using zenderix.unity3d;
using static UnityEngine.AndroidJavaObject;

public class LoginTests
{
    [Fact]
    public void DebugLoginGoesStraightToTheDebugServer()
    {
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.WindowsEditor, "", "debug");
        //an empty debug openid never reaches the server
        TortaDorTokenData login = null;
        mgr.Login(data => login = data, null, SdkHost.Type(BELNELIOParam.m_strDebug));
        DateTime until = DateTime.Now.AddMilliseconds(300);
        // This condition waits on time, not on a result: 300 ms of frames is long enough for a
        // round trip to the local server, and the callback must still be unset.
        SdkHost.RunUntil(() => DateTime.Now > until);
        Assert.Null(login);

        // The fourth argument supplies the debug openid, and the result is expected on channel 5.
        login = SdkHost.Login(mgr, BELNELIOParam.m_strDebug, null, "dbg1");
        Assert.Equal((eResultInfo.Result_Success, "5", "dbg1"), (login.m_eErrorCode, login.m_strChannel, login.m_strOpenID));
        System.Text.Json.JsonElement server = SdkHost.ServerLogin("dbg1");
        Assert.Equal(server.GetProperty("ez_openid").GetString(), login.m_strTortaDorOpenID);
        Assert.Equal(server.GetProperty("ez_token").GetString(), login.m_strTortaDorToken);
        Assert.Equal(BELNELIOParam.m_strDebug, PlayerPrefs.GetString("BELNELIO_LoginType"));
    }

    [Fact]
    public void PlatformLoginGoesThroughJavaAndTheServer()
    {
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.Android, "", "guest", "google");
        TortaDorTokenData login = SdkHost.Login(mgr, "6", "1;1;gp1;tok1;param1;6");
        // The guest entry is first, so the Java class is com.guest, and the login type travels to
        // Login as a JSON object.
        Assert.Equal("com.guest.MainActivity.Login({\"Login_Type\":\"6\"})", m_listCall[0]);
        //the answer's type (6) picks the google channel
        Assert.Equal((eResultInfo.Result_Success, "6", "gp1", "0"), (login.m_eErrorCode, login.m_strChannel, login.m_strOpenID, login.m_ezbindNum));
        // A successful login remembers its type both in the manager and in PlayerPrefs.
        Assert.Equal("6", mgr.GetPlayerLoginType());
        Assert.Equal("6", PlayerPrefs.GetString("BELNELIO_LoginType"));
    }

    [Fact]
    public void PlatformLoginErrorsGiveTheirResult()
    {
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.Android, "", "google");
        Assert.Equal(eResultInfo.Result_Login_SDK_Fail, SdkHost.Login(mgr, "6", "0").m_eErrorCode);
        // A bare "0" is expected as an SDK failure, and "1;1", with too few fields, as a parameter
        // error.
        Assert.Equal(eResultInfo.Result_SDK_Param, SdkHost.Login(mgr, "6", "1;1").m_eErrorCode);
        //no openid: the server refuses
        TortaDorTokenData login = SdkHost.Login(mgr, "6", "1;1;;tok;;6");
        // The server's own refusal text is passed on as m_strErrorInfo.
        Assert.Equal((eResultInfo.Result_SDK_Server_Fail, "openid error"), (login.m_eErrorCode, login.m_strErrorInfo));
        //not in debug: the release server, where nothing listens
        BELNELIOEncrypte.SetIsShowDebugLog(false);
        Assert.Equal(eResultInfo.Result_SDK_Timeout, SdkHost.Login(mgr, "6", "1;1;gp1;tok;;6").m_eErrorCode);

        //a page that is no JSON (a network's sign-in portal) is a server failure, not a success
        TcpListener portal = new TcpListener(IPAddress.Loopback, 0);
        portal.Start();
        // This thread accepts one connection, reads the request and answers 200 with an HTML body;
        // a second connection would get no answer.
        new Thread(() =>
        {
            using TcpClient client = portal.AcceptTcpClient();
            client.GetStream().Read(new byte[4096]);
            client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 6\r\nConnection: close\r\n\r\n<html>"));
        }).Start();
        string strHttps = SdkHost.m_strHttps;
        SdkHost.m_strHttps = "http://127.0.0.1:" + ((IPEndPoint)portal.LocalEndpoint).Port;
        mgr = SdkHost.Start(RuntimePlatform.Android, "", "google");
        SdkHost.m_strHttps = strHttps;
        Assert.Equal(eResultInfo.Result_SDK_Server_Fail, SdkHost.Login(mgr, "6", "1;1;gp1;tok;;6").m_eErrorCode);
    }

    [Fact]
    public void GuestLoginAndTheBoundGuestWarning()
    {
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.Android, "", "google", "guest");
        //Java answers a guest Login with GuestLoginUUID; BELNELIOAndroid answers with GuestUUIDCallBack
        TortaDorTokenData login = null;
        mgr.Login(data => login = data, null, SdkHost.Type(BELNELIOParam.m_strLoginGuest));
        // The guest openid is expected to equal the stored BELNELIO_GusetID, on channel 5.
        SdkHost.Send("GuestLoginUUID", "");
        SdkHost.RunUntil(() => login != null);
        string strGuestID = PlayerPrefs.GetString("BELNELIO_GusetID");
        Assert.Equal((eResultInfo.Result_Success, "5", strGuestID, "0"), (login.m_eErrorCode, login.m_strChannel, login.m_strOpenID, login.m_ezbindNum));

        BELNELIOBindAccount bind = null;
        mgr.SetAccountBinding(true, SdkHost.Type("6"), data => bind = data);
        SdkHost.Send("LoginCallBack", "1;1;gp-guest;tok;;6");
        SdkHost.RunUntil(() => bind != null);
        Assert.Equal(eResultInfo.Result_Success, bind.m_eErrorCode);

        //the bound guest: the warning at Java, and GuestPlayNow ends the login
        login = null;
        mgr.Login(data => login = data, null, SdkHost.Type(BELNELIOParam.m_strLoginGuest));
        SdkHost.Send("GuestLoginUUID", "");
        // The test waits on the Java call log and not on login, because the warning holds the
        // login back until the player answers.
        SdkHost.RunUntil(() => m_listCall[^1] == "com.google.MainActivity.ShowGuestWarnDialog()");
        Assert.Null(login);
        mgr.GuestPlayNow();
        // GuestPlayNow is expected to finish the login at once, with no frames run, carrying the
        // bind made above.
        Assert.Equal((strGuestID, "1"), (login.m_strOpenID, login.m_ezbindNum));
    }

    [Fact]
    public void SwitchAccountLogsInAgain()
    {
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.Android, "", "google");
        TortaDorTokenData login = null;
        string strAccount = null;
        // The second callback receives the raw native string of the switch.
        mgr.Login(data => login = data, str => strAccount = str, SdkHost.Type("6"));
        // OnSwitchAccount carries a full login answer, and the manager must complete a new login
        // with it as gp2.
        SdkHost.Send("OnSwitchAccount", "1;1;gp2;tok2;;6");
        SdkHost.RunUntil(() => login != null);
        Assert.Equal(("1;1;gp2;tok2;;6", "gp2"), (strAccount, login.m_strOpenID));
    }

    [Fact]
    public void BindAndUnbindThroughTheNativeLogin()
    {
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.Android, "", "google", "facebook");
        SdkHost.Login(mgr, "6", "1;1;gp3;tok;;6");
        List<BELNELIOBindAccount> listBind = new List<BELNELIOBindAccount>();
        mgr.SetBindAccountCallBack(listBind.Add);

        //auto, guest and the current type are refused before Java
        int nCalls = m_listCall.Count;
        foreach (string strType in new[] { "0", "3", "6" })
        {
            mgr.SetAccountBinding(true, SdkHost.Type(strType), null);
        }
        Assert.Equal(nCalls, m_listCall.Count);

        // Each round starts from the native SetAccountBinding message "<bind>;<type>", which must
        // make the manager call Java Login for type 4; the round ends when the bind list grows.
        void Bind(string strNative)
        {
            SdkHost.Send("SetAccountBinding", strNative);
            Assert.Equal("com.google.MainActivity.Login({\"Login_Type\":\"4\"})", m_listCall[^1]);
            SdkHost.Send("LoginCallBack", "1;1;fb3;tok;;4");
            int nCount = listBind.Count;
            SdkHost.RunUntil(() => listBind.Count > nCount);
        }
        Bind("true;4");
        Assert.Equal(eResultInfo.Result_Success, listBind[^1].m_eErrorCode);
        // Binding leaves the remembered login type at the account's own 6, not at the bound type
        // 4.
        Assert.Equal("6", PlayerPrefs.GetString("BELNELIO_LoginType"));
        Bind("true;4");
        Assert.Equal(eResultInfo.Result_Account_Has_Bind, listBind[^1].m_eErrorCode);
        Bind("false;4");
        Assert.Equal(eResultInfo.Result_Success, listBind[^1].m_eErrorCode);
        Assert.Equal("", PlayerPrefs.GetString("BELNELIO_LoginType"));
        // The unbind removed the binding from the server's set, so binding succeeds again.
        Bind("true;4");
        Assert.Equal(eResultInfo.Result_Success, listBind[^1].m_eErrorCode);
    }

    [Fact]
    public void GameCenterLoginFollowsTheLocalUser()
    {
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.IPhonePlayer, "", "gamecenter");
        TortaDorTokenData login = null;
        mgr.Login(data => login = data, null, SdkHost.Type(BELNELIOParam.m_strLoginGameCenter));
        // The user is signed in between Login and HandleToLogin; the stub's Authenticate reports
        // whatever value is set when it is called.
        Social.localUser.authenticated = true;
        Social.localUser.id = "G:1";
        SdkHost.Send("HandleToLogin", "");
        SdkHost.RunUntil(() => login != null);
        // A Game Center login is expected on channel 10, with the local user's id as the openid.
        Assert.Equal((eResultInfo.Result_Success, "10", "G:1"), (login.m_eErrorCode, login.m_strChannel, login.m_strOpenID));
        login = null;
        // With the user still signed in, AuthenticatedCheckRes("1") must produce another login.
        GameCenterHandler.Instance.AuthenticatedCheckRes("1");
        SdkHost.RunUntil(() => login != null);

        //signed out: Result_GameCenter_Fail to the bind callback, by each way in
        Social.localUser.authenticated = false;
        List<BELNELIOBindAccount> listBind = new List<BELNELIOBindAccount>();
        mgr.SetBindAccountCallBack(listBind.Add);
        SdkHost.Send("HandleToLogin", "");
        SdkHost.Send("GameCenterLogin", "");
        GameCenterHandler.Instance.AuthenticatedCheckRes("0");
        // Each of the three entry points must add one failure, with no frames run, hence the count
        // of 3.
        Assert.Equal(3, listBind.FindAll(data => data.m_eErrorCode == eResultInfo.Result_GameCenter_Fail).Count);
    }
}
