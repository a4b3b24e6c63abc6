/*
 * Wraps SQL Server stored procedures for tables, chairs, groups, occasions and guest counts, one
 * public method per procedure. Each query method first clears the shared error state, then builds
 * a typed SqlParameter array and runs the procedure through the ocSql helper in one of three ways.
 * It either reads rows into a new DataTable whose columns are fixed in code, converts a single
 * scalar to an int, string or DateTime, or runs a non-query and returns true. Exceptions never
 * escape these methods: the catch sets ErrorFlag and a prefixed ErrorLog message and returns a
 * fallback value (null, 0, -1, an empty string, false or a 1900 date). Callers must therefore read
 * ErrorFlag right after each call, before the next call clears it. Reader methods open and close
 * their own connection, while scalar and non-query methods give the helper a connection string.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Core;


namespace TableChairsMaster
{
    /// <summary>
    /// Summary description for Tablechairs.
    /// </summary>
    public class TCDBHelper
    {
        /// <summary>
        /// Helper created once in the constructor and shared by every method of this instance. It
        /// supplies opened connections, the connection string and the reader, scalar and non-query
        /// execution used throughout.
        /// </summary>
        ClsSQLHelper ocSql;
        /// <summary>
        /// Backing field for ErrorFlag. It is false until a call fails, and every query method
        /// resets it at its start.
        /// </summary>
        private bool cErrorFlag;
        /// <summary>
        /// Backing field for ErrorLog. It is null on a new instance until the first call runs
        /// ClearErrors, after which it is empty until a failure stores the exception message there.
        /// </summary>
        private string cErrorLog;

        #region NonProperty Methods

        /// <summary>
        /// Called as the first step of every query method, so ErrorFlag and ErrorLog only ever
        /// describe the most recent call. Callers can also call it directly to reset the state.
        /// </summary>
        public void ClearErrors()
        {
            // Reset before the work starts, so a flag left over from an earlier failed call is not
            // reported against this one.
            cErrorFlag = false;
            cErrorLog = String.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The flag a caller must check after any call, because failures return ordinary-looking
        /// values such as 0 or false. The public setter lets callers change the flag without going
        /// through ClearErrors.
        /// </summary>
        public Boolean ErrorFlag
        {
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }

        /// <summary>
        /// Holds the failure text as a method-specific prefix plus the exception message.
        /// GetOccDate and GetTopMostEmptyChairId store the bare message with no prefix.
        /// </summary>
        public String ErrorLog
        {
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }
        #endregion

        /// <summary>
        /// Creates the single helper instance. The error fields are left at their defaults, so
        /// ErrorLog stays null until the first method call.
        /// </summary>
        public TCDBHelper()
		{
            // Every method relies on this instance; none of them creates its own helper.
            ocSql = new ClsSQLHelper();


        }
        /// <summary>
        /// Runs spGetTableCountDataById for one table within an occasion and an event, and copies
        /// each returned row into a five-column table of tallies. The columns are declared without
        /// a type, so each value is stored in its string form: a count of 4 is held as "4" and must
        /// be parsed back before any arithmetic. No matching rows give a table with columns but no
        /// rows; a failure gives null with ErrorFlag set.
        /// </summary>
        public DataTable GetTableCountDataById(int vTableId,int vOccId,int vEventId)
        {
            // Declared before the try so the finally block can reach it. If the exception happens
            // before the connection is opened, it is still null when the finally block hands it to
            // the close helper.
            SqlConnection conn = null;
           
            try
            {
                // Clears the previous call's error state first, so a successful run here leaves
                // ErrorFlag false even if an earlier call failed.
                ClearErrors();

                DataTable dtTotalCount = new DataTable();
                // The five columns are filled by position in Rows.Add below, so their order here
                // must match the order of the values read there.
                dtTotalCount.Columns.Add("TotalSeated");
                dtTotalCount.Columns.Add("TotalEmpty");
                dtTotalCount.Columns.Add("AdultCount");
                dtTotalCount.Columns.Add("TotalBaby");
                dtTotalCount.Columns.Add("TotalKids");

                String cSqlStmt = "spGetTableCountDataById";
                // The method's int arguments are sent as BigInt parameters, which holds every int
                // value without change.
                SqlParameter[] vParam = new SqlParameter[3];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;

                vParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[1].Value = vOccId;

                vParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[2].Value = vEventId;
                // The connection is opened here and kept open while the reader is looped. It is
                // released only in the finally block.
                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                // Each row is read by column name and added by position. A missing column name
                // makes the indexer throw, which lands in the catch and turns the whole result
                // into null.
                while (rdr.Read())
                {
                    dtTotalCount.Rows.Add
                        (
                            rdr["TotalSeated"],
                            rdr["TotalEmpty"],
                            rdr["AdultCount"],
                            rdr["TotalBaby"],
                            rdr["TotalKids"]
                        );
                }
                // Closes the reader on the success path only. On an exception, the finally block
                // closes the connection without this line having run.
                rdr.Close();

                return dtTotalCount;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "db_GetTableCountDataById :" + ex.Message;
                return null;
            }
            finally
            {
                // Runs on both success and failure, so the connection opened above is handed back
                // whether the method returns a table or null.
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
        /// <summary>
        /// Returns the single value that spGetCount_New yields for a group, occasion and event. On
        /// a failure it returns 0, which looks the same as a real zero count, so only ErrorFlag
        /// tells the two apart.
        /// </summary>
        public Int32 GetCount_New(int vGrpId,int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();

                String cSqlStmt = "spGetCount_New";
                SqlParameter[] param = new SqlParameter[3];
                
                // With a stored procedure command, SqlClient binds parameters by name, so filling
                // the array in a different order from the method's arguments has no effect on
                // which value reaches which parameter.
                param[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[0].Value = vOccId; 

                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;

                param[2] = new SqlParameter("@GrpId", SqlDbType.BigInt);
                param[2].Value = vGrpId;

                // Convert.ToInt32 maps a null scalar to 0 without raising an error. A DBNull
                // scalar, or a number above Int32.MaxValue such as 3000000000, throws instead;
                // that sets ErrorFlag and also returns 0.
                Int32 Count = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));

                return Count;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_spGetCount_New :" + ex.Message;
                return 0;

            }
		
        }

        /// <summary>
        /// Same six-column tally as GetOccUserCountByGroup, with the user added as a fourth
        /// parameter, run against spGetAllUserCountByGroup_New. The reader's column names differ
        /// from the table's, so the mapping below, not the names, decides which value lands in
        /// which column. A failure returns null.
        /// </summary>
        public DataTable GetOccUserCountByGroup_New(int grpid, int vOccId, int vEventId, int vUserId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                // These column names are the ones callers read. They are renamed from the
                // procedure's output: TotalCount becomes TotalGuest, SeatedCount becomes
                // SeatedGuest, ExtraChairsCount becomes ExtraChairs, Babycount becomes BabyCount,
                // Kidcount becomes KidsCount and Adultcount becomes AdultCount.
                dtDetails.Columns.Add("TotalGuest");
                dtDetails.Columns.Add("SeatedGuest");
                dtDetails.Columns.Add("ExtraChairs");
                dtDetails.Columns.Add("BabyCount");
                dtDetails.Columns.Add("KidsCount");
                dtDetails.Columns.Add("AdultCount");

                String cSqlStmt = "spGetAllUserCountByGroup_New";
                SqlParameter[] vParam = new SqlParameter[4];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                vParam[2] = new SqlParameter("@GrpId", SqlDbType.BigInt);
                vParam[2].Value = grpid;

                vParam[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[3].Value = vUserId;

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    // The values are listed by position, so the reader column read in the third
                    // position, ExtraChairsCount, fills the third table column, ExtraChairs.
                    // Reordering either list without the other would swap the counts silently.
                    dtDetails.Rows.Add
                        (
                            rdr["TotalCount"],
                            rdr["SeatedCount"],
                            rdr["ExtraChairsCount"],
                            rdr["Babycount"],
                            rdr["Kidcount"],
                            rdr["Adultcount"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccTableListByGroup_New :" + ex.Message;
                return null;
            }
            finally
            {
                // Releases the connection on every path, including when the reader was never
                // created.
                ocSql.CloseDatabaseConncetion(conn);          
            }
        }



        /// <summary>
        /// Runs spGetCount with the same three parameters as GetCount_New; only the procedure name
        /// differs. The result is converted to int, and a failure returns 0 with ErrorFlag set.
        /// </summary>
        public Int32 GetCount(int vGrpId, int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spGetCount";
                SqlParameter[] param = new SqlParameter[3];

                param[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[0].Value = vOccId;

                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;

                param[2] = new SqlParameter("@GrpId", SqlDbType.BigInt);
                param[2].Value = vGrpId;

                // The scalar goes through Convert.ToInt32: a null result becomes 0 without an
                // error flag, while a DBNull or out-of-range result throws and is caught.
                Int32 Count = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));

                return Count;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCount :" + ex.Message;
                return 0;

            }

        }

        /// <summary>
        /// Returns the single integer that sp_GetCountPendingChairByTableId yields for one table. A
        /// failure returns 0, the same value as no pending chairs, so ErrorFlag decides which case
        /// occurred.
        /// </summary>
        public Int32 GetCountPendingChairByTableId(int vTableId)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "sp_GetCountPendingChairByTableId";
                SqlParameter[] param = new SqlParameter[1];

                param[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                param[0].Value = vTableId;

                // No connection is opened here. The helper receives the connection string from
                // connString() and runs the scalar call with it.
                Int32 Count = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));

                return Count;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCountPendingChairByTableId: " + ex.Message;
                return 0;

            }        
        }

        /// <summary>
        /// Returns a chair id taken from sp_GetTop1ChairIdByTableId. A result of 0 means either no
        /// row or failure.
        /// </summary>
        public Int32 GetChairIdByTableId(int vTableId)
        {
            // A null scalar becomes 0 through Convert.ToInt32 and leaves ErrorFlag false. A DBNull
            // scalar throws inside Convert and also ends as 0, but with ErrorFlag set, so the flag
            // is what separates those two cases.
            try
            {
                ClearErrors();


                String cSqlStmt = "sp_GetTop1ChairIdByTableId";
                SqlParameter[] param = new SqlParameter[1];

                param[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                param[0].Value = vTableId;

                Int32 ChairId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));

                return ChairId;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetChairIdByTableId: " + ex.Message;
                return 0;

            }        
        }

        /// <summary>
        /// Runs sp_UpdateOccTable with an occasion, table type, creator, event, group and a
        /// caller-supplied timestamp. It returns true once the call finishes without an exception;
        /// the count of affected rows is not read, so true does not show that any row changed.
        /// </summary>
        public Boolean UpdateOccTable(int vOccId,int vTableType,int vCreatedBy, int vEventId, int GroupId, DateTime vCurrDate)
        {
            try
            {
                ClearErrors();

                String cSqlStmt = "sp_UpdateOccTable";
                SqlParameter[] vParam = new SqlParameter[6];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                // The table type is the only Int parameter here; every id is sent as BigInt.
                vParam[1] = new SqlParameter("@TableType", SqlDbType.Int);
                vParam[1].Value = vTableType;

                vParam[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                vParam[2].Value = vCreatedBy;

                vParam[3] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[3].Value = vEventId;

                vParam[4] = new SqlParameter("@GrpId", SqlDbType.BigInt);
                vParam[4].Value = GroupId;

                vParam[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The date is sent as text with a seconds-precision format rather than as a
                // DateTime value, so fractions of a second are dropped. A time of 14:05:09.750
                // arrives as 14:05:09. The server converts the text back for the DateTime
                // parameter.
                vParam[5].Value = vCurrDate.ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);

                return true;


            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "db_UpdateOccTable: " + ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Returns the group name that spGetGroupName yields for a group within an event.
        /// Convert.ToString turns a null or DBNull result into an empty string, which is also what
        /// a failure returns, so ErrorFlag is the only sign of an error.
        /// </summary>
        public String GetGroupName(int vGroupId, int vEventId)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spGetGroupName";
                SqlParameter[] param = new SqlParameter[2];

                param[0] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                param[0].Value = vGroupId;

                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;


                String GroupName = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));

                return GroupName;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGroupName :" + ex.Message;
                return "";

            }
		
        }

        /// <summary>
        /// Runs spGetListOfTableCurrInser and returns two columns per row, TableId and TableName,
        /// read from Id and Table_Name. The creator and timestamp are sent alongside the event
        /// table id. The timestamp uses the same seconds-precision text format as the other
        /// writers, so the value the caller passes arrives cut to whole seconds.
        /// </summary>
        public DataTable GetListOfTableCurrIns(int vEventTableId, int vEventId, int vCreatedBy, DateTime vCurDate)
        {
            SqlConnection conn = null;
            
            try
            {
                ClearErrors();



                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TableId");
                dtDetails.Columns.Add("TableName");

                String cSqlStmt = "spGetListOfTableCurrInser";
                SqlParameter[] vParam = new SqlParameter[4];

                vParam[0] = new SqlParameter("@EventTableId", SqlDbType.BigInt);
                vParam[0].Value = vEventTableId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                vParam[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                vParam[2].Value = vCreatedBy;

                vParam[3] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Formatted the same way as in StoreTableMaster and GetTableMasterId, so the same
                // DateTime passed to each arrives as the same seconds-level value.
                vParam[3].Value = vCurDate.ToString("yyyy-MM-dd HH:mm:ss");

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["Id"],
                            rdr["Table_Name"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetListOfTableCurrIns: " + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            
            }

        }

        /// <summary>
        /// Lists the tables of one occasion in an event as six untyped columns. TableId comes from
        /// Id, OccTableId from EventTable_Id and NoOfChairs from Chairs_per_Table. No rows give an
        /// empty table; a failure gives null.
        /// </summary>
        public DataTable GetOccTableList(int vOccId, int vEventId)
        {
            SqlConnection conn = null;
          
            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TableId");
                dtDetails.Columns.Add("OccTableId");
                dtDetails.Columns.Add("TableName");
                dtDetails.Columns.Add("TableTypeId");
                dtDetails.Columns.Add("TableType");
                dtDetails.Columns.Add("NoOfChairs");

                String cSqlStmt = "spGetOccTableList";
                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;
               
                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    // Reader names are mapped by position into the six columns declared above, so
                    // the two lists must stay in the same order.
                    dtDetails.Rows.Add
                        (
                            rdr["Id"],
                            rdr["EventTable_Id"],
                            rdr["Table_Name"],
                            rdr["Table_Type_Id"],
                            rdr["Table_Type"],
                            rdr["Chairs_per_Table"]
                        );
                }
                rdr.Close();
                return dtDetails;            
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccTableList :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Returns one row per chair of a table for the given occasion and event, with nineteen
        /// columns covering the guest, table type, menu, drink, group and creator. ChairId, UserId
        /// and ChairNo are typed int; all other columns hold strings. Sorting or filtering on the
        /// typed columns is numeric, so chair 10 sorts after chair 9 rather than after chair 1.
        /// </summary>
        public DataTable GetTableDetailsById(int vTableId, int vOccId, int vEventId)
        {
            SqlConnection conn = null;

            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TableId");
                dtDetails.Columns.Add("TableName");
                // Typed int, so a BigInt chair id from the reader is converted on insert. An empty
                // chair with a DBNull value is accepted as a null cell; a value above
                // Int32.MaxValue would throw and turn the result into null.
                dtDetails.Columns.Add("ChairId", typeof(int));
                dtDetails.Columns.Add("UserId", typeof(int));
                dtDetails.Columns.Add("UserName");
                dtDetails.Columns.Add("LastName");
                dtDetails.Columns.Add("TableTypeId");
                dtDetails.Columns.Add("TableType");
                // Spelled ManuId and ManuType here. They are filled from the reader's MenuId and
                // Menu_Type, so callers must use these names.
                dtDetails.Columns.Add("ManuId");
                dtDetails.Columns.Add("ManuType");
                dtDetails.Columns.Add("DrinkId");
                dtDetails.Columns.Add("DrinkType");
                dtDetails.Columns.Add("AdultStatus");
                dtDetails.Columns.Add("ChairNo", typeof(int));

                dtDetails.Columns.Add("GroupId");
                dtDetails.Columns.Add("GroupName");
                dtDetails.Columns.Add("CreatedBy");
                // Not read from one reader column. It is built from CFirstName and CLastName
                // joined by a space, and DBNull converts to an empty string, so a missing first
                // name leaves a leading space.
                dtDetails.Columns.Add("CreatedName");
                // Filled from TCreatedBy. It is kept in a separate column from CreatedBy, so both
                // values come back side by side.
                dtDetails.Columns.Add("TCreatedBy");



                String cSqlStmt = "spGetTableDetailsById";
                SqlParameter[] vParam = new SqlParameter[3];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;

                vParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[1].Value = vOccId;

                vParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[2].Value = vEventId;
               
                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    // The nineteen values are listed by position against the nineteen columns
                    // above. Guest_Id fills UserId and FirstName fills UserName, so adding a
                    // column means inserting its value at the same position in both lists.
                    dtDetails.Rows.Add
                        (
                            rdr["Table_Id"],
                            rdr["Table_Name"],
                            rdr["ChairId"],
                            rdr["Guest_Id"],
                            rdr["FirstName"],
                            rdr["LastName"],
                            rdr["Table_Type_Id"],
                            rdr["Table_Type"],
                            rdr["MenuId"],
                            rdr["Menu_Type"],
                            rdr["DrinkId"],
                            rdr["Drink_Type"],
                            rdr["Adult_Status"],
                            rdr["Chair_No"],
                            rdr["GroupId"],
                            rdr["Group_Name"],
                            rdr["CreatedBy"],
                            rdr["CFirstName"] + " " + rdr["CLastName"],
                            rdr["TCreatedBy"]
                        );
                }
                rdr.Close();
                return dtDetails;            
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetTableDetailsById :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            
            }
        }
        /// <summary>
        /// Runs spCheckChairAllocate for a chair and table and returns the rows it yields as
        /// ChairId, TableId and UserId, read from Id, Table_Id and Guest_Id. An empty table and
        /// null mean different things: the first means no row came back, the second means the call
        /// failed and ErrorFlag is set.
        /// </summary>
        public DataTable CheckChairAllocate(int vChairId, int vTableId)
        {
            SqlConnection conn = null;
            
            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("ChairId");
                dtDetails.Columns.Add("TableId");
                dtDetails.Columns.Add("UserId");
                

                String cSqlStmt = "spCheckChairAllocate";
                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@ChairId", SqlDbType.BigInt);
                vParam[0].Value = vChairId;

                vParam[1] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[1].Value = vTableId;

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    // The three values are copied as strings; a Guest_Id of DBNull is stored as a
                    // null cell, not as 0.
                    dtDetails.Rows.Add
                        (
                            rdr["Id"],
                            rdr["Table_Id"],
                            rdr["Guest_Id"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckChairAllocate :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Runs spUpdateUserChair for a table, chair and user, stamped with the current local time.
        /// It returns true when no exception occurs and false with ErrorFlag set otherwise; the
        /// procedure's effect is not checked.
        /// </summary>
        public Boolean UpdateUserChair(int vTableId, int vChairId, int vUserId, int vCreatdBy)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spUpdateUserChair";
                SqlParameter[] vParam = new SqlParameter[5];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;

                vParam[1] = new SqlParameter("@ChairId", SqlDbType.BigInt);
                vParam[1].Value = vChairId;

                vParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[2].Value = vUserId;

                // The parameter name is sent exactly as @CreatdBy, because binding is by name and
                // must match the procedure's declared parameter as spelled.
                vParam[3] = new SqlParameter("@CreatdBy", SqlDbType.BigInt);
                vParam[3].Value = vCreatdBy;

                vParam[4] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Stamped with this process's clock when the call runs, rather than a date the
                // caller passes as UpdateOccTable does, and cut to whole seconds by the format.
                vParam[4].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateUserChair :" + ex.Message;
                return false;
            }
        
        }

        public Boolean UpdateSwapChair(int vTableId, int vChairId, int vUserId, int vCreatdBy)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spUpdateSwapChair";
                SqlParameter[] vParam = new SqlParameter[5];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;

                vParam[1] = new SqlParameter("@ChairId", SqlDbType.BigInt);
                vParam[1].Value = vChairId;

                vParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[2].Value = vUserId;

                vParam[3] = new SqlParameter("@CreatdBy", SqlDbType.BigInt);
                vParam[3].Value = vCreatdBy;

                vParam[4] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // The timestamp is taken at call time from DateTime.Now and sent as text without
                // fractions of a second.
                vParam[4].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateSwapChair :" + ex.Message;
                return false;
            }
        
        }

        /// <summary>
        /// Runs spDeleteChairUser for a chair, table and user. The chair comes first in the
        /// argument list, but the table is placed first in the array; binding by name makes that
        /// harmless. Returns true unless an exception occurred.
        /// </summary>
        public Boolean DeleteChairUser(int vChairId, int vTableId, int vUserId, int vUpdatedBy)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spDeleteChairUser";
                SqlParameter[] vParam = new SqlParameter[5];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;

                vParam[1] = new SqlParameter("@ChairId", SqlDbType.BigInt);
                vParam[1].Value = vChairId;

                vParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[2].Value = vUserId;

                vParam[3] = new SqlParameter("@CreatdBy", SqlDbType.BigInt);
                // The caller's vUpdatedBy value is sent under the @CreatdBy name, the same name
                // the chair update methods use.
                vParam[3].Value = vUpdatedBy;

                vParam[4] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                vParam[4].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_DeleteChairUser :" + ex.Message;
                return false;
            }
        
        }

        /// <summary>
        /// Returns the occasion date that spGetOccDate yields for one occasion. A null scalar
        /// becomes DateTime.MinValue through Convert.ToDateTime without an error flag. A DBNull or
        /// unparsable value throws and returns the 1900-01-01 fallback instead, with ErrorFlag set.
        /// </summary>
        public DateTime GetOccDate(int vOccId)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spGetOccDate";
                SqlParameter[] param = new SqlParameter[1];

                param[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[0].Value = vOccId;


                DateTime Date = Convert.ToDateTime(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));

                return Date;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // Stores the bare exception message with no method prefix, unlike most other
                // methods here.
                cErrorLog = ex.Message;
                // The fallback value is distinct from DateTime.MinValue, so a caller comparing
                // against it can tell a failure from a null result.
                return new DateTime(1900, 01, 01);
            }
        
        }

        /// <summary>
        /// Returns the guests seated at one table for an occasion and event as five untyped
        /// columns. UserId comes from Guest_Id and AdultStatus from Adult_Status. No rows give an
        /// empty table; a failure gives null.
        /// </summary>
        public DataTable GetOccTableDetails(int vTableId, int vOccId, int vEventId)
        {
            SqlConnection conn = null;
        
            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TableId");
                dtDetails.Columns.Add("UserId");
                dtDetails.Columns.Add("FirstName");
                dtDetails.Columns.Add("LastName");
                dtDetails.Columns.Add("AdultStatus");


                String cSqlStmt = "spGetOccTableDetails";
                SqlParameter[] vParam = new SqlParameter[3];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;

                vParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[1].Value = vOccId;

                vParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[2].Value = vEventId;
               
                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    // Each value is stored in its string form, so numeric fields such as Guest_Id
                    // must be parsed before use.
                    dtDetails.Rows.Add
                        (
                            rdr["Table_Id"],
                            rdr["Guest_Id"],
                            rdr["FirstName"],
                            rdr["LastName"],
                            rdr["Adult_Status"]
                        );
                }
                rdr.Close();
                return dtDetails;            
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "db_GetOccTableDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            
            }
        }

        /// <summary>
        /// Looks up a user's name within an event through spGetEventUserName and returns UserId,
        /// FirstName and LastName, with the id read from User_Id. Several returned rows are all
        /// copied; callers wanting one name must pick a row themselves.
        /// </summary>
        public DataTable GetEventUserName(int vUserId, int vEventId)
        {
            SqlConnection conn = null;
            
            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("UserId");
                dtDetails.Columns.Add("FirstName");
                dtDetails.Columns.Add("LastName");


                String cSqlStmt = "spGetEventUserName";
                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[0].Value = vUserId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["User_Id"],
                            rdr["FirstName"],
                            rdr["LastName"]
                        );
                }
                rdr.Close();
                return dtDetails;            
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventUserName :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Returns the integer from spCheckUserTableNoti for one user. A failure returns 0, the
        /// same as a zero result, so ErrorFlag must be checked to tell them apart.
        /// </summary>
        public Int32 CheckUserTableNoti(int vUserId)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spCheckUserTableNoti";
                SqlParameter[] param = new SqlParameter[1];

                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;


                // Convert.ToInt32 turns a null result into 0 without raising an error; a DBNull
                // result throws and is caught.
                Int32 Count = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));

                return Count;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckUserTableNoti :" + ex.Message;
                return 0;


            }
        
        }
        /// <summary>
        /// Returns the event name from spGetEventName. A null or DBNull result and a failure all
        /// produce an empty string; only the failure sets ErrorFlag.
        /// </summary>
        public String GetEventName(int vEventId)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spGetEventName";
                SqlParameter[] param = new SqlParameter[1];

                param[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[0].Value = vEventId;


                String vEventName = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));

                return vEventName;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventName :" + ex.Message;
                return String.Empty;
            }
        
        }

        /// <summary>
        /// Returns occasion rows from spGetOccDetails as OccId, OccName, OccDate, OccTime and
        /// EventId. The date and time columns are untyped, so whatever the reader returns is stored
        /// in its string form and must be parsed if a DateTime is needed.
        /// </summary>
        public DataTable GetOccDeatils(int vOccId)
        {
            SqlConnection conn = null;
            
            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("OccId");
                dtDetails.Columns.Add("OccName");
                dtDetails.Columns.Add("OccDate");
                dtDetails.Columns.Add("OccTime");
                dtDetails.Columns.Add("EventId");


                String cSqlStmt = "spGetOccDetails";
                SqlParameter[] vParam = new SqlParameter[1];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    // Id fills OccId and Event_Id fills EventId; the rest map by matching
                    // position.
                    dtDetails.Rows.Add
                        (
                            rdr["Id"],
                            rdr["Occ_Name"],
                            rdr["Occ_Date"],
                            rdr["Occ_Time"],
                            rdr["Event_Id"]
                        );
                }
                rdr.Close();
                return dtDetails;            
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccDeatils :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Returns a table's name from spGetTableName as a string. An empty result can mean no
        /// name, a null result or a failure; only the last sets ErrorFlag.
        /// </summary>
        public String GetTableName(int vTableId)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spGetTableName";
                SqlParameter[] param = new SqlParameter[1];

                param[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                param[0].Value = vTableId;


                String vTableName = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));
                return vTableName;
            
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetTableName :" + ex.Message;
                return String.Empty;
            }
        
        }

        /// <summary>
        /// Renames a table through spUpdateTableName. Returns true when the call does not throw;
        /// the new name is passed without a length check here.
        /// </summary>
        public Boolean UpdateTableName(int vTableId, String vTableName)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spUpdateTableName";
                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;

                // No size is given, so SqlClient sizes this parameter from the length of the
                // string passed, and the procedure's own declared length applies on the server.
                vParam[1] = new SqlParameter("@TableName", SqlDbType.NVarChar);
                vParam[1].Value = vTableName;


                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateTableName :" + ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Returns a chair number from spGetChairNo as a string rather than an int. A chair number
        /// of 7 comes back as "7", and an empty string covers both a null result and a failure.
        /// </summary>
        public String GetChairNo(int vChairId)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spGetChairNo";
                SqlParameter[] param = new SqlParameter[1];

                param[0] = new SqlParameter("@ChairId", SqlDbType.BigInt);
                param[0].Value = vChairId;


                String vChairNo = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));

                return vChairNo;
            
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetChairNo :" + ex.Message;
                return String.Empty;
            }
        
        }

        public DataTable GetUserToken(String vUserId)
        {
            SqlConnection conn = null;

            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("UserId");
                dtDetails.Columns.Add("UserToken");


                String cSqlStmt = "spGetUserToken";
                SqlParameter[] vParam = new SqlParameter[1];

                // No size is set, so the parameter length follows the length of the string
                // supplied.
                vParam[0] = new SqlParameter("@UserIds", SqlDbType.NVarChar);
                vParam[0].Value = vUserId;

               
                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["User_Id"],
                            rdr["User_Token"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserToken :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }        
        
        }

        /// <summary>
        /// Runs spGetCompParentName for a user and event and returns UserId, FirstName and
        /// LastName. UserId is filled from the reader's Parent_Id, so the id in the result is the
        /// parent row's id, not the vUserId passed in.
        /// </summary>
        public DataTable GetCompParentName(int vUserId, int vEventId)
        {
            SqlConnection conn = null;
            
            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("UserId");
                dtDetails.Columns.Add("FirstName");
                dtDetails.Columns.Add("LastName");


                String cSqlStmt = "spGetCompParentName";
                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[0].Value = vUserId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["Parent_Id"],
                            rdr["FirstName"],
                            rdr["LastName"]
                        );
                }
                rdr.Close();
                return dtDetails;            
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetCompParentName :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
        /// <summary>
        /// Returns the chair id from spGetEmptyChair for a table. This is the only lookup here that
        /// returns -1 on failure. A null scalar still converts to 0, so 0 and -1 mean different
        /// things to the caller.
        /// </summary>
        public Int32 GetTopMostEmptyChairId(int tableid)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spGetEmptyChair";
                SqlParameter[] param = new SqlParameter[1];

                param[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                param[0].Value = tableid;

                Int32 vChairId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));
                return vChairId;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // Stores the bare exception message without a method prefix.
                cErrorLog = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Returns one table's settings from spGetTableDetailsByTableId: id, name, type id, chair
        /// count and AddGuestFlag, all held as strings. A flag stored as a bit comes back as "True"
        /// or "False", not as 1 or 0.
        /// </summary>
        public DataTable GetTableDetailsByTableId(int vTableId)
        {
            SqlConnection conn = null;

            try
            {
                ClearErrors();

                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TableId");
                dtDetails.Columns.Add("TableName");
                dtDetails.Columns.Add("TableTypeId");
                dtDetails.Columns.Add("NoOfChairs");
                dtDetails.Columns.Add("AddGuestFlag");


                String cSqlStmt = "spGetTableDetailsByTableId";
                SqlParameter[] vParam = new SqlParameter[1];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;


                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["Id"],
                            rdr["Table_Name"],
                            rdr["Table_Type_Id"],
                            rdr["Chairs_per_Table"],
                            rdr["AddGuestFlag"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The log prefix here is the same text GetTableDetailsById uses, so the message
                // alone does not show which of the two methods failed.
                cErrorLog = "DB_GetTableDetailsById :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);

            }
        }

        /// <summary>
        /// Same columns, parameters and reader mapping as CheckChairAllocate, but runs
        /// spCheckChairAllocateNew. An empty table means no row came back; null means failure with
        /// ErrorFlag set.
        /// </summary>
        public DataTable CheckChairAllocateNew(int vChairId, int vTableId)
        {
            SqlConnection conn = null;

            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("ChairId");
                dtDetails.Columns.Add("TableId");
                dtDetails.Columns.Add("UserId");


                String cSqlStmt = "spCheckChairAllocateNew";
                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@ChairId", SqlDbType.BigInt);
                vParam[0].Value = vChairId;

                vParam[1] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[1].Value = vTableId;

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["Id"],
                            rdr["Table_Id"],
                            rdr["Guest_Id"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckChairAllocateNew :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Lists the groups a user can access in an event via spGetUserGroupAccess. It returns
        /// GroupId from id, GroupName from Guest_Group and AllowedCount, all as strings, so
        /// AllowedCount must be parsed before comparing it with a count.
        /// </summary>
        public DataTable GetUserGroupAccess(int userid, int eventid)
        {
            SqlConnection conn = null;

            try
            {
                ClearErrors();

                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("GroupId");
                dtDetails.Columns.Add("GroupName");
                dtDetails.Columns.Add("AllowedCount");


                String cSqlStmt = "spGetUserGroupAccess";
                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[0].Value = userid;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = eventid;

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["id"],
                            rdr["Guest_Group"],
                            rdr["AllowedCount"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserGroupAccess :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }

        }

        /// <summary>
        /// Returns every group from spGetUserGroupMaster as GroupId and GroupName. It takes no
        /// filters and passes no parameters. A failure returns null with ErrorFlag set.
        /// </summary>
        public DataTable GetGroupMaster()
        {
            SqlConnection conn = null;

            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("GroupId");
                dtDetails.Columns.Add("GroupName");

                String cSqlStmt = "spGetUserGroupMaster";

                conn = ocSql.OpenDatabaseConnection();

                // The null is cast to the parameter-array type so overload resolution picks the
                // same ExecuteReader form the other methods call, now with no parameters.
                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, (SqlParameter[])null);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["id"],
                            rdr["Guest_Group"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // The log prefix names a different lookup than this method, so searching the log
                // for this method's name will not find its failures.
                cErrorLog = "DB_GetManuMaster :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
 
        }
        public DataTable GetOccTableListByGroup(int grpid, int vOccId, int vEventId)
        {
            SqlConnection conn = null;

            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TableId");
                dtDetails.Columns.Add("OccTableId");
                dtDetails.Columns.Add("TableName");
                dtDetails.Columns.Add("TableTypeId");
                dtDetails.Columns.Add("TableType");
                dtDetails.Columns.Add("NoOfChairs");
                dtDetails.Columns.Add("GuestCount");
                dtDetails.Columns.Add("CreatedBy");

                String cSqlStmt = "spGetGroupOccTableList";
                SqlParameter[] vParam = new SqlParameter[3];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                vParam[2] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                vParam[2].Value = grpid;

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    // Eight values are mapped by position; GuestCount and CreatedBy come last in
                    // both lists.
                    dtDetails.Rows.Add
                        (
                            rdr["Id"],
                            rdr["EventTable_Id"],
                            rdr["Table_Name"],
                            rdr["Table_Type_Id"],
                            rdr["Table_Type"],
                            rdr["Chairs_per_Table"],
                            rdr["GuestCount"],
                            rdr["CreatedBy"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccTableListByGroup :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Group-level version of the six-column guest tally, run through spGetAllUserCountByGroup
        /// with occasion, event and group. It uses the same column renaming as the other tally
        /// methods, so callers read TotalGuest, SeatedGuest and so on.
        /// </summary>
        public DataTable GetOccUserCountByGroup(int grpid, int vOccId, int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TotalGuest");
                dtDetails.Columns.Add("SeatedGuest");
                dtDetails.Columns.Add("ExtraChairs");
                dtDetails.Columns.Add("BabyCount");
                dtDetails.Columns.Add("KidsCount");
                dtDetails.Columns.Add("AdultCount");

                String cSqlStmt = "spGetAllUserCountByGroup";
                SqlParameter[] vParam = new SqlParameter[3];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                vParam[2] = new SqlParameter("@GrpId", SqlDbType.BigInt);
                vParam[2].Value = grpid;
              
                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    // The reader names use the procedure's spelling (Babycount, Kidcount,
                    // Adultcount), and the indexer matches them against the reader's column names.
                    // Changing the case or spelling here must follow the procedure's output.
                    dtDetails.Rows.Add
                        (
                            rdr["TotalCount"],
                            rdr["SeatedCount"],
                            rdr["ExtraChairsCount"],
                            rdr["Babycount"],
                            rdr["Kidcount"],
                            rdr["Adultcount"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccTableListByGroup :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }
        public DataTable GetOccUserCountByGroupUserWise(int grpid, int vOccId, int vEventId, int vUserId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TotalGuest");
                dtDetails.Columns.Add("SeatedGuest");
                dtDetails.Columns.Add("ExtraChairs");
                dtDetails.Columns.Add("BabyCount");
                dtDetails.Columns.Add("KidsCount");
                dtDetails.Columns.Add("AdultCount");

                String cSqlStmt = "spGetOccUserCountByGroupUserWise";
                SqlParameter[] vParam = new SqlParameter[4];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                vParam[2] = new SqlParameter("@GrpId", SqlDbType.BigInt);
                vParam[2].Value = grpid;

                vParam[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[3].Value = vUserId;


                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["TotalCount"],
                            rdr["SeatedCount"],
                            rdr["ExtraChairsCount"],
                            rdr["Babycount"],
                            rdr["Kidcount"],
                            rdr["Adultcount"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccUserCountByGroupUserWise :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Same six-column tally and the same four parameters as GetOccUserCountByGroupUserWise,
        /// but taken from spGetOccUserCountByCompanion. Callers can read either result with the
        /// same column names.
        /// </summary>
        public DataTable GetOccUserCountByGroupCompanion(int grpid, int vOccId, int vEventId, int vUserId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TotalGuest");
                dtDetails.Columns.Add("SeatedGuest");
                dtDetails.Columns.Add("ExtraChairs");
                dtDetails.Columns.Add("BabyCount");
                dtDetails.Columns.Add("KidsCount");
                dtDetails.Columns.Add("AdultCount");

                String cSqlStmt = "spGetOccUserCountByCompanion";
                SqlParameter[] vParam = new SqlParameter[4];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                vParam[2] = new SqlParameter("@GrpId", SqlDbType.BigInt);
                vParam[2].Value = grpid;

                vParam[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[3].Value = vUserId;


                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["TotalCount"],
                            rdr["SeatedCount"],
                            rdr["ExtraChairsCount"],
                            rdr["Babycount"],
                            rdr["Kidcount"],
                            rdr["Adultcount"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccUserCountByGroupCompanion :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Writes a batch of table settings for a group within an occasion through
        /// spStoreGroupOccTable: type, number of tables, chairs per table, creator, creation time
        /// and event. It returns true once the call completes without throwing; no new id is
        /// returned, and GetEventTableId is the method here that yields one.
        /// </summary>
        public Boolean StoreEventTable(int vOccId, int vTableType, int vNoOfTable, int vChairsPerTable, int vCreatedBy, DateTime vCreatedOn, int vEventId, int GroupId)
        {
            try
            {
                ClearErrors();

                String cSqlStmt = "spStoreGroupOccTable";
                SqlParameter[] vParam = new SqlParameter[8];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                vParam[1] = new SqlParameter("@TableType", SqlDbType.Int);
                vParam[1].Value = vTableType;

                vParam[2] = new SqlParameter("@NoOfTable", SqlDbType.Int);
                vParam[2].Value = vNoOfTable;

                // Chairs per table is sent as @chairTable here, while GetEventTableId sends the
                // same value as @ChairsPerTable. Each name must match its own procedure.
                vParam[3] = new SqlParameter("@chairTable", SqlDbType.Int);
                vParam[3].Value = vChairsPerTable;

                vParam[4] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                vParam[4].Value = vCreatedBy;

                vParam[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Sent as text at whole-second precision, the same format GetEventTableId uses.
                // The same DateTime passed to both therefore arrives as the same value.
                vParam[5].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");

                vParam[6] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[6].Value = vEventId;

                vParam[7] = new SqlParameter("@GrpId", SqlDbType.BigInt);
                vParam[7].Value = GroupId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);
                return true;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "db_StoreEventTable :" + ex.Message;
                return false;
            }
        }

        public Int32 GetEventTableId(int vOccId, int vTableType, int vNoOfTable, int vChairsPerTable, int vCreatedBy, DateTime vCreatedOn, int vEventId, int GroupId)
        {
            try
            {
                ClearErrors();

                String cSqlStmt = "spGetGroupOccTableId";

                SqlParameter[] vParam = new SqlParameter[8];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                vParam[1] = new SqlParameter("@TableTypeId", SqlDbType.Int);
                vParam[1].Value = vTableType;

                vParam[2] = new SqlParameter("@NoOfTable", SqlDbType.Int);
                vParam[2].Value = vNoOfTable;

                vParam[3] = new SqlParameter("@ChairsPerTable", SqlDbType.Int);
                vParam[3].Value = vChairsPerTable;

                vParam[4] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                vParam[4].Value = vCreatedBy;

                vParam[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                vParam[5].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");

                vParam[6] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[6].Value = vEventId;

                vParam[7] = new SqlParameter("@GrpId", SqlDbType.BigInt);
                vParam[7].Value = GroupId;

                // An id above Int32.MaxValue makes Convert.ToInt32 throw, and the method then
                // returns 0 with ErrorFlag set.
                Int32 vEventTableId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam));

                return vEventTableId;


            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventTableId :" + ex.Message;
                return 0;
            }
        
        }

        /// <summary>
        /// Stores one table record through spStoreTableMaster, with its event table id, name,
        /// event, chair count, creator, time and type. It returns true if no exception occurs;
        /// GetTableMasterId is the method that returns an id for the same argument list.
        /// </summary>
        public Boolean StoreTableMaster(int vEventTableId, String vTableName, int vEventId, int vTableChairs, int vCreatedBy, DateTime vCreatedOn, int vTableTypeId)
        {
            try
            {
                ClearErrors();

                String cSqlStmt = "spStoreTableMaster";

                SqlParameter[] vParam = new SqlParameter[7];

                vParam[0] = new SqlParameter("@EventTableId", SqlDbType.BigInt);
                vParam[0].Value = vEventTableId;

                // The size is fixed at 50, so a longer name is cut to its first 50 characters when
                // the value is sent. A 60-character name reaches the procedure as 50.
                vParam[1] = new SqlParameter("@TableName", SqlDbType.NVarChar, 50);
                vParam[1].Value = vTableName;

                vParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[2].Value = vEventId;

                vParam[3] = new SqlParameter("@Chairs_per_Table", SqlDbType.Int);
                vParam[3].Value = vTableChairs;

                vParam[4] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                vParam[4].Value = vCreatedBy;

                vParam[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Same seconds-precision text as GetTableMasterId uses, so identical DateTime
                // arguments reach both procedures identically.
                vParam[5].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");

                vParam[6] = new SqlParameter("@TableTypeId", SqlDbType.Int);
                vParam[6].Value = vTableTypeId;


                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreTableMaster :" + ex.Message;
                return false;
            }
        
        }

        /// <summary>
        /// Mirrors StoreTableMaster's arguments and parameter names and returns the integer from
        /// spGetTableMasterId. The name is cut to 50 characters in the same way, so a long name
        /// matches what StoreTableMaster sent. Returns 0 on failure.
        /// </summary>
        public Int32 GetTableMasterId(int vEventTableId, String vTableName, int vEventId, int vTableChairs, int vCreatedBy, DateTime vCreatedOn, int vTableTypeId)
        {
            try
            {
                ClearErrors();

                String cSqlStmt = "spGetTableMasterId";

                SqlParameter[] vParam = new SqlParameter[7];

                vParam[0] = new SqlParameter("@EventTableId", SqlDbType.BigInt);
                vParam[0].Value = vEventTableId;

                // Sized like the store call, so both send the same first 50 characters of the
                // name.
                vParam[1] = new SqlParameter("@TableName", SqlDbType.NVarChar,50);
                vParam[1].Value = vTableName;

                vParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[2].Value = vEventId;

                vParam[3] = new SqlParameter("@Chairs_per_Table", SqlDbType.Int);
                vParam[3].Value = vTableChairs;

                vParam[4] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                vParam[4].Value = vCreatedBy;

                vParam[5] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                vParam[5].Value = vCreatedOn.ToString("yyyy-MM-dd HH:mm:ss");

                vParam[6] = new SqlParameter("@TableTypeId", SqlDbType.Int);
                vParam[6].Value = vTableTypeId;

                Int32 vTableId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam));

                return vTableId;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetTableMasterId :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Returns the string from spGetLastTableNameByOccId for an occasion, event and group. An
        /// empty string comes back both when the result is null or DBNull and when the call fails;
        /// ErrorFlag separates the two.
        /// </summary>
        public String GetLastTableNameByOccId(int vOccId, int vEventId, int GroupId)
        {
            try
            {
                ClearErrors();

                String cSqlStmt = "spGetLastTableNameByOccId";

                SqlParameter[] vParam = new SqlParameter[3];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                vParam[2] = new SqlParameter("@GrpId", SqlDbType.BigInt);
                vParam[2].Value = GroupId;

                String vTableName = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam));

                return vTableName;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetLastTableNameByOccId :" + ex.Message;
                return String.Empty;
            }
        
        }

        /// <summary>
        /// Updates one group's table batch through spUpdateGroupOccTable, identified by occtableid,
        /// with a new type, table count, chairs per table and updater. It sends nine parameters and
        /// returns true if the call does not throw.
        /// </summary>
        public Boolean UpdateGroupOccTable(int vOccId, int vTableType, int vNoOfTable, int vChairsPerTable, int vUpdatedBy, DateTime vUpdatedOn, int vEventId, int groupid,
            int occtableid)
        {
            try
            {
                ClearErrors();

                String cSqlStmt = "spUpdateGroupOccTable";

                SqlParameter[] vParam = new SqlParameter[9];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                vParam[1] = new SqlParameter("@TableType", SqlDbType.Int);
                vParam[1].Value = vTableType;

                vParam[2] = new SqlParameter("@NoOfTable", SqlDbType.Int);
                vParam[2].Value = vNoOfTable;

                vParam[3] = new SqlParameter("@chairTable", SqlDbType.Int);
                vParam[3].Value = vChairsPerTable;

                vParam[4] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                vParam[4].Value = vUpdatedBy;

                vParam[5] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // The update time is sent at whole-second precision as text, like the creation
                // times elsewhere.
                vParam[5].Value = vUpdatedOn.ToString("yyyy-MM-dd HH:mm:ss");

                vParam[6] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[6].Value = vEventId;

                vParam[7] = new SqlParameter("@GrpId", SqlDbType.BigInt);
                vParam[7].Value = groupid;

                vParam[8] = new SqlParameter("@OccTableId", SqlDbType.BigInt);
                vParam[8].Value = occtableid;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                // Logged under a prefix naming a different operation than this method, so log
                // searches must use that prefix.
                cErrorLog = "DB_UpdateEventTable :" + ex.Message;
                return false;
            }
        
        }

        /// <summary>
        /// Runs spGetGroupUserAddByUser for a group, event and user and returns UserId, FirstName
        /// and LastName, with the id read from User_Id. Every returned row is kept.
        /// </summary>
        public DataTable GetGroupUserAddByUser(int vUserId, int vGroupId, int vEventId)
        {
            SqlConnection conn = null;

            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("UserId");
                dtDetails.Columns.Add("FirstName");
                dtDetails.Columns.Add("LastName");


                String cSqlStmt = "spGetGroupUserAddByUser";
                SqlParameter[] vParam = new SqlParameter[3];

                vParam[0] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                vParam[0].Value = vGroupId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                vParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[2].Value = vUserId;


                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["User_Id"],
                            rdr["FirstName"],
                            rdr["LastName"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGroupUserAddByUser :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Returns the role id from spGetUserEventRole for a user in an event. A failure returns 0,
        /// so a caller that treats 0 as a role must check ErrorFlag first.
        /// </summary>
        public Int32 GetUserEventRole(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spGetUserEventRole";
                SqlParameter[] param = new SqlParameter[2];

                param[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                param[0].Value = vUserId;

                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;


                Int32 RoleId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));

                return RoleId;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserEventRole :" + ex.Message;
                return 0;

            }
		
        }

        /// <summary>
        /// Returns a user's seating for one occasion and event: chair row id, table id and name,
        /// occasion name and chair number. TableChairId comes from Id. All five columns hold
        /// strings, so ChairNo must be parsed before numeric comparison.
        /// </summary>
        public DataTable GetUserTableDetails(int vUserId, int vOccId, int vEventId)
        {
            SqlConnection conn = null;

            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TableChairId");
                dtDetails.Columns.Add("TableId");
                dtDetails.Columns.Add("TableName");
                dtDetails.Columns.Add("OccName");
                dtDetails.Columns.Add("ChairNo");

                String cSqlStmt = "spGetUserTableDetails";
                SqlParameter[] vParam = new SqlParameter[3];

                vParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[0].Value = vUserId;

                vParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[1].Value = vOccId;

                vParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[2].Value = vEventId;

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["Id"],
                            rdr["Table_Id"],
                            rdr["Table_Name"],
                            rdr["Occ_Name"],
                            rdr["Chair_No"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetUserTableDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }


        /// <summary>
        /// Returns a table's chairs as seen for one user, with fourteen columns. Unlike
        /// GetTableDetailsById, only UserId is typed int; ChairId and ChairNo are strings here, so
        /// the same sort gives a different order on this result. The menu, drink and TCreatedBy
        /// columns are not included.
        /// </summary>
        public DataTable GetTableDetailsUser(int vTableId, int vOccId, int vEventId, int vUserId)
        {
            SqlConnection conn = null;

            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TableId");
                dtDetails.Columns.Add("TableName");
                dtDetails.Columns.Add("ChairId");
                // The only typed column in this result, so filters such as "UserId = 5" compare
                // numbers here and text on the other columns.
                dtDetails.Columns.Add("UserId", typeof(int));
                dtDetails.Columns.Add("UserName");
                dtDetails.Columns.Add("LastName");
                dtDetails.Columns.Add("TableTypeId");
                dtDetails.Columns.Add("TableType");
                dtDetails.Columns.Add("AdultStatus");
                dtDetails.Columns.Add("ChairNo");

                dtDetails.Columns.Add("GroupId");
                dtDetails.Columns.Add("GroupName");
                dtDetails.Columns.Add("CreatedBy");
                // Built from CFirstName and CLastName joined by a space in the Rows.Add below; a
                // missing first name leaves a leading space.
                dtDetails.Columns.Add("CreatedName");


                String cSqlStmt = "spGetTableDetailsUser";

                SqlParameter[] vParam = new SqlParameter[4];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;

                vParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[1].Value = vOccId;

                vParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[2].Value = vEventId;

                vParam[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[3].Value = vUserId;

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["Table_Id"],
                            rdr["Table_Name"],
                            rdr["ChairId"],
                            rdr["Guest_Id"],
                            rdr["FirstName"],
                            rdr["LastName"],
                            rdr["Table_Type_Id"],
                            rdr["Table_Type"],
                            rdr["Adult_Status"],
                            rdr["Chair_No"],
                            rdr["GroupId"],
                            rdr["Group_Name"],
                            rdr["CreatedBy"],
                            rdr["CFirstName"] + " " + rdr["CLastName"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetTableDetailsUser :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Same fourteen columns, types and mapping as GetTableDetailsUser, but taken from
        /// spGetTableDetailsUserCompanion. Code reading one result can read the other unchanged.
        /// </summary>
        public DataTable GetTableDetailsUserCompanion(int vTableId, int vOccId, int vEventId, int vUserId)
        {
            SqlConnection conn = null;

            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TableId");
                dtDetails.Columns.Add("TableName");
                dtDetails.Columns.Add("ChairId");
                dtDetails.Columns.Add("UserId", typeof(int));
                dtDetails.Columns.Add("UserName");
                dtDetails.Columns.Add("LastName");
                dtDetails.Columns.Add("TableTypeId");
                dtDetails.Columns.Add("TableType");
                dtDetails.Columns.Add("AdultStatus");
                dtDetails.Columns.Add("ChairNo");

                dtDetails.Columns.Add("GroupId");
                dtDetails.Columns.Add("GroupName");
                dtDetails.Columns.Add("CreatedBy");
                dtDetails.Columns.Add("CreatedName");


                String cSqlStmt = "spGetTableDetailsUserCompanion";

                SqlParameter[] vParam = new SqlParameter[4];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;

                vParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[1].Value = vOccId;

                vParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[2].Value = vEventId;

                vParam[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[3].Value = vUserId;

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["Table_Id"],
                            rdr["Table_Name"],
                            rdr["ChairId"],
                            rdr["Guest_Id"],
                            rdr["FirstName"],
                            rdr["LastName"],
                            rdr["Table_Type_Id"],
                            rdr["Table_Type"],
                            rdr["Adult_Status"],
                            rdr["Chair_No"],
                            rdr["GroupId"],
                            rdr["Group_Name"],
                            rdr["CreatedBy"],
                            rdr["CFirstName"] + " " + rdr["CLastName"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetTableDetailsUserCompanion :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Answers yes or no from spCheckUserMyGuestOrComp for a guest, event and user. The answer
        /// is true when the procedure yields at least one row, whatever that row holds. A failure
        /// also returns false, so false alone does not mean "no"; check ErrorFlag.
        /// </summary>
        public Boolean CheckUserMyGuestOrComp(int vGuestId, int vEventId, int vUserId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();

                String cSqlStmt = "spCheckUserMyGuestOrComp";
                SqlParameter[] vParam = new SqlParameter[3];

                vParam[0] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                vParam[0].Value = vGuestId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                vParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[2].Value = vUserId;

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);

                // Only the presence of rows is tested; no column is read, so the procedure's
                // output columns do not matter here.
                if (rdr.HasRows)
                {
                    // The reader is closed on both the true and the false path before returning;
                    // the connection is still closed in the finally block.
                    rdr.Close();
                    return true;
                }
                rdr.Close();
                return false;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_CheckUserMyGuestOrComp :" + ex.Message;
                return false;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        public Boolean DeleteTableChair(int vTableId,int vUserId)
        {
            try
            {
                ClearErrors();



                String cSqlStmt = "spDeleteTableChair";
                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;

                vParam[1] = new SqlParameter("@UpdatedBy", SqlDbType.BigInt);
                vParam[1].Value = vUserId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_DeleteTableChair :" + ex.Message;
                return false;
            }
        
        }

        /// <summary>
        /// Runs spDeleteTable with the table, event and user, and returns true unless an exception
        /// occurred. Whether any row was removed is not checked.
        /// </summary>
        public Boolean DeleteTable(int vTableId,int vEventId,int vUserId)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spDeleteTable";
                SqlParameter[] vParam = new SqlParameter[3];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                vParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[2].Value = vUserId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);

                return true;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteTable :" + ex.Message;
                return false;
            }
        
        }

        public Int32 GetGroupOccTableCount(int grpid, int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();



                String cSqlStmt = "spGetGroupOccTableCount";
                SqlParameter[] param = new SqlParameter[3];

                param[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                param[0].Value = vOccId;

                param[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[1].Value = vEventId;

                param[2] = new SqlParameter("@GroupId", SqlDbType.BigInt);
                param[2].Value = grpid;


                Int32 Count = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));

                return Count;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetGroupOccTableCount :" + ex.Message;
                return 0;

            }
        
        }

        /// <summary>
        /// Records a head table for an occasion through spStoreOccHeadTable. It sends event,
        /// occasion, table and creator only, with no timestamp, unlike the other store methods.
        /// Returns true if the call does not throw.
        /// </summary>
        public Boolean StoreOccHeadTable(int vEventId, int vOccId, int vTableId, int vCreatedBy)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spStoreOccHeadTable";
                SqlParameter[] vParam = new SqlParameter[4];

                vParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[0].Value = vEventId;

                vParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[1].Value = vOccId;

                vParam[2] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[2].Value = vTableId;

                vParam[3] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                vParam[3].Value = vCreatedBy;


                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_StoreOccHeadTable :" + ex.Message;
                return false;
            }
        
        }

        /// <summary>
        /// Returns head tables for an occasion and event with the same six columns and mapping as
        /// GetOccTableList. The array lists EventId before OccId, which has no effect because
        /// binding is by name.
        /// </summary>
        public DataTable GetOccEventHeadTable(int vOccId, int vEventId)
        {
            SqlConnection conn = null;

            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TableId");
                dtDetails.Columns.Add("OccTableId");
                dtDetails.Columns.Add("TableName");
                dtDetails.Columns.Add("TableTypeId");
                dtDetails.Columns.Add("TableType");
                dtDetails.Columns.Add("NoOfChairs");

                String cSqlStmt = "spGetOccEventHeadTable";
                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[0].Value = vEventId;

                vParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[1].Value = vOccId;

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["Id"],
                            rdr["EventTable_Id"],
                            rdr["Table_Name"],
                            rdr["Table_Type_Id"],
                            rdr["Table_Type"],
                            rdr["Chairs_per_Table"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccEventHeadTable :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        /// <summary>
        /// Occasion-wide version of the six-column guest tally from spGetAllUserCount, with no
        /// group or user filter. It uses the same renamed columns as the group and user variants,
        /// so callers can read each of them the same way.
        /// </summary>
        public DataTable GetOccUserCount(int vOccId, int vEventId)
        {
            SqlConnection conn = null;
            try
            {
                ClearErrors();


                DataTable dtDetails = new DataTable();

                dtDetails.Columns.Add("TotalGuest");
                dtDetails.Columns.Add("SeatedGuest");
                dtDetails.Columns.Add("ExtraChairs");
                dtDetails.Columns.Add("BabyCount");
                dtDetails.Columns.Add("KidsCount");
                dtDetails.Columns.Add("AdultCount");

                String cSqlStmt = "spGetAllUserCount";
                SqlParameter[] vParam = new SqlParameter[2];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;
                

                conn = ocSql.OpenDatabaseConnection();

                SqlDataReader rdr = ocSql.ExecuteReader(conn, CommandType.StoredProcedure, cSqlStmt, vParam);
                while (rdr.Read())
                {
                    dtDetails.Rows.Add
                        (
                            rdr["TotalCount"],
                            rdr["SeatedCount"],
                            rdr["ExtraChairsCount"],
                            rdr["Babycount"],
                            rdr["Kidcount"],
                            rdr["Adultcount"]
                        );
                }
                rdr.Close();
                return dtDetails;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccUserCount :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(conn);
            }
        }

        public Boolean DeleteOccHeadTable(int vOccId, int vEventId, int vTableId, int vUserId)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spDeleteOccHeadTable";
                SqlParameter[] vParam = new SqlParameter[4];

                vParam[0] = new SqlParameter("@OccId", SqlDbType.BigInt);
                vParam[0].Value = vOccId;

                vParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                vParam[1].Value = vEventId;

                vParam[2] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[2].Value = vTableId;

                vParam[3] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                vParam[3].Value = vUserId;

                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_DeleteOccHeadTable :" + ex.Message;
                return false;
            }
        
        }

        /// <summary>
        /// Looks up a group id by name within an event through spGetEventGroupIdByGroupName. The
        /// name parameter is sized at 50, so only the first 50 characters are sent. A null result
        /// converts to 0 with no flag; a failure also returns 0 but sets ErrorFlag.
        /// </summary>
        public Int32 GetEventGroupIdByGroupName(int vEventId, String vGroupName)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spGetEventGroupIdByGroupName";
                SqlParameter[] param = new SqlParameter[2];

                param[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                param[0].Value = vEventId;

                param[1] = new SqlParameter("@GroupName", SqlDbType.NVarChar, 50);
                param[1].Value = vGroupName;


                Int32 GroupId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, param));

                return GroupId;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventGroupIdByGroupName :" + ex.Message;
                return 0;
            }
        
        }

        /// <summary>
        /// Assigns a chair number on a table to a user through spUpdateChairNoAllotUser. The chair
        /// number is sent as Int while the ids are BigInt. Returns true if the call does not throw,
        /// and false with ErrorFlag set otherwise.
        /// </summary>
        public Boolean UpdateChairNoAllotUser(int vTableId, int vChairNo, int vUserId)
        {
            try
            {
                ClearErrors();


                String cSqlStmt = "spUpdateChairNoAllotUser";
                SqlParameter[] vParam = new SqlParameter[3];

                vParam[0] = new SqlParameter("@TableId", SqlDbType.BigInt);
                vParam[0].Value = vTableId;

                vParam[1] = new SqlParameter("@ChairNo", SqlDbType.Int);
                vParam[1].Value = vChairNo;

                vParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                vParam[2].Value = vUserId;


                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, cSqlStmt, vParam);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_UpdateChairNoAllotUser :" + ex.Message;
                return false;
            }
        
        }
    }
       
}
