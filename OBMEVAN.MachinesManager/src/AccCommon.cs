namespace ZK.ConfigManager
{
    public static class AccCommon
    {
        /// <summary>
        /// 1 when users verify with their e-card password (MVerifyPass) instead of PassWord.
        /// </summary>
        public static int IsECardTong = 0;
    }
}
