namespace zenderix.unity3d
{
    public class TortaDorPayData  {
        public eResultInfo m_eErrorCode = 0;
        public string m_strErrorInfo;
        public string m_strOrderID;
    };
}
