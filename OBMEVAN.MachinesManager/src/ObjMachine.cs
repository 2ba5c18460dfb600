namespace OBMEVAN.Data.Model.PullSDK
{
    /// <summary>
    /// A terminal found by a search. This terminal serves no search, so nothing fills it.
    /// </summary>
    public class ObjMachine
    {
    }
}
