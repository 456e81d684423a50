// Stand-in for SqlHelper of Microsoft's data access block, which is not served here, and for SQL
// Server, which cannot be had here: it runs the same stored procedure with the same parameter values
// on MariaDB through MySqlConnector, with the server, database, user and password of the given
// connection's connection string.
using System;
using System.Data;
using System.Data.SqlClient;
using MySqlConnector;

public static class SqlHelper
{
    public static DataSet ExecuteDataset(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
    {
        SqlConnectionStringBuilder sql = new SqlConnectionStringBuilder(connection.ConnectionString);
        MySqlConnectionStringBuilder my = new MySqlConnectionStringBuilder { Server = sql.DataSource, Database = sql.InitialCatalog, UserID = sql.UserID, Password = sql.Password };
        using (MySqlConnection con = new MySqlConnection(my.ConnectionString))
        using (MySqlCommand cmd = new MySqlCommand(commandText.Replace("..", "."), con))
        {
            cmd.CommandType = commandType;
            con.Open();
            // MariaDB has no parameter defaults: the procedure's parameters that the call leaves out go as NULL.
            MySqlCommandBuilder.DeriveParameters(cmd);
            foreach (MySqlParameter p in cmd.Parameters)
            {
                p.Value = DBNull.Value;
            }
            foreach (SqlParameter p in commandParameters)
            {
                cmd.Parameters[p.ParameterName].Value = p.Value;
            }
            DataSet ds = new DataSet();
            new MySqlDataAdapter(cmd).Fill(ds);
            return ds;
        }
    }
}
