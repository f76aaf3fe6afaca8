using System.Collections.Generic;
using UnityEngine;
using Xunit;
using zenderix.unity3d;
using static UnityEngine.AndroidJavaObject;

public class PayTests
{
    [Fact]
    public void PayCreatesAnOrderAndVerifiesIt()
    {
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.Android, "", "google");
        SdkHost.Login(mgr, "6", "1;1;gp9;tok;;6");
        //the billing stand-in answers unpaid
        TortaDorPayData pay = SdkHost.Pay(mgr, "gem300", "1;1;receipt;gem300;serial1");
        Assert.Equal((eResultInfo.Result_Pay_Server_Fail, "unpaid"), (pay.m_eErrorCode, pay.m_strErrorInfo));
        string strOrderCall = m_listCall.FindLast(str => str.Contains(".Pay("));
        Assert.Matches(@"^com\.google\.MainActivity\.Pay\(order\d+,\{""ProductID"":""gem300"",""MoneyAmount"":""4\.99""\},,,\)$", strOrderCall);

        //paid: the order id, and Java told to finish
        SdkHost.m_server.m_isPaid = true;
        pay = SdkHost.Pay(mgr, "gem60", "1;1;receipt;gem60;serial2");
        // m_isPaid is reset right away, because every test shares the one server object.
        SdkHost.m_server.m_isPaid = false;
        Assert.Equal(eResultInfo.Result_Success, pay.m_eErrorCode);
        // The paid order id must be the one passed to the latest Java Pay call.
        Assert.Contains(".Pay(" + pay.m_strOrderID + ",", m_listCall.FindLast(str => str.Contains(".Pay(")));
        // After a verified payment, Java is told to finish with the product and the serial from
        // the answer's last field.
        Assert.Equal("com.google.MainActivity.PayFinishSuc(gem60,serial2)", m_listCall[^1]);
    }

    [Fact]
    public void PayErrorsGiveTheirResult()
    {
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.Android, "", "google");
        SdkHost.Login(mgr, "6", "1;1;gp9;tok;;6");
        Assert.Equal(eResultInfo.Result_Pay_Cancel, SdkHost.Pay(mgr, "gem60", "0").m_eErrorCode);
        // A bare "0" is a cancel, while a success with only three fields is a plain failure.
        Assert.Equal(eResultInfo.Result_Fail, SdkHost.Pay(mgr, "gem60", "1;1;receipt").m_eErrorCode);
        //success without verify
        Assert.Equal(eResultInfo.Result_Success, SdkHost.Pay(mgr, "gem60", "1;2").m_eErrorCode);
        //the order made, then the verify finds no server (the release one, where nothing listens)
        TortaDorPayData pay = null;
        mgr.Pay("gem60", new Dictionary<ePayInfo, string>(), data => pay = data);
        // Waiting for the Java Pay call means the order was made on the debug server before
        // logging is switched off for the verify.
        SdkHost.RunUntil(() => m_listCall[^1].Contains(".Pay("));
        BELNELIOEncrypte.SetIsShowDebugLog(false);
        SdkHost.Send("PayCallBack", "1;1;receipt;gem60;serial3");
        SdkHost.RunUntil(() => pay != null);
        Assert.Equal(eResultInfo.Result_SDK_Timeout, pay.m_eErrorCode);
        //no server for the order
        Assert.Equal(eResultInfo.Result_Create_Order_Fail, SdkHost.Pay(mgr, "gem60", null).m_eErrorCode);
        //an order refused (an unknown product)
        BELNELIOEncrypte.SetIsShowDebugLog(true);
        // With debug back on, the server is reached, and it refuses gem0 with "product_id error"
        // because the product has no price.
        Assert.Equal(eResultInfo.Result_Create_Order_Fail, SdkHost.Pay(mgr, "gem0", null).m_eErrorCode);
    }

    [Fact]
    public void RestoreOnGoogleAndOnOtherChannels()
    {
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.Android, "", "google");
        mgr.Restore(true);
        // Restore's bool reaches Java as .NET prints it: True.
        Assert.Equal("com.google.MainActivity.Restore(True)", m_listCall[^1]);
        //google: straight to RestoreProductID
        SdkHost.Send("RestoreCallBack", "gem60;serial5");
        Assert.Equal("com.google.MainActivity.RestoreProductID(gem60)", m_listCall[^1]);

        //other channels: an order first, then RestoreProductID; an unknown product is finished at once
        mgr = SdkHost.Start(RuntimePlatform.Android, "", "facebook");
        SdkHost.Send("RestoreCallBack", "gem60;serial6");
        // The order step goes through the server, so frames run until the RestoreProductID call
        // appears.
        SdkHost.RunUntil(() => m_listCall[^1] == "com.facebook.MainActivity.RestoreProductID(gem60)");
        SdkHost.Send("RestoreCallBack", "gem0;serial7");
        SdkHost.RunUntil(() => m_listCall[^1] == "com.facebook.MainActivity.PayFinishSuc(gem0,)");
    }

    [Fact]
    public void RoleReportsReachJavaAsJsonOutsideTheEditor()
    {
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.Android, "", "google");
        Dictionary<eExtInfo, string> dictInfo = new Dictionary<eExtInfo, string> { { eExtInfo.RoleID, "r1" }, { eExtInfo.RoleLev, "9" } };
        void Report()
        {
            mgr.CreatRole(dictInfo);
            mgr.EnterGame(dictInfo);
            mgr.GameUpdeteLevel(dictInfo);
            mgr.GameUpdateRoleName(dictInfo);
        }
        Report();
        string strJson = "({\"RoleID\":\"r1\",\"RoleLev\":\"9\"})";
        // Every report sends the role info as one JSON argument, so stripping the class and the
        // JSON leaves just the four method names in call order.
        Assert.Equal(new[] { "CreatRole", "EnterGame", "GameUpdeteLevel", "GameUpdateRoleName" }, m_listCall.ConvertAll(str => str.Replace("com.google.MainActivity.", "").Replace(strJson, "")));

        Application.platform = RuntimePlatform.WindowsEditor;
        Report();
        // In the editor nothing is added to the log, so the count stays at the four calls from
        // Android.
        Assert.Equal(4, m_listCall.Count);
    }

    [Fact]
    public void OtherPlatformCallsReachJava()
    {
        BELNELIOMgr mgr = SdkHost.Start(RuntimePlatform.Android, "", "google");
        mgr.Logout();
        mgr.ExitGame();
        mgr.CustomerService(2);
        mgr.GetSDKPlatformKey();
        mgr.GetDeviceModel();
        mgr.GetDeviceOS();
        // GetSDKPlatformKey is expected to reach Java as GetChannelLabel.
        Assert.Equal(new[] { "Logout()", "ExitGame()", "CustomerService(2)", "GetChannelLabel()", "GetDeviceModel()", "GetDeviceOS()" }, m_listCall.ConvertAll(str => str.Replace("com.google.MainActivity.", "")));

        //SetHttpType: the native side names what the next answer is for (4: a bind)
        BELNELIOBindAccount bind = null;
        mgr.SetBindAccountCallBack(data => bind = data);
        SdkHost.Send("SetHttpType", "4");
        SdkHost.Send("LoginCallBack", "0");
        // After SetHttpType 4, a failing LoginCallBack is routed to the bind callback rather than
        // to a login callback.
        Assert.Equal(eResultInfo.Result_Login_SDK_Fail, bind.m_eErrorCode);

        //Destory drops the callbacks
        bind = null;
        mgr.Destory();
        SdkHost.Send("LoginCallBack", "0");
        Assert.Null(bind);
    }
}
