using System.Data;

namespace OBMEVAN.Data.IDAL
{
    /// <summary>
    /// Access to employees' access-level assignments.
    /// </summary>
    public interface ILevelDataClass
    {
        DataSet GetList();
    }
}
