/*
 * Holds the login-type codes as digit strings "0" to "7", which other code compares against
 * incoming login strings with ==. The fields are static and writable, so reassigning one changes
 * every such comparison.
 */
namespace zenderix.unity3d
{
    public class BELNELIOParam  {
        public static string m_strLoginAuto        = "0";
        public static string m_strLoginQQ          = "1";
        public static string m_strLoginWx          = "2";
        public static string m_strLoginGuest       = "3";
        public static string m_strLoginFaceBook    = "4";
        public static string m_strLoginGameCenter  = "5";
        public static string m_strLoginGoogle      = "6";
        public static string m_strDebug            = "7";
    };
}
