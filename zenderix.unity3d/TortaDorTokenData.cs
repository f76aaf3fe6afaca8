/*
 * Result holder with an eResultInfo code that defaults to success, error text, and strings for
 * channel, open IDs, token, time, key index and bind number.
 */
namespace zenderix.unity3d
{
    public class TortaDorTokenData
    {
        public eResultInfo m_eErrorCode = eResultInfo.Result_Success;
        public string m_strErrorInfo;

        public string m_strChannel;
        public string m_strOpenID;
        public string m_strTortaDorOpenID;
        public string m_strTortaDorToken;
        public string m_strTime;
        public string m_strKeyIndex;
        public string m_ezbindNum;
    };
}
