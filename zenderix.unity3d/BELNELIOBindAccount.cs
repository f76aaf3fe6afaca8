/*
 * Plain result holder: an eResultInfo code that starts as Result_Success, plus a string for error
 * text.
 */
namespace zenderix.unity3d
{
    public class BELNELIOBindAccount
    {
        public eResultInfo m_eErrorCode = eResultInfo.Result_Success;
        public string m_strErrorInfo;
    };
}
