/*
 * Translates between login-type code strings, platform channel names and the ePlatformChannel
 * enum. GetPlatfromName looks up a name in a table by the enum's integer value.
 * GetGameDataKeyByLoginType maps a login code to one of those names, and GetBELNELIOParamLogin
 * maps a configured name back to a login code. The single instance is created lazily on first
 * access to Instance.
 */
namespace zenderix.unity3d
{
    /// <summary>
    /// Member order must match m_strPlatformName, since each value is used as an array index;
    /// platform_end supplies the array length (7) and is not itself a valid index.
    /// </summary>
    public enum ePlatformChannel
	{
        auto = 0,
        guest,
        google,
        facebook,
        gamecenter,
        yyb,
        debug,
        platform_end,
    }

    internal class BELNELIOPlatform {
        static BELNELIOPlatform _Instance = null;
        public static BELNELIOPlatform Instance {
            get {
                if (_Instance == null) {
                    _Instance = new BELNELIOPlatform ();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// platform_end, or any cast value outside 0 to 6, throws IndexOutOfRangeException.
        /// </summary>
        public string GetPlatfromName(ePlatformChannel name)
        {
            return m_strPlatformName[(int)name];
        }

        /// <summary>
        /// Example: "6" gives "google", and both the QQ code "1" and the Wx code "2" give "yyb";
        /// null or an unknown code such as "9" falls through to "auto".
        /// </summary>
        public string GetGameDataKeyByLoginType(string strLoginType)
        {
            string strKey = "";

            if (strLoginType == BELNELIOParam.m_strLoginGoogle) {
                strKey = GetPlatfromName(ePlatformChannel.google);
            } else if (strLoginType == BELNELIOParam.m_strLoginFaceBook) {
                strKey = GetPlatfromName(ePlatformChannel.facebook);
            } else if (strLoginType == BELNELIOParam.m_strLoginGameCenter) {
                strKey = GetPlatfromName(ePlatformChannel.gamecenter);
            } else if (strLoginType == BELNELIOParam.m_strLoginGuest) {
                strKey = GetPlatfromName(ePlatformChannel.guest);
            } else if (strLoginType == BELNELIOParam.m_strLoginQQ || strLoginType == BELNELIOParam.m_strLoginWx) {
                strKey = GetPlatfromName(ePlatformChannel.yyb);
            } else if(strLoginType == BELNELIOParam.m_strDebug) {
                strKey = GetPlatfromName(ePlatformChannel.debug);
            }else {
                strKey = GetPlatfromName(ePlatformChannel.auto);
            }
            BELNELIOEncrypte.DebugLog("ZendeRix:return strKey " + strKey);
            return strKey;
        }

        /// <summary>
        /// Only "guest", "google", "facebook" and "gamecenter" are recognised, with case-sensitive
        /// matching; every other input, including "yyb" and "debug", gives the auto code "0", so
        /// this is not an exact inverse of GetGameDataKeyByLoginType.
        /// </summary>
        public string GetBELNELIOParamLogin(string strConfig)
        {
            string strResulst = "";
            if (strConfig == "guest"){
                strResulst = BELNELIOParam.m_strLoginGuest;
            }
            else if (strConfig == "google")
            {
                strResulst = BELNELIOParam.m_strLoginGoogle;
            }
            else if (strConfig == "facebook")
            {
                strResulst = BELNELIOParam.m_strLoginFaceBook;
            }
            else if (strConfig == "gamecenter")
            {
                strResulst = BELNELIOParam.m_strLoginGameCenter;
            }
            else {
                strResulst = BELNELIOParam.m_strLoginAuto;
            } 
            return strResulst;
        }

        /// <summary>
        /// Entries line up with ePlatformChannel by position, and the declared size comes from
        /// platform_end, so adding an enum member without adding a name here fails to compile.
        /// </summary>
        string[] m_strPlatformName = new string[(int)ePlatformChannel.platform_end] {
            "auto",
            "guest",
            "google",
            "facebook",
            "gamecenter",
            "yyb",
            "debug",
        };
    }
}
