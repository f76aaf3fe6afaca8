/*
 * Checks how the SDK reads GameData.cf and picks its current channel, what its config queries
 * return, the JSON datagrams that BELNELIODataInfoMgr sends, the GameData.cf encryption round
 * trip, and the "-1" that ZendeRixTools gives on HTTP failure. Most tests begin with
 * SdkHost.Start, given a platform, a remembered login type and the channel types of the entries in
 * order. The tests then read shared static state: PlayerPrefs, Application.platform,
 * BELNELIOMgr.Instance and the Java call log AndroidJavaObject.m_listCall.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Xunit;
using zenderix.unity3d;

public class ConfigTests
{
    [Fact]
    public void InitPicksTheRememberedChannelAndThePlatformClass()
    {
        //remembered login type 4 (facebook) first; on Android the Java class of its package
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.Android, "4", "google", "facebook");
        // Expected app ids follow the pattern "<type>-game", so "facebook-game" shows that the
        // remembered type won over the first entry, which is google.
        Assert.Equal("facebook-game", mgr.GetBELNELIOAppID());
        mgr.GetDeviceID();
        // The call log records each Java call as "<class>.<method>(<args>)", so its last entry
        // shows which channel's class answered GetDeviceID.
        Assert.Equal("com.facebook.MainActivity.GetDeviceID()", AndroidJavaObject.m_listCall[^1]);
        //remembered guest (3) with no guest entry: the first channel
        Assert.Equal("google-game", SdkHost.Start(RuntimePlatform.Android, "3", "google").GetBELNELIOAppID());
        //a plain GameData.cf, read as it is
        UnityEngine.Object.Destroy(GameObject.Find("ZendeRixRoot"));
        // Unlike the files SdkHost.Start writes, this one skips EncrypteGameData, so it holds a
        // single google entry as plain JSON.
        File.WriteAllText(Application.streamingAssetsPath + "/GameData.cf", "{\"BELNELIO\":[" + SdkHost.Entry("google") + "]}");
        BELNELIOMgr.Instance.InitBELNELIO(true, false);
        Assert.Equal("google-game", BELNELIOMgr.Instance.GetBELNELIOAppID());

        //a first entry of type debug: BELNELIODebug, whose device id is the kept guest id
        mgr = SdkHost.Start(RuntimePlatform.WindowsEditor, "", "debug", "google");
        string strDeviceID = mgr.GetDeviceID();
        Assert.True(Guid.TryParse(strDeviceID, out _));
        // The same value on a second call shows that the id is stored and not generated anew on
        // each call.
        Assert.Equal(strDeviceID, mgr.GetDeviceID());
        //a platform with no branch of its own (iOS) gets a new id too
        PlayerPrefs.SetString("BELNELIO_GusetID", "");
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.True(Guid.TryParse(mgr.GetDeviceID(), out _));
        // No Java call is expected on this path, neither from the debug class nor on iOS.
        Assert.Empty(AndroidJavaObject.m_listCall);
    }

    [Fact]
    public void ConfigQueriesReadTheCurrentChannel()
    {
        // The entries are yyb, debug and google in that order; yyb is first and so is the current
        // channel that the app-id queries read, while the label key still resolves to google.
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.Android, "", "yyb", "debug", "google");
        Assert.Equal(new[] { "yyb", "debug", "google" }, mgr.GetBELNELIOChannelLabel());
        Assert.Equal("google", mgr.GetBELNELIOChannelLabelKey());
        Assert.Equal(3, mgr.GetBELNELIOLoginChannelID());
        Assert.Equal(13, mgr.GetBELNELIOPayChannelID());
        Assert.Equal("yyb-game", mgr.GetBELNELIOAppID());
        Assert.Equal("yyb-app", mgr.GetBELNELIOChannelAppID());
        // With no remembered type the platform login type is empty; after the reset, the auto type
        // is what PlayerPrefs holds.
        Assert.Equal("", mgr.GetPlatformSDKLoginType());
        mgr.ResetPlayerLoginType();
        Assert.Equal(BELNELIOParam.m_strLoginAuto, PlayerPrefs.GetString("BELNELIO_LoginType"));

        //no google, gamecenter or facebook: the first type
        Assert.Equal("yyb", SdkHost.Start(RuntimePlatform.Android, "", "yyb", "debug").GetBELNELIOChannelLabelKey());
    }

    [Fact]
    public void AnalyticsSendsJsonDatagrams()
    {
        using UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        // The five-second timeout makes a missing datagram fail the test with a socket exception
        // instead of hanging it.
        udp.Client.ReceiveTimeout = 5000;
        int nPort = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
        // Every datagram is one JSON object: this helper checks that its appid matches the one
        // given to InitDataInfo and returns the payload under data.
        JsonElement Receive()
        {
            IPEndPoint from = null;
            JsonElement root = JsonDocument.Parse(udp.Receive(ref from)).RootElement;
            Assert.Equal("app1", root.GetProperty("appid").GetString());
            return root.GetProperty("data");
        }

        Application.platform = RuntimePlatform.Android;
        // InitDataInfo itself sends the setup record, so a datagram is read right after it, and
        // its last argument, 100, comes back as the record's time.
        BELNELIODataInfoMgr.InitDataInfo("app1", "127.0.0.1", nPort, 7, "google", "mac1", "10.0.0.2", "pixel", "imei1", "android", 100);
        JsonElement data = Receive();
        Assert.Equal(("setup", 100, 7, "google", "pixel"), (data.GetProperty("table_name").GetString(), data.GetProperty("time").GetInt32(), data.GetProperty("channel").GetInt32(), data.GetProperty("source").GetString(), data.GetProperty("device").GetString()));

        BELNELIODataInfoMgr.RegistData(101, "uid1", "openid1");
        data = Receive();
        // The register record carries the channel 7 given earlier to InitDataInfo, so that call's
        // values persist for later records.
        Assert.Equal(("regist", "uid1", "openid1", 7), (data.GetProperty("table_name").GetString(), data.GetProperty("uid").GetString(), data.GetProperty("openid").GetString(), data.GetProperty("channel").GetInt32()));

        // EventData's arguments come back as rid, zone, action and value, and the record is
        // expected to have table_name "stubs" and times 1.
        BELNELIODataInfoMgr.EventData(102, "role1", 3, "level", "9");
        data = Receive();
        Assert.Equal(("stubs", "role1", 3, "level", "9", 1), (data.GetProperty("table_name").GetString(), data.GetProperty("rid").GetString(), data.GetProperty("zone").GetInt32(), data.GetProperty("action").GetString(), data.GetProperty("value").GetString(), data.GetProperty("times").GetInt32()));

        //in the editor the device fields are the debug ones
        Application.platform = RuntimePlatform.WindowsEditor;
        // The arguments are the same as before, yet in the editor the channel becomes 10001
        // instead of the 7 passed.
        BELNELIODataInfoMgr.InitDataInfo("app1", "127.0.0.1", nPort, 7, "google", "mac1", "10.0.0.2", "pixel", "imei1", "android", 100);
        data = Receive();
        Assert.Equal((10001, "debug", "windows"), (data.GetProperty("channel").GetInt32(), data.GetProperty("source").GetString(), data.GetProperty("device").GetString()));
    }

    [Fact]
    public void GameDataEncryptsAndDecryptsInPlace()
    {
        // The test uses SdkHost's assets folder, so the path matches the one BELNELIOEncrypte
        // reads and writes.
        Application.streamingAssetsPath = SdkHost.m_strAssets;
        string strPath = Application.streamingAssetsPath + "/GameData.cf";
        byte[] plain = Encoding.UTF8.GetBytes(SdkHost.Entry("google"));
        File.WriteAllBytes(strPath, plain);

        BELNELIOEncrypte.EncrypteGameData();
        byte[] encrypted = File.ReadAllBytes(strPath);
        //4-byte big-endian length head, then AES-CBC with zero key and IV
        Assert.Equal(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(plain.Length)), encrypted[..4]);
        Aes aes = Aes.Create();
        aes.Key = new byte[16];
        // The expected body is rebuilt with .NET's Aes.EncryptCbc, so the file must match it byte
        // for byte. The head is the plain length in big-endian order; for example, a 200-byte
        // entry gives 00 00 00 C8.
        Assert.Equal(aes.EncryptCbc(plain, new byte[16]), encrypted[4..]);

        // DecrypteGameData rewrites the file in place, and the exact original bytes must come
        // back.
        BELNELIOEncrypte.DecrypteGameData();
        Assert.Equal(plain, File.ReadAllBytes(strPath));
        // The in-memory pair must round-trip as well when both are given the same second argument,
        // 2.
        Assert.Equal(plain, BELNELIOEncrypte.Decrypte(BELNELIOEncrypte.Encrypte(plain, 2), 2));
    }

    [Fact]
    public void HttpAnswersMinusOneWhenNothingListensOrOnFailure()
    {
        string strText = null;
        SdkHost.Start(RuntimePlatform.Android, "", "google");
        // m_strDeadHttps names a port where nothing listens; the callback must still be called,
        // with "-1" and not an exception.
        ZendeRixTools.Instance.StartWWWW(SdkHost.m_strDeadHttps + "/login?", str => strText = str);
        SdkHost.RunUntil(() => strText != null);
        Assert.Equal("-1", strText);

        //and on a non-success status
        strText = null;
        ZendeRixTools.Instance.StartWWWW(SdkHost.m_strHttps + "/nothing?", str => strText = str);
        SdkHost.RunUntil(() => strText != null);
        Assert.Equal("-1", strText);
    }
}
