/*
 * Result holder with an eResultInfo code that defaults to success, error text and an order ID
 * string.
 */
namespace zenderix.unity3d
{
    public class TortaDorPayData  {
        public eResultInfo m_eErrorCode = eResultInfo.Result_Success;
        public string m_strErrorInfo;
        public string m_strOrderID;
    };
}
