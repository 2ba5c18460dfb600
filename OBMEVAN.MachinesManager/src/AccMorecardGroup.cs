namespace OBMEVAN.Data.Model
{
    /// <summary>
    /// One member group of an unlock combination.
    /// </summary>
    public class AccMorecardGroup
    {
        public int comb_id;
        public int group_id;
    }
}
