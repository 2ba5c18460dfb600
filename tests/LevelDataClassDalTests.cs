/*
 * Checks that LevelDataClassDal.GetList returns one row for each acc_levelset_emp assignment,
 * joined to its level, time segment and USERINFO row, with DBNull where the level or user row is
 * missing. Run executes each setup statement on its own connection from OBMEVAN_DB_CONNECTION.
 */
using System;
using System.Data;
using Npgsql;
using OBMEVAN.Data.IDAL;
using OBMEVAN.Data.SqlDbDAL;
using Xunit;

public class LevelDataClassDalTests
{
    private static void Run(string sql, params object[] values)
    {
        using (NpgsqlConnection connection = new NpgsqlConnection(Environment.GetEnvironmentVariable("OBMEVAN_DB_CONNECTION")))
        using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
        {
            // Parameters are added without names, so they bind in order to $1, $2 and so on.
            foreach (object value in values)
                command.Parameters.Add(new NpgsqlParameter { Value = value });
            connection.Open();
            command.ExecuteNonQuery();
        }
    }

    [Fact]
    public void GetListKeepsEveryAssignmentWithNullsWhereRowsAreMissing()
    {
        // Assignments are deleted before levels, segments and users, so each run starts from empty
        // tables.
        Run("DELETE FROM acc_levelset_emp; DELETE FROM acc_levelset; DELETE FROM acc_timeseg; DELETE FROM USERINFO");
        Run("INSERT INTO acc_timeseg (id, timeseg_name) VALUES ($1, $2)", 1, "Office hours");
        Run("INSERT INTO acc_levelset (id, level_name, level_timeseg_id) VALUES ($1, $2, $3)", 1, "Main door", 1);
        Run("INSERT INTO USERINFO (USERID, Badgenumber, Name, CardNo) VALUES ($1, $2, $3, $4)", 1, "101", "Ann", "5001");
        Run("INSERT INTO USERINFO (USERID, Badgenumber, Name, CardNo) VALUES ($1, $2, $3, $4)", 2, "102", "Bob", "5002");
        // Row 3 points at level 9 and row 4 at employee 9, and neither exists, so GetList must
        // keep rows whose joins find nothing.
        Run("INSERT INTO acc_levelset_emp (id, acclevelset_id, employee_id) VALUES ($1, $2, $3), ($4, $5, $6), ($7, $8, $9), ($10, $11, $12)",
            1, 1, 1, 2, 1, 2, 3, 9, 1, 4, 1, 9);

        ILevelDataClass dal = new LevelDataClassDal();
        // An empty filter sorted by "id" orders rows by assignment id, so rows[2] is the
        // missing-level row and rows[3] the missing-user row.
        DataRow[] rows = dal.GetList().Tables[0].Select("", "id");

        Assert.Equal(4, rows.Length);
        Assert.Equal(new object[] { "Main door", "Office hours", "101", "Ann", "5001" },
            new[] { rows[0]["level_name"], rows[0]["timeseg_name"], rows[0]["Badgenumber"], rows[0]["Name"], rows[0]["CardNo"] });
        Assert.Equal("Bob", rows[1]["Name"]);
        Assert.Equal(DBNull.Value, rows[2]["level_name"]);
        Assert.Equal(DBNull.Value, rows[2]["timeseg_name"]);
        Assert.Equal("101", rows[2]["Badgenumber"]);
        Assert.Equal("Main door", rows[3]["level_name"]);
        Assert.Equal(DBNull.Value, rows[3]["Badgenumber"]);
        Assert.Equal(DBNull.Value, rows[3]["CardNo"]);
    }
}
