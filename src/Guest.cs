using System;
using System.Data;
using System.Data.SqlClient;

using Core;

namespace Guest
{
    /// <summary>
    /// Guest and companion look-ups for seating. Each method runs one stored procedure, clears the
    /// error state first, and on failure sets ErrorFlag and ErrorLog and returns null.
    /// </summary>
    public class Guest
    {
        ClsSQLHelper ocSql;

        private bool cErrorFlag;
        private string cErrorLog;

        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = String.Empty;
        }

        public bool ErrorFlag
        {
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }

        public string ErrorLog
        {
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }

        public Guest()
        {
            ocSql = new ClsSQLHelper();
        }

        /// <summary>
        /// The guest or companion record of a user: GuestId and GuestType.
        /// </summary>
        public DataTable GetGuestIdAndType(int vUserId)
        {
            return ReadTable("DB_GetGuestIdAndType", "spGetGuestIdAndType", new[] { "GuestId", "GuestType" },
                BigInt("@UserId", vUserId));
        }

        /// <summary>
        /// The guest's companions who attend the occasion: UserId and AdultStatus.
        /// </summary>
        public DataTable GetGuestAttCompanions(int vGuestId, int vEventId, int vOccId, int vGuestType)
        {
            return ReadTable("DB_GetGuestAttCompanions", "spGetGuestAttCompanions", new[] { "UserId", "AdultStatus" },
                BigInt("@GuestId", vGuestId), BigInt("@EventId", vEventId), BigInt("@OccId", vOccId), Int("@GuestType", vGuestType));
        }

        /// <summary>
        /// Everyone who already holds a chair in the occasion: UserId.
        /// </summary>
        public DataTable GetChairAllocatUser(int vOccId, int vEventId)
        {
            return ReadTable("DB_GetChairAllocatUser", "spGetChairAllocatUser", new[] { "UserId" },
                BigInt("@OccId", vOccId), BigInt("@EventId", vEventId));
        }

        /// <summary>
        /// The group's guests, companions left out, that the user added: UserId and AdultStatus.
        /// </summary>
        public DataTable GetAllGuestGroupUserId(int vOccId, int vEventId, int vGroupId, int vUserId)
        {
            return ReadTable("DB_GetAllGuestGroupUserId", "spGetAllGuestGroupUserId", new[] { "UserId", "AdultStatus" },
                BigInt("@OccId", vOccId), BigInt("@EventId", vEventId), BigInt("@GroupId", vGroupId), BigInt("@UserId", vUserId));
        }

        public DataTable GetAllGuestGroupUserCompanion(int vOccId, int vEventId, int vGroupId, int vGuestId, int vGuestType)
        {
            return ReadTable("DB_GetAllGuestGroupUserCompanion", "spGetAllGuestGroupUserCompanion", new[] { "UserId", "AdultStatus" },
                BigInt("@OccId", vOccId), BigInt("@EventId", vEventId), BigInt("@GroupId", vGroupId),
                BigInt("@GuestId", vGuestId), Int("@GuestType", vGuestType));
        }

        /// <summary>
        /// The group's guests attending the occasion, companions left out: UserId and AdultStatus.
        /// </summary>
        public DataTable GetAllGuestGroupWiseWithOutComp(int vOccId, int vEventId, int vGroupId)
        {
            return ReadTable("DB_GetAllGuestGroupWiseWithOutComp", "spGetAllGuestGroupWiseWithOutComp", new[] { "UserId", "AdultStatus" },
                BigInt("@OccId", vOccId), BigInt("@EventId", vEventId), BigInt("@GroupId", vGroupId));
        }

        /// <summary>
        /// The event's guests attending the occasion, companions left out: UserId and AdultStatus.
        /// </summary>
        public DataTable GetAllGuestWithOutComp(int vOccId, int vEventId)
        {
            return ReadTable("DB_GetAllGuestWithOutComp", "spGetAllGuestWithOutComp", new[] { "UserId", "AdultStatus" },
                BigInt("@OccId", vOccId), BigInt("@EventId", vEventId));
        }

        public DataTable GetUserName(int vGuestId, int vGuestType)
        {
            return ReadTable("DB_GetUserName", "spGetUserName", new[] { "FirstName", "LastName" },
                BigInt("@GuestId", vGuestId), Int("@GuestType", vGuestType));
        }

        private static SqlParameter BigInt(string vName, int vValue)
        {
            SqlParameter oParam = new SqlParameter(vName, SqlDbType.BigInt);
            oParam.Value = vValue;
            return oParam;
        }

        private static SqlParameter Int(string vName, int vValue)
        {
            SqlParameter oParam = new SqlParameter(vName, SqlDbType.Int);
            oParam.Value = vValue;
            return oParam;
        }

        /// <summary>
        /// Runs the procedure and copies the named columns of its rows into an untyped table; an
        /// empty table means no rows, null means the call failed.
        /// </summary>
        private DataTable ReadTable(string vLabel, string cSqlStmt, string[] aColumns, params SqlParameter[] vParam)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                foreach (string cColumn in aColumns)
                {
                    dt.Columns.Add(cColumn);
                }

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    DataRow dr = dt.NewRow();
                    foreach (string cColumn in aColumns)
                    {
                        dr[cColumn] = rdr[cColumn];
                    }
                    dt.Rows.Add(dr);
                }
                rdr.Close();

                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = vLabel + " :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
    }
}
