/*
 * Wraps every call to a TCDBHelper instance so that callers get a plain value plus an error flag
 * and message instead of an exception. Each public method calls ClearErrors, passes its arguments
 * unchanged to a helper method, and then checks the result. For most DataTable and bool results, a
 * null or false always counts as failure. For int, string and DateTime results, and for a few bool
 * and DataTable ones, a sentinel value counts as failure only when the helper's own ErrorFlag is
 * set. Any exception is caught, ErrorFlag is set, ErrorLog gets a message, and a fallback value is
 * returned. Each call resets the error fields, so callers must read them before making the next
 * call.
 */
using System;
using System.Data;

namespace TableChairsMaster
{
    /// <summary>
    /// Holds one helper and the error state of the most recent call. Callers sharing one instance
    /// see only the last call's error, because every method overwrites both fields.
    /// </summary>
    public class TableChairs
    {
        #region private variables

        /// <summary>
        /// Set to true by every catch block. Cleared by ClearErrors, which every method calls first.
        /// </summary>
        private bool cErrorFlag;
        /// <summary>
        /// Message for the last failed call, usually a method label, a colon and the exception
        /// text. For failures the helper reported, that text is the helper's own ErrorLog, which
        /// may be empty. It is the empty string after ClearErrors.
        /// </summary>
        private string cErrorLog;

        #endregion

        #region private Objects

        /// <summary>
        /// Created once in the constructor and reused by every method. After each helper call, its
        /// ErrorFlag and ErrorLog are read to decide on and describe a failure, so they must belong
        /// to that same call.
        /// </summary>
        private TCDBHelper ocTCDB;

        #endregion


        /// <summary>
        /// Resets both fields so that a failure from an earlier call is not reported against the
        /// current one. Every method calls this first.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }

        #region Public Properties

        /// <summary>
        /// A caller can set the flag through this property, but the next method call resets it
        /// through ClearErrors.
        /// </summary>
        public bool ErrorFlag
        {
            set { cErrorFlag = value; }
            get { return cErrorFlag; }
        }

        /// <summary>
        /// Like ErrorFlag, any value a caller writes here survives only until the next method call.
        /// </summary>
        public string ErrorLog
        {
            set { cErrorLog = value; }
            get { return cErrorLog; }
        }


        #endregion

        #region Constructor

        public TableChairs()
        {
            // The helper is built eagerly, so no method checks for a missing helper before using
            // it.
            ocTCDB = new TCDBHelper();
        }



        #endregion

        #region Methodes

