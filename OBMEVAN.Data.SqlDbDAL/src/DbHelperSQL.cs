using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Npgsql;

namespace OBMEVAN.Data.DBUtility
{
    /// <summary>
    /// Runs SQL on the program's database. The provider and the connection string are settings:
    /// the environment variables OBMEVAN_DB_PROVIDER (SqlClient, the default, or Npgsql) and
    /// OBMEVAN_DB_CONNECTION.
    /// </summary>
    public static class DbHelperSQL
    {
        private static DbProviderFactory Factory
        {
            get
            {
                if (Environment.GetEnvironmentVariable("OBMEVAN_DB_PROVIDER") == "Npgsql")
                    return NpgsqlFactory.Instance;
                return SqlClientFactory.Instance;
            }
        }

        /// <summary>
        /// Returns the rows of a query in a DataSet.
        /// </summary>
        public static DataSet Query(string SQLString)
        {
            DbProviderFactory factory = Factory;
            using (DbConnection connection = factory.CreateConnection())
            {
                connection.ConnectionString = Environment.GetEnvironmentVariable("OBMEVAN_DB_CONNECTION");
                DataSet ds = new DataSet();
                DbDataAdapter adapter = factory.CreateDataAdapter();
                adapter.SelectCommand = connection.CreateCommand();
                adapter.SelectCommand.CommandText = SQLString;
                connection.Open();
                adapter.Fill(ds, "ds");
                return ds;
            }
        }
    }
}
