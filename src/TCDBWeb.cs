/*
 * Reads and writes table seating coordinates through stored procedures, using one SQL helper
 * created per instance. Each public method first clears the error state, builds a typed parameter
 * array and runs its procedure. On any exception it sets the error flag and a prefixed message,
 * then returns null or false instead of throwing. The two read methods open a connection, copy
 * each reader row into a DataTable with fixed column names, and hand the connection back to the
 * helper in a finally block. The write method passes the helper's connection string instead of an
 * open connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Core;

namespace TableChairsMaster
{
    public class TCDBWeb
    {
        #region Properties

        ClsSQLHelper ocSql;

        /// <summary>
        /// Set true by any method that caught an exception; every data method clears it first, so
        /// it reflects only the most recent call.
        /// </summary>
        bool cErrorFlag;
        string cErrorLog;

        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = String.Empty;
        }

        public bool ErrorFlag{
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }

        public string ErrorLog{
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }

        public TCDBWeb()
        {
            ocSql = new ClsSQLHelper();
        }

        #endregion

        #region Occaision

        public DataTable GetOccTableListWithCoOrdinates(int vOccId, int vEventId)
        {
            SqlConnection oConn = null;

            try
            {
                ClearErrors() ;                
                DataTable dt = new DataTable();

                // Columns are added without a type, so the DataTable stores every value,
                // coordinates included, as a string.
                dt.Columns.Add("TableId");
                dt.Columns.Add("OccTableId");
                dt.Columns.Add("TableName");
                dt.Columns.Add("TableTypeId");
                dt.Columns.Add("TableType");
                dt.Columns.Add("NoOfChairs");
                dt.Columns.Add("GroupId");
                dt.Columns.Add("GroupName");
                dt.Columns.Add("X_Cordinate");
                dt.Columns.Add("Y_Cordinate");

               string stroProcName = "spGetOccTableListWithCoOrdinates";

                SqlParameter[] osParms = new SqlParameter[2];
                // Both ids go out as BigInt; the int arguments widen to it without loss.
                osParms[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                osParms[0].Value = vOccId;

                osParms[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                osParms[1].Value = vEventId;


                oConn = ocSql.OpenDatabaseConnection();

                SqlDataReader odr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, stroProcName, osParms);

                while (odr.Read())
                {
                    // Values are placed by position, so this array's order must match the dt
                    // column order above; reader fields Id and EventTable_Id land in TableId and
                    // OccTableId.
                    dt.Rows.Add(new Object[] { odr["Id"],odr["EventTable_Id"],  odr["Table_Name"], odr["Table_Type_Id"], odr["Table_Type"], odr["Chairs_per_Table"], odr["GroupId"], odr["Group_Name"], odr["X_Cordinate"], odr["Y_Cordinate"] });
                }

                odr.Close();

                return dt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccTableListByGroup :" + e.Message;
                // Callers detect failure by the null return and read ErrorLog for the reason.
                return null;
            }
            finally
            {
                // Runs on both success and failure, so the connection is handed back even after dt
                // has been returned.
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }


        #endregion

        #region Table

        public DataTable GetTableCorByTableId(int tableid)
        {
            SqlConnection oConn = null;

            try
            {
                ClearErrors();
                DataTable dt = new DataTable();

                dt.Columns.Add("Id");
                dt.Columns.Add("TableId");
                dt.Columns.Add("XCor");
                dt.Columns.Add("YCor");

                string stroProcName = "spGetTableCoOrdinates";

                SqlParameter[] osParms = new SqlParameter[1];
                osParms[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                osParms[0].Value = tableid;

                oConn = ocSql.OpenDatabaseConnection();

                SqlDataReader odr = ocSql.ExecuteReader(oConn, CommandType.StoredProcedure, stroProcName, osParms);

                while (odr.Read())
                {
                    // Reader fields X_Cordinate and Y_Cordinate are stored under the shorter names
                    // XCor and YCor.
                    dt.Rows.Add(new Object[] { odr["Id"], odr["TableId"],odr["X_Cordinate"],odr["Y_Cordinate"] });
                }

                odr.Close();

                return dt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserTableDetails :" + e.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(oConn);
            }
        }

        public bool AddUpdateTableCoOrdinates(int vTableId, string XCor, string YCor, int vCreatdBy)
        {
            try
            {
                ClearErrors();

                string stroProcName = "spAddUpdateTableCoOrdinates";

                SqlParameter[] osParms = new SqlParameter[4];
                osParms[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                osParms[0].Value = vTableId;

                // Coordinates travel as NVarChar text, matching the string columns that the read
                // methods return.
                osParms[1] = new SqlParameter("@XCor", SqlDbType.NVarChar);
                osParms[1].Value = XCor;

                osParms[2] = new SqlParameter("@YCor", SqlDbType.NVarChar);
                osParms[2].Value = YCor;

                osParms[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                osParms[3].Value = vCreatdBy;

                // No connection is opened here; the helper receives the connection string, which
                // is why this method has no finally block.
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, stroProcName, osParms);
                                
                // True means only that no exception was raised; the result of ExecuteNonQuery is
                // not checked.
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "DB_AddUpdateTableCoOrdinates :" + e.Message;
                return false;
            }
        }        

        #endregion
    }
}
