/*
 * Lists every employee-to-access-level assignment with its level name, time segment name and the
 * employee's user details, returned as a DataSet from one fixed SQL query.
 */
using System.Data;
using System.Text;
using System.Data.SqlClient;
using OBMEVAN.Data.IDAL;
using OBMEVAN.Data.DBUtility;
namespace OBMEVAN.Data.SqlDbDAL
{
	/// <summary>
	/// 数据访问类:LevelDataClassDal
	/// </summary>
	public class LevelDataClassDal:ILevelDataClass
	{
      
        #region  ExtensionMethod

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetList()
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select FF.*,USERINFO.Badgenumber, USERINFO.Name,USERINFO.lastname,USERINFO.Gender,USERINFO.CardNo from (");
            strSql.Append("select acc_levelset_emp.id,acc_levelset_emp.acclevelset_id,acc_levelset_emp.employee_id, EE.level_name,EE.timeseg_name FROM acc_levelset_emp ");
            strSql.Append("left join ( ");
            strSql.Append("select acc_levelset.id,acc_levelset.level_name,acc_timeseg.timeseg_name FROM acc_levelset ");
            strSql.Append("left join  acc_timeseg on acc_timeseg.id= acc_levelset.level_timeseg_id ");
            // Left joins keep assignments whose level or time segment has no match, leaving those
            // name columns null.
            strSql.Append(" ) as EE on acc_levelset_emp.acclevelset_id=EE.id ");
            strSql.Append(" ) as FF ");
            // Assignments with no matching USERINFO row still appear, with null user columns.
            strSql.Append("left join  USERINFO on FF.employee_id=USERINFO.USERID ");

			// The query has no filter or ordering, so all assignment rows come back.
			return DbHelperSQL.Query(strSql.ToString());
		}

		#endregion  ExtensionMethod
	}
}
