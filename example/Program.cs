// The start: plays the host's part around the BELNELIO SDK (the game, the engine's frames and the Java SDK's
// answers) against the SdkServer stand-in, and prints each result.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using zenderix.server;
using zenderix.unity3d;

SdkServer server = new SdkServer(0, 0);
string strHttps = "http://127.0.0.1:" + server.m_nHttpPort;

//the game's GameData.cf, encrypted as it ships
Application.streamingAssetsPath = Directory.CreateTempSubdirectory("belnelio").FullName;
File.WriteAllText(Application.streamingAssetsPath + "/GameData.cf", $$"""
    {"BELNELIO":[
    {"GameID":"1001","type":"google","PackageName":"com.belnelio.demo","Https":"{{strHttps}}","Https_Debug":"{{strHttps}}","LoginChannelID":"1","PayChannelID":"2","cch_id":"","app_id":"","md_id":""},
    {"GameID":"1001","type":"guest","PackageName":"com.belnelio.demo","Https":"{{strHttps}}","Https_Debug":"{{strHttps}}","LoginChannelID":"3","PayChannelID":"2","cch_id":"","app_id":"","md_id":""}]}
    """);
BELNELIOEncrypte.EncrypteGameData();
Application.platform = RuntimePlatform.Android;
BELNELIOMgr.Instance.InitBELNELIO(true);

void RunFrames(Func<bool> isDone)
{
    for (int i = 0; i < 1000 && !isDone(); i++)
    {
        MonoBehaviour.RunFrame();
        Thread.Sleep(10);
    }
}

//login: the Java SDK signs in with Google and answers LoginCallBack
TortaDorTokenData login = null;
BELNELIOMgr.Instance.Login(data => login = data, null, new Dictionary<eLoginInfo, string> { { eLoginInfo.Login_Type, BELNELIOParam.m_strLoginGoogle } });
GameObject.Find("ZendeRixRoot").SendMessage("LoginCallBack", "1;1;player001;token001;;6");
RunFrames(() => login != null);
Console.WriteLine("== login: " + login.m_eErrorCode + " channel=" + login.m_strChannel + " openid=" + login.m_strOpenID + " ez_openid=" + login.m_strTortaDorOpenID
    + " ez_token=" + login.m_strTortaDorToken + " ts=" + login.m_strTime + " key_index=" + login.m_strKeyIndex + " ezbind_num=" + login.m_ezbindNum);

//pay: the order is created, the Java SDK is asked to pay and answers PayCallBack
TortaDorPayData pay = null;
BELNELIOMgr.Instance.Pay("gem60", new Dictionary<ePayInfo, string> { { ePayInfo.ProductName, "60 gems" } }, data => pay = data);
RunFrames(() => AndroidJavaObject.m_listCall.Exists(str => str.Contains(".Pay(")));
GameObject.Find("ZendeRixRoot").SendMessage("PayCallBack", "1;1;receipt001;gem60;serial001");
RunFrames(() => pay != null);
Console.WriteLine("== pay: " + pay.m_eErrorCode + " order=" + pay.m_strOrderID + " info=" + pay.m_strErrorInfo);

//analytics to the collector
int nTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
BELNELIODataInfoMgr.InitDataInfo("1001", "127.0.0.1", server.m_nUdpPort, 2, "google", "02:00:00:00:00:01", "127.0.0.1", "demo-device", "imei001", "android", nTime);
BELNELIODataInfoMgr.RegistData(nTime, "uid001", login.m_strTortaDorOpenID);
BELNELIODataInfoMgr.EventData(nTime, "role001", 1, "level_up", "2", "uid001");
RunFrames(() => server.m_listDatagram.Count >= 3);
lock (server.m_listDatagram)
{
    server.m_listDatagram.ForEach(str => Console.WriteLine("== collector received: " + str));
}
