namespace ZK.Utils
{
    /// <summary>
    /// The texts of the program's messages. No translations are loaded here, so each message is
    /// its default text.
    /// </summary>
    public static class ShowMsgInfos
    {
        public static string GetInfo(string key, string defaultText)
        {
            return defaultText;
        }
    }
}
