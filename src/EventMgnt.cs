using System;
using System.Data;
using System.Data.SqlClient;

using Core;

namespace Event
{
    /// <summary>
    /// Event management calls used by seating. Each method clears the error state first, and on
    /// failure sets ErrorFlag and ErrorLog and returns false.
    /// </summary>
    public class EventMgnt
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

        public EventMgnt()
        {
            ocSql = new ClsSQLHelper();
        }

        /// <summary>
        /// Stores chair number vChairNo of the table, seating vGuestId there (0 = empty).
        /// </summary>
        public bool StoreTableChairs(int vTableId, int vGuestId, int vChairNo)
        {
            try
            {
                ClearErrors();

                String cSqlStmt = "spStoreTableChairs";
                SqlParameter[] vParam = new SqlParameter[3];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;

                vParam[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                vParam[1].Value = vGuestId;

                vParam[2] = new SqlParameter("@ChairNo", SqlDbType.Int);
                vParam[2].Value = vChairNo;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreTableChairs :" + ex.Message;
                return false;
            }
        }
    }
}
