using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;
using zenderix.server;
using zenderix.unity3d;

//the SDK keeps its state in statics, as Unity does
[assembly: CollectionBehavior(DisableTestParallelization = true)]

//plays the host's part: the server stand-in, the game's GameData.cf, a fresh SDK as at a new start, the frames and the native answers
static class SdkHost
{
    /// <summary>
    /// Port 0 means free ports are chosen. One server serves every test.
    /// </summary>
    public static SdkServer m_server = new SdkServer(0, 0);
    //Https_Debug is the server; Https (used when not in debug) is a port where nothing listens
    public static string m_strHttps = "http://127.0.0.1:" + m_server.m_nHttpPort;
    /// <summary>
    /// The port was free a moment ago and its listener is stopped, so connections to it are
    /// refused.
    /// </summary>
    public static string m_strDeadHttps = DeadHttps();
    public static string m_strAssets = Directory.CreateTempSubdirectory().FullName;

    static string DeadHttps()
    {
        TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        int nPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        return "http://127.0.0.1:" + nPort;
    }

    //one channel entry; its ids are made from the type (LoginChannelID is the type's length, PayChannelID that plus 10)
    public static string Entry(string strType)
    {
        // For "yyb" this gives LoginChannelID 3 and PayChannelID 13.
        return $$"""{"GameID":"{{strType}}-game","type":"{{strType}}","PackageName":"com.{{strType}}","Https":"{{m_strDeadHttps}}","Https_Debug":"{{m_strHttps}}","LoginChannelID":"{{strType.Length}}","PayChannelID":"{{strType.Length + 10}}","cch_id":"","app_id":"{{strType}}-app","md_id":""}""";
    }

    //a new start: the old root object destroyed, the remembered login type set, GameData.cf written and encrypted, InitBELNELIO
    public static BELNELIOMgr Start(RuntimePlatform platform, string strLoginType, params string[] arrType)
    {
        // Each start gets a new root object, so nothing carries over from the last test.
        GameObject root = GameObject.Find("ZendeRixRoot");
        if (root != null)
        {
            UnityEngine.Object.Destroy(root);
        }
        PlayerPrefs.SetString("BELNELIO_LoginType", strLoginType);
        // Each test starts with no kept guest id.
        PlayerPrefs.SetString("BELNELIO_GusetID", "");
        // Cleared so tests can index Java calls from 0.
        AndroidJavaObject.m_listCall.Clear();
        Application.platform = platform;
        Application.streamingAssetsPath = m_strAssets;
        File.WriteAllText(Application.streamingAssetsPath + "/GameData.cf", "{\"BELNELIO\":[" + string.Join(",", Array.ConvertAll(arrType, Entry)) + "]}");
        // Encrypted in place, so InitBELNELIO reads the encrypted form.
        BELNELIOEncrypte.EncrypteGameData();
        BELNELIOMgr.Instance.InitBELNELIO(true);
        return BELNELIOMgr.Instance;
    }

    public static void RunUntil(Func<bool> isDone)
    {
        // At most 1000 tries of one frame plus 10 ms, about 10 s.
        for (int i = 0; i < 1000 && !isDone(); i++)
        {
            MonoBehaviour.RunFrame();
            Thread.Sleep(10);
        }
        // Checked once more, so a condition met on the last frame still passes.
        Assert.True(isDone(), "no answer within 10 s");
    }

    //the native SDK's answer, as UnitySendMessage("ZendeRixRoot", method, text)
    public static void Send(string strMethod, string strText)
    {
        GameObject.Find("ZendeRixRoot").SendMessage(strMethod, strText);
    }

    public static Dictionary<eLoginInfo, string> Type(string strLoginType)
    {
        return new Dictionary<eLoginInfo, string> { { eLoginInfo.Login_Type, strLoginType } };
    }

    //Login, then the native answer (null: none), until onLogin
    public static TortaDorTokenData Login(BELNELIOMgr mgr, string strLoginType, string strAnswer, string strDebugOpenID = "")
    {
        TortaDorTokenData login = null;
        mgr.Login(data => login = data, null, Type(strLoginType), strDebugOpenID);
        // Null sends no answer, as for debug login, which goes straight to the server.
        if (strAnswer != null)
        {
            Send("LoginCallBack", strAnswer);
        }
        RunUntil(() => login != null);
        return login;
    }

    //Pay, and once Java is asked to pay, the native answer, until onPay
    public static TortaDorPayData Pay(BELNELIOMgr mgr, string strProductID, string strAnswer)
    {
        TortaDorPayData pay = null;
        // Only Pay calls after this index count, so earlier pays are not mistaken for this one.
        int nCalls = AndroidJavaObject.m_listCall.Count;
        mgr.Pay(strProductID, new Dictionary<ePayInfo, string> { { ePayInfo.ProductID, strProductID } }, data => pay = data);
        // Stops early if onPay came before Java was asked, as when the order is refused.
        RunUntil(() => pay != null || AndroidJavaObject.m_listCall.FindIndex(nCalls, str => str.Contains(".Pay(")) >= 0);
        if (pay == null)
        {
            Send("PayCallBack", strAnswer);
            RunUntil(() => pay != null);
        }
        return pay;
    }

    //what the server itself answers /login for that openid
    public static JsonElement ServerLogin(string strOpenID)
    {
        // Blocks on .Result until the server answers.
        return JsonDocument.Parse(new HttpClient().GetStringAsync(m_strHttps + "/login?openid=" + strOpenID).Result).RootElement;
    }
}
