/*
 * Gives the data classes SQL Server access through a connection string taken from the environment.
 * ExecuteReader runs on a connection the caller opened with OpenDatabaseConnection and must close.
 * ExecuteScalar and ExecuteNonQuery open and close their own connection from the string they are
 * given, and all three build their command in CreateCommand.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Core
{
    /// <summary>
    /// Opens SQL Server connections and runs commands for the data classes. The connection string
    /// is the setting TABLECHAIRS_CONNECTION (an environment variable).
    /// </summary>
    public class ClsSQLHelper
    {
        public string connString()
        {
            // Read again on each call, and null when the variable is unset, so a change to the
            // variable reaches the next connection opened.
            return Environment.GetEnvironmentVariable("TABLECHAIRS_CONNECTION");
        }

        public SqlConnection OpenDatabaseConnection()
        {
            SqlConnection conn = new SqlConnection(connString());
            conn.Open();
            return conn;
        }

        public void CloseDatabaseConncetion(SqlConnection conn)
        {
            if (conn != null)
            {
                conn.Close();
            }
        }

        /// <summary>
        /// The reader stays open on conn; the caller closes both.
        /// </summary>
        public SqlDataReader ExecuteReader(SqlConnection conn, CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
        {
            SqlCommand cmd = CreateCommand(conn, cmdType, cmdText, cmdParms);
            return cmd.ExecuteReader();
        }

        public object ExecuteScalar(string connectionString, CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
        {
            // The using block closes the connection after the command returns and also when it
            // throws, so the exception still reaches the caller.
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                return CreateCommand(conn, cmdType, cmdText, cmdParms).ExecuteScalar();
            }
        }

        public int ExecuteNonQuery(string connectionString, CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                return CreateCommand(conn, cmdType, cmdText, cmdParms).ExecuteNonQuery();
            }
        }

        private SqlCommand CreateCommand(SqlConnection conn, CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
        {
            SqlCommand cmd = new SqlCommand(cmdText, conn);
            cmd.CommandType = cmdType;
            if (cmdParms != null)
            {
                // The parameter objects are attached as they are, and a SqlParameter can belong to
                // only one command's collection at a time, so each call needs a new array.
                cmd.Parameters.AddRange(cmdParms);
            }
            return cmd;
        }
    }
}