        /// <summary>
        /// Strict table pattern: a null table is always a failure, and an empty but non-null table
        /// is returned as a success. The message is whatever the helper's ErrorLog holds, even if
        /// that is empty.
        /// </summary>
        public DataTable GetTableCountDataById(int vTableId, int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocTCDB.GetTableCountDataById(vTableId, vOccId, vEventId);
                if (dt == null)
                {
                    // Throwing here sends failures the helper reported into the same catch block
                    // as real exceptions, so both set the flag and the log in one place.
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccTableDetails :" + ex.Message;
                // Null is the failure value here, so callers must check for null or read ErrorFlag
                // before using the table.
                return null;
            }
        }
        /// <summary>
        /// Same strict null check as GetTableCountDataById. The extra vUserId goes straight to the
        /// helper.
        /// </summary>
        public DataTable GetOccUserCountByGroup_New(int grpid, int vOccId, int vEventId,int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocTCDB.GetOccUserCountByGroup_New(grpid, vOccId, vEventId, vUserId);
                if (dt == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccUserCountByGroup_New :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Zero is valid here: it means an error only when ocTCDB.ErrorFlag is also set. A real
        /// count of 0 with the helper flag clear returns 0 and no error.
        /// </summary>
        public int GetCount_New(int vGrpId, int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                int vCnt = ocTCDB.GetCount_New(vGrpId, vOccId, vEventId);
                if (vCnt == 0)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                // A zero with the helper flag clear reaches this line and is returned as a real
                // count.
                return vCnt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetCount_New: " + e.Message;
                // Returning 0 on failure makes a failure look like a count of zero to a caller
                // that ignores ErrorFlag.
                return 0;
            }
        }
        /// <summary>
        /// Lenient string pattern: an empty name is an error only when the helper has also set its
        /// flag. For example, if the helper returns "" with its ErrorFlag false, this method
        /// returns "" and ErrorFlag here stays false.
        /// </summary>
        public string GetGroupName(int vGroupId, int vEventId)
        {
            try
            {
                ClearErrors();
                string vGroupName = ocTCDB.GetGroupName(vGroupId, vEventId);
                // A null name does not equal "", so it skips this check and is returned as is,
                // without any error.
                if (vGroupName == "")
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vGroupName;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                // Unlike the other methods, this log entry gets no method label, only the
                // exception message.
                cErrorLog = e.Message;
                return "";
            }
        }
        /// <summary>
        /// Lenient int pattern: a zero count is ambiguous, and the helper's flag settles it. A
        /// table with no pending chairs gives 0 and no error, while a failed query gives 0 with
        /// ErrorFlag set.
        /// </summary>
        public int GetCountPendingChairByTableId(int vTableId)
        {
            try
            {
                ClearErrors();
                int vCnt = ocTCDB.GetCountPendingChairByTableId(vTableId);
                if (vCnt == 0)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vCnt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTblChrLstByEventId: " + e.Message;
                return 0;
            }
        }
        /// <summary>
        /// An id of 0 is a normal "no chair" answer unless the helper flags an error. Only
        /// ErrorFlag separates a missing chair from a failure.
        /// </summary>
        public int GetChairIdByTableId(int vTableId)
        {
            try
            {
                ClearErrors();
                int vChairId = ocTCDB.GetChairIdByTableId(vTableId);
                if (vChairId == 0)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vChairId;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTblChrLstByEventId: " + e.Message;
                return 0;
            }
        }
        /// <summary>
        /// Follows the same zero-and-flag rule as GetCount_New, but calls the helper's GetCount.
        /// </summary>
        public int GetCount(int vGrpId, int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                int vCnt = ocTCDB.GetCount(vGrpId, vOccId, vEventId);
                if (vCnt == 0)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vCnt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTblChrLstByEventId: " + e.Message;
                return 0;
            }
        }
        /// <summary>
        /// A false from the helper becomes an error only when the helper's ErrorFlag is set. On the
        /// non-error path the method returns true, not the helper's bool.
        /// </summary>
        public bool UpdateOccTable(int vOccId, int  vTableType, int vCreatedBy,
            int vEventId, int GroupId, DateTime CurrDate)
        {
            try
            {
                ClearErrors();
                bool vStoreResult = ocTCDB.UpdateOccTable(vOccId, vTableType, vCreatedBy,
                    vEventId, GroupId, CurrDate);
                if (!vStoreResult)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateOccTable :" + e.Message;
                return false;
            }
        }
        /// <summary>
        /// Calls the helper's GetListOfTableCurrIns. A null table is an error only when the
        /// helper's flag is set. Otherwise null is returned with ErrorFlag false, so callers must
        /// check for null even when no error is reported.
        /// </summary>
        public DataTable GetTableList(int vEventTableId, int vEventId,
            int vCreatedBy, DateTime vCurDate)
        {
            try
            {
                ClearErrors();
                DataTable tblResult = ocTCDB.GetListOfTableCurrIns(vEventTableId, vEventId, vCreatedBy,
                 vCurDate);
                if (tblResult == null)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return tblResult;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTableList: " + e.Message;
                return null;
            }
        }
        /// <summary>
        /// Strict null pattern. A null table is always reported as an error, with the helper's
        /// message.
        /// </summary>
        public DataTable GetOccTableList(int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable tblResult = ocTCDB.GetOccTableList(vOccId, vEventId);
                if (tblResult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return tblResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccTableList :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Uses the same strict null check as GetTableCountDataById and takes the same three ids.
        /// </summary>
        public DataTable GetTableDetailsById(int vTableId, int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocTCDB.GetTableDetailsById(vTableId, vOccId, vEventId);
                if (dt == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTableDetailsById :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Returns the helper's table as is. Interpreting its rows is left to the caller, and only
        /// a null table counts as failure here.
        /// </summary>
        public DataTable CheckChairAllocate(int vChairId, int vTableId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocTCDB.CheckChairAllocate(vChairId, vTableId);
                if (dt == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "CheckChairAllocate :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Strict bool pattern: any false from the helper is a failure, whether or not the helper
        /// set its own flag. The message is whatever the helper's ErrorLog holds.
        /// </summary>
        public bool UpdateUserChair(int vTableId, int vChairId, int vUserId, int vCreatdBy)
        {
            try
            {
                ClearErrors();
                bool vResult = ocTCDB.UpdateUserChair(vTableId, vChairId, vUserId, vCreatdBy);
                if (!vResult)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateUserChair :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Takes the same four arguments as UpdateUserChair but calls the helper's UpdateSwapChair.
        /// Any false is a failure.
        /// </summary>
        public bool UpdateSwapChair(int vTableId, int vChairId, int vUserId, int vCreatdBy)
        {
            try
            {
                ClearErrors();
                bool vResult = ocTCDB.UpdateSwapChair(vTableId, vChairId, vUserId, vCreatdBy);
                if (!vResult)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateSwapChair :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// The argument order is chair id first, then table id. This is the reverse of
        /// UpdateUserChair and UpdateSwapChair, so check the order when adding calls.
        /// </summary>
        public bool DeleteChairUser(int vChairId, int vTableId, int vUserId, int vUpdatedBy)
        {
            try
            {
                ClearErrors();
                bool vResult = ocTCDB.DeleteChairUser(vChairId, vTableId, vUserId, vUpdatedBy);
                if (!vResult)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteChairUser :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 1900-01-01 is the sentinel date. It is an error only when the helper's flag is set;
        /// otherwise it is returned like any other date.
        /// </summary>
        public DateTime GetOccDate(int vOccId)
        {
            try
            {
                ClearErrors();
                DateTime vDate = ocTCDB.GetOccDate(vOccId);
                // Comparing the formatted date string ignores the time of day, so 1900-01-01 08:15
                // also matches the sentinel.
                if (vDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vDate;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccDate :" + e.Message;
                // Failure returns the same sentinel date at midnight. A caller testing for
                // 1900-01-01 sees both failures and the helper's "no date" answers and must read
                // ErrorFlag to tell them apart.
                return new DateTime(1900, 01, 01);
            }
        }
        /// <summary>
        /// Strict null pattern, taking the same table, occ and event ids as GetTableDetailsById.
        /// </summary>
        public DataTable GetOccTableDetails(int vTableId, int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable tblResult = ocTCDB.GetOccTableDetails(vTableId, vOccId, vEventId);
                if (tblResult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return tblResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccTableDetails :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Returns the helper's table rather than a single name string. A null table is always an
        /// error.
        /// </summary>
        public DataTable GetEventUserName(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable tblResult = ocTCDB.GetEventUserName(vUserId, vEventId);
                if (tblResult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return tblResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventUserName :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Zero is a normal result unless the helper flags an error. Failures also return 0.
        /// </summary>
        public int CheckUserTableNoti(int vUserId)
        {
            try
            {
                ClearErrors();
                int vResCnt = ocTCDB.CheckUserTableNoti(vUserId);
                if (vResCnt == 0)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vResCnt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "CheckUserTableNoti :" + e.Message;
                return 0;
            }
        }

        /// <summary>
        /// Empty is compared against string.Empty. A null name passes this check untouched and is
        /// returned without any error.
        /// </summary>
        public string GetEventName(int vEventId)
        {
            try
            {
                ClearErrors();
                string vEventName = ocTCDB.GetEventName(vEventId);
                if (vEventName == string.Empty)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vEventName;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetEventName :" + ex.Message;
                // Failure returns string.Empty, the same value as a normal empty answer, so only
                // ErrorFlag tells them apart.
                return string.Empty;
            }
        }


        /// <summary>
        /// Strict null pattern for a single occ id. The method name is kept exactly as the helper
        /// spells it.
        /// </summary>
        public DataTable GetOccDeatils(int vOccId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocTCDB.GetOccDeatils(vOccId);
                if (dt == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DB_GetOccDeatils :" + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Lenient string pattern: an empty table name is an error only when the helper's flag is
        /// set.
        /// </summary>
        public string GetTableName(int vTableId)
        {
            try
            {
                ClearErrors();
                string vTableName = ocTCDB.GetTableName(vTableId);
                if (vTableName == string.Empty)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vTableName;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTableName :" + ex.Message;
                return string.Empty;
            }
        }
        /// <summary>
        /// vTableName is passed through without checks, so an empty or null name reaches the helper
        /// unchanged. Any false is a failure.
        /// </summary>
        public bool UpdateTableName(int vTableId, string vTableName)
        {
            try
            {
                ClearErrors();
                bool vResult = ocTCDB.UpdateTableName(vTableId, vTableName);
                if (!vResult)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateTableName :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Returns the chair number as a string. An empty result is an error only when the helper's
        /// flag is set.
        /// </summary>
        public string GetChairNo(int vChairId)
        {
            try
            {
                ClearErrors();
                string vChairNo = ocTCDB.GetChairNo(vChairId);
                if (vChairNo == string.Empty)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vChairNo;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetChairNo :" + ex.Message;
                return string.Empty;
            }
        }
        /// <summary>
        /// Unlike the other methods, this one takes the user id as a string and passes it to the
        /// helper unchanged.
        /// </summary>
        public DataTable GetUserToken(string vUserId)
        {
            try
            {
                ClearErrors();
                DataTable vtblResult = ocTCDB.GetUserToken(vUserId);
                if (vtblResult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return vtblResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserToken :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// The else branch behaves the same as returning after the if, because the throw already
        /// leaves the try block.
        /// </summary>
        public DataTable GetCompParentName(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable vResult = ocTCDB.GetCompParentName(vUserId, vEventId);
                if (vResult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                else
                {
                    return vResult;
                }
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetCompParentName :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Strict null pattern over the user, group and event ids.
        /// </summary>
        public DataTable GetGroupUserAddByUser(int vUserId, int vGroupId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable vresult = ocTCDB.GetGroupUserAddByUser(vUserId, vGroupId, vEventId);
                if (vresult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return vresult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetGroupUserAddByUser :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Strict null pattern. It takes the same ids as GetTableDetailsById plus vUserId, which is
        /// passed straight to the helper.
        /// </summary>
        public DataTable GetTableDetailsUser(int vTableId, int vOccId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocTCDB.GetTableDetailsUser(vTableId, vOccId, vEventId, vUserId);
                if (dt == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTableDetailsUser :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Same arguments and null rule as GetTableDetailsUser, but calls the helper's companion
        /// variant.
        /// </summary>
        public DataTable GetTableDetailsUserCompanion(int vTableId, int vOccId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocTCDB.GetTableDetailsUserCompanion(vTableId, vOccId, vEventId, vUserId);
                if (dt == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTableDetailsUserCompanion :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Strict null pattern for a user and event pair.
        /// </summary>
        public DataTable GetUserGroupAccess(int vUserId,int eventid)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocTCDB.GetUserGroupAccess(vUserId, eventid);
                if (dt == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserGroupAccess :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// The only method with no arguments. A null table is still always a failure.
        /// </summary>
        public DataTable GetGroupMaster()
        {
            try
            {
                ClearErrors();
                DataTable dt = ocTCDB.GetGroupMaster();
                if (dt == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetGroupMaster :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Strict null pattern with a group id placed in front of the occ and event ids.
        /// </summary>
        public DataTable GetOccTableListByGroup(int grpid, int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable tblResult = ocTCDB.GetOccTableListByGroup(grpid, vOccId, vEventId);
                if (tblResult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return tblResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccTableListByGroup :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Same three ids as GetOccTableListByGroup. A null table is always an error.
        /// </summary>
        public DataTable GetOccUserCountByGroup(int grpid, int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable tblResult = ocTCDB.GetOccUserCountByGroup(grpid, vOccId, vEventId);
                if (tblResult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return tblResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccUserCountByGroup :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Adds vUserId to the GetOccUserCountByGroup arguments. A null table is always an error.
        /// </summary>
        public DataTable GetOccUserCountByGroupUserWise(int grpid, int vOccId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable tblResult = ocTCDB.GetOccUserCountByGroupUserWise(grpid, vOccId, vEventId, vUserId);
                if (tblResult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return tblResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccUserCountByGroupUserWise :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Same four arguments as GetOccUserCountByGroupUserWise, with the same strict null rule.
        /// </summary>
        public DataTable GetOccUserCountByGroupCompanion(int grpid, int vOccId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable tblResult = ocTCDB.GetOccUserCountByGroupCompanion(grpid, vOccId, vEventId, vUserId);
                if (tblResult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return tblResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccUserCountByGroupCompanion :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Strict bool pattern. It returns no id: GetEventTableId takes the same eight values, so a
        /// caller can look up the stored row by passing them again.
        /// </summary>
        public bool StoreEventTable(int vOccId, int vTableType, int vNoOfTable, int vChairsPerTable,
            int vCreatedBy,DateTime vCreatedOn, int vEventId, int GroupId)
        {
            try
            {
                ClearErrors();
                bool vStoreResult = ocTCDB.StoreEventTable(vOccId, vTableType,
                vNoOfTable, vChairsPerTable, vCreatedBy, vCreatedOn, vEventId, GroupId);
                if (!vStoreResult)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreEventTable :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Zero means "not found" unless the helper flags an error. Failures also return 0, so a
        /// caller chaining this after StoreEventTable must check ErrorFlag before treating 0 as a
        /// missing row.
        /// </summary>
        public int GetEventTableId(int vOccId, int vTableType, int vNoOfTable, int vChairsPerTable,
           int vCreatedBy,DateTime vCreatedOn, int vEventId, int GroupId)
        {
            try
            {
                ClearErrors();
                int vEventTableId = ocTCDB.GetEventTableId(vOccId, vTableType, vNoOfTable,
                    vChairsPerTable, vCreatedBy, vCreatedOn, vEventId, GroupId);
                if (vEventTableId == 0)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vEventTableId;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventTableId :" + e.Message;
                return 0;
            }
        }
        /// <summary>
        /// Stores without returning an id. GetTableMasterId takes the same seven values for the
        /// lookup.
        /// </summary>
        public bool StoreTableMaster(int vEventTableId, string vTableName, int vEventId,
           int vTableChairs, int vCreatedBy, DateTime vCreatedOn, int vTableTypeId)
        {
            try
            {
                ClearErrors();
                bool vStoreResult = ocTCDB.StoreTableMaster(vEventTableId, vTableName,
                    vEventId, vTableChairs, vCreatedBy, vCreatedOn, vTableTypeId);
                if (!vStoreResult)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreTableMaster :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Same zero-and-flag rule as GetEventTableId, with StoreTableMaster's argument list.
        /// </summary>
        public int GetTableMasterId(int vEventTableId, string vTableName, int vEventId,
            int vTableChairs, int vCreatedBy, DateTime vCreatedOn, int vTableTypeId)
        {
            try
            {
                ClearErrors();
                int vMstTblId = ocTCDB.GetTableMasterId(vEventTableId, vTableName,
                    vEventId, vTableChairs, vCreatedBy, vCreatedOn, vTableTypeId);
                if (vMstTblId == 0)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vMstTblId;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTableMasterId :" + e.Message;
                return 0;
            }
        }
        /// <summary>
        /// An empty name is a normal answer, for example when no table exists yet for that occ,
        /// event and group. It is an error only when the helper's flag is set.
        /// </summary>
        public string GetLastTableNameByOccId(int vOccId, int vEventId,int GroupId)
        {
            try
            {
                ClearErrors();
                string vLastTblName = ocTCDB.GetLastTableNameByOccId(vOccId, vEventId, GroupId);
                if (vLastTblName == string.Empty)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vLastTblName;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetLastTableNameByOccId :" + e.Message;
                return string.Empty;
            }
        }
        /// <summary>
        /// Calls the helper's UpdateGroupOccTable with StoreEventTable's values plus occtableid,
        /// which is passed last. Any false is a failure.
        /// </summary>
        public bool UpdateEventTable(int vOccId,int vTableType,int vNoOfTable,
            int vChairsPerTable,int vCreatedBy, DateTime vCreatedOn, int vEventId,
            int GroupId,int occtableid)
        {
            try
            {
                ClearErrors();
                bool vUpdtResult = ocTCDB.UpdateGroupOccTable(vOccId, vTableType, vNoOfTable, vChairsPerTable, vCreatedBy, vCreatedOn, vEventId, GroupId, occtableid);
                if (!vUpdtResult)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateEventTable :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// This method uses -1 as its sentinel instead of 0, so a chair id of 0 is returned as a
        /// normal value. -1 is an error only when the helper's flag is set.
        /// </summary>
        public int GetTopMostEmptyChairId(int tableid)
        {
            try
            {
                ClearErrors();
                int vChrId = ocTCDB.GetTopMostEmptyChairId(tableid);
                if (vChrId == -1)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                    else
                    {
                        // With the helper's flag clear, -1 is a normal "no empty chair" result and
                        // ErrorFlag here stays false.
                        return vChrId;
                    }
                }
                return vChrId;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTopMostEmptyChairId :" + e.Message;
                // Failure also returns -1, so callers must read ErrorFlag to tell "none empty"
                // from a failure.
                return -1;
            }
        }
        /// <summary>
        /// Takes only the table id and calls the helper's GetTableDetailsByTableId. A null table is
        /// always an error.
        /// </summary>
        public DataTable GetTableDetailsBytableId(int vTableId)
        {
            try
            {
                ClearErrors();
                DataTable tblResult = ocTCDB.GetTableDetailsByTableId(vTableId );
                if (tblResult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return tblResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetTableDetailsById :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Same arguments and strict null rule as CheckChairAllocate, but calls the helper's
        /// CheckChairAllocateNew.
        /// </summary>
        public DataTable CheckChairAllocateNew(int vChairId, int vTableId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocTCDB.CheckChairAllocateNew(vChairId, vTableId);
                if (dt == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return dt;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "CheckChairAllocateNew :" + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// A role of 0 is returned as a normal value unless the helper's flag is set. Failures also
        /// return 0.
        /// </summary>
        public int GetUserEventRole(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                int vResult =ocTCDB.GetUserEventRole(vUserId,
                    vEventId);
                if (vResult == 0)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vResult;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserEventRole :" + e.Message;
                return 0;
            }
        }

        /// <summary>
        /// Strict null pattern. The argument order is user, occ, event.
        /// </summary>
        public DataTable GetUserTableDetails(int vUserId, int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable tblResult = ocTCDB.GetUserTableDetails(vUserId, vOccId, vEventId);
                if (tblResult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return tblResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserTableDetails :" + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// A false result can mean "no" or "failed"; only ErrorFlag tells them apart.
        /// </summary>
        public bool CheckUserMyGuestOrComp(int vGuestId, int vEventId,int vUserId)
        {
            try
            {
                ClearErrors();
                bool vResult = ocTCDB.CheckUserMyGuestOrComp(vGuestId, vEventId,vUserId);
                if (!vResult)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                // The helper's bool is returned as is, so a true passes straight through and a
                // false with the helper's flag clear means "no".
                return vResult;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "CheckUserMyGuestOrComp :" + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Strict bool pattern. Any false from the helper is reported as a failure.
        /// </summary>
        public bool DeleteTableChair(int vTableId, int vUserId)
        {
            try
            {
                ClearErrors();
                bool vResult = ocTCDB.DeleteTableChair(vTableId, vUserId);
                if (!vResult)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteTableChair :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Strict bool pattern over table, event and user ids. A false with an empty helper log
        /// still sets ErrorFlag, but with only the label as the message.
        /// </summary>
        public bool DeleteTable(int vTableId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                bool vDelTableRes = ocTCDB.DeleteTable(vTableId, vEventId, vUserId);
                if (!vDelTableRes)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteTable :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// A count of 0 is returned as real unless the helper's flag is set.
        /// </summary>
        public int GetGroupOccTableCount(int grpid,int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                int vTableCnt = ocTCDB.GetGroupOccTableCount(grpid, vOccId, vEventId);
                if (vTableCnt == 0)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return vTableCnt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetGroupOccTableCount :" + e.Message;
                return 0;
            }
        }
        /// <summary>
        /// Strict bool pattern. The argument order is event, occ, table, creator, unlike the
        /// occ-first order of most methods here.
        /// </summary>
        public bool StoreOccHeadTable(int vEventId, int vOccId, int vTableId, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                bool vResult = ocTCDB.StoreOccHeadTable(vEventId, vOccId,
                    vTableId,vCreatedBy);
                if (!vResult)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreOccHeadTable :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Strict null pattern, with occ and event ids in that order.
        /// </summary>
        public DataTable GetOccEventHeadTable(int vOccId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable tblResult = ocTCDB.GetOccEventHeadTable(vOccId, vEventId);
                if (tblResult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return tblResult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccEventHeadTable :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Returns the helper's table of user counts for an occ and event. A null table is always
        /// an error.
        /// </summary>
        public DataTable GetOccUserCount(int vOccId,int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable vresult = ocTCDB.GetOccUserCount(vOccId, vEventId);
                if (vresult == null)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return vresult;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccUserCount :" + ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Strict bool pattern. The order is occ, event, table, user, which differs from
        /// StoreOccHeadTable's event-first order.
        /// </summary>
        public bool DeleteOccHeadTable(int vOccId, int vEventId, int vTableId,
            int vUserId)
        {
            try
            {
                ClearErrors();
                bool vResult = ocTCDB.DeleteOccHeadTable(vOccId, vEventId,
                    vTableId, vUserId);
                if (!vResult)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteOccHeadTable :" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// An id of 0 is a normal "no such group" answer unless the helper's flag is set. The group
        /// name goes through unchanged.
        /// </summary>
        public int GetEventGroupIdByGroupName(int vEventId,string vGroupName)
        {
            try
            {
                ClearErrors();
                int EventGroupId = ocTCDB.GetEventGroupIdByGroupName(vEventId, vGroupName);
                if (EventGroupId == 0)
                {
                    if (ocTCDB.ErrorFlag)
                    {
                        throw new Exception(ocTCDB.ErrorLog);
                    }
                }
                return EventGroupId;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetEventGroupIdByGroupName :" + e.Message;
                return 0;
            }
        }

        /// <summary>
        /// The second argument is passed to the helper as vChairNo rather than as a chair id. Any
        /// false from the helper is a failure.
        /// </summary>
        public bool UpdateChairNoAllotUser(int vTableId, int vChairNo, int vUserId)
        {
            try
            {
                ClearErrors();
                bool resultSet = ocTCDB.UpdateChairNoAllotUser(vTableId,
                    vChairNo, vUserId);
                if (!resultSet)
                {
                    throw new Exception(ocTCDB.ErrorLog);
                }
                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateChairNoAllotUser :" + e.Message;
                return false;
            }
        }

        #endregion
    }
}
