using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using zenderix.unity3d;

//the SDK keeps its state in statics, as Unity does
[assembly: CollectionBehavior(DisableTestParallelization = true)]

//plays the host's part: the game's GameData.cf, a fresh SDK as at a new start, the frames and the native answers
static class SdkHost
{
    public static string m_strHttps = "http://127.0.0.1:1";

    //one channel entry; its ids are made from the type (LoginChannelID is the type's length, PayChannelID that plus 10)
    public static string Entry(string strType)
    {
        return $$"""{"GameID":"{{strType}}-game","type":"{{strType}}","PackageName":"com.{{strType}}","Https":"{{m_strHttps}}/release","Https_Debug":"{{m_strHttps}}","LoginChannelID":"{{strType.Length}}","PayChannelID":"{{strType.Length + 10}}","cch_id":"","app_id":"{{strType}}-app","md_id":""}""";
    }

    //a new start: the old root object destroyed, the remembered login type set, GameData.cf written and encrypted, InitBELNELIO
    public static BELNELIOMgr Start(RuntimePlatform platform, string strLoginType, params string[] arrType)
    {
        GameObject root = GameObject.Find("ZendeRixRoot");
        if (root != null)
        {
            UnityEngine.Object.Destroy(root);
        }
        PlayerPrefs.SetString("BELNELIO_LoginType", strLoginType);
        PlayerPrefs.SetString("BELNELIO_GusetID", "");
        AndroidJavaObject.m_listCall.Clear();
        Application.platform = platform;
        Application.streamingAssetsPath = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Application.streamingAssetsPath + "/GameData.cf", "{\"BELNELIO\":[" + string.Join(",", Array.ConvertAll(arrType, Entry)) + "]}");
        BELNELIOEncrypte.EncrypteGameData();
        BELNELIOMgr.Instance.InitBELNELIO(true);
        return BELNELIOMgr.Instance;
    }

    public static void RunUntil(Func<bool> isDone)
    {
        for (int i = 0; i < 1000 && !isDone(); i++)
        {
            MonoBehaviour.RunFrame();
            Thread.Sleep(10);
        }
        Assert.True(isDone(), "no answer within 10 s");
    }

    //the native SDK's answer, as UnitySendMessage("ZendeRixRoot", method, text)
    public static void Send(string strMethod, string strText)
    {
        GameObject.Find("ZendeRixRoot").SendMessage(strMethod, strText);
    }
}
