/*
 * Declares the enums shared across the SDK layer: field keys for extra role information, a
 * login-info key, field keys for payment information, and result codes. None of the enums sets
 * explicit values beyond the first member, so each member's integer value is its position.
 * Inserting a member in the middle therefore shifts the value of every member after it.
 */
namespace zenderix.unity3d
{
    public enum eExtInfo
    {
        GameName = 0,
        OpenID,
        RoleID,
        RoleName,
        RoleOldName,
        RoleLev,
        ServerID,
        ZoneID,
        ZoneName,
        Balance,
        VipLev,
        PartyName,
        CreateTimes,
        ExtInfo,
    }

    public enum eLoginInfo
    {
        Login_Type = 0,
    }

    public enum ePayInfo
    {
        GameName = 0,
        OpenID,
        MoneyAmount,
        RoleID,
        RoleName,
        RoleLev,
        ServerID,
        ZoneID,
        ZoneName,
        PartyName,
        Balance,
        ProductName,
        ProductID,
        TableProductID,
        ProductNum,
        CallBackUrl,
        VipLev,
        IsSandBox,
    }

    public enum eResultInfo
    {
        /// <summary>
        /// Result_Success is zero, so a default-initialised eResultInfo reads as success.
        /// </summary>
        Result_Success = 0,
        Result_Fail,
        Result_Login_SDK_Fail,
        Result_SDK_Param,
        Result_SDK_Timeout,
        Result_SDK_Server_Fail,
        Result_Create_Order_Fail,
        Result_Pay_Cancel,
        Result_Pay_Server_Fail,
        Result_GameCenter_Fail,
        Result_Account_Has_Bind,
    }
}
