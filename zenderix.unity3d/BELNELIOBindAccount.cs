namespace zenderix.unity3d
{
    public class BELNELIOBindAccount
    {
        public eResultInfo m_eErrorCode = 0;
        public string m_strErrorInfo;
    };
}
