namespace OBMEVAN.Data.Model.PullSDK
{
    /// <summary>
    /// A user's access: the time segment whose device zones the user gets.
    /// </summary>
    public class ObjUserAuthorize
    {
        public string Pin;
        public int AuthTimeSegId;
    }
}
