/*
 * Wraps TCDBWeb with a second layer of error handling. Each method clears its own error state and
 * calls the matching TCDBWeb method. When that call returns null or false, it rethrows TCDBWeb's
 * ErrorLog, so the message gains a second prefix. For example, a failed coordinate save leaves an
 * ErrorLog starting "AddUpdateTableCoOrdinates :DB_AddUpdateTableCoOrdinates :" followed by the
 * database message.
 */
using System;
using System.Data;

namespace TableChairsMaster
{
    public class TableWeb
    {
        #region Properties

        bool cErrorFlag;
        string cErrorLog;

        TCDBHelper ocTCDB;
        /// <summary>
        /// Each TableWeb creates its own TCDBWeb, so the lower layer's error state is not shared
        /// between instances.
        /// </summary>
        TCDBWeb ocDB;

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


        public TableWeb()
        {
            ocTCDB = new TCDBHelper();
            ocDB = new TCDBWeb();
        }

        #endregion

        #region Occaision

        public DataTable GetOccTableListWithCoOrdinates(int vOccId, int vEventId)
        {
            try
            {                
                ClearErrors();

                DataTable odt = ocDB.GetOccTableListWithCoOrdinates(vOccId, vEventId);

                if (odt == null)
                {
                    // Turning the null into an exception sends it through the same catch as
                    // unexpected errors, so both cases set the flag and add the prefix.
                    throw new Exception(ocDB.ErrorLog);
                }

                return odt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetOccTableListWithCoOrdinates :" + e.Message;
                return null;
            }
        }


        #endregion

        #region Table

        public DataTable GetTableCorByTableId(int tableid)
        {
            try
            {
                ClearErrors();

                DataTable odt = ocDB.GetTableCorByTableId(tableid);

                if (odt == null)
                {
                    throw new Exception(ocDB.ErrorLog);
                }

                return odt;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "GetTableCorByTableId :" + e.Message;
                return null;
            }
        }
       
        public bool AddUpdateTableCoOrdinates(int tableid,string xcor,string ycor,int userid)
        {
            try
            {
                ClearErrors();

                bool oresult = ocDB.AddUpdateTableCoOrdinates(tableid, xcor, ycor, userid);

                // False is the lower layer's only failure signal; the reason is in its ErrorLog,
                // not in an exception.
                if (!oresult)
                {
                    throw new Exception(ocDB.ErrorLog);
                }

                return true;
            }
            catch (Exception e)
            {
                cErrorFlag = true;
                cErrorLog = "AddUpdateTableCoOrdinates :" + e.Message;
                return false;
            }
        }
        #endregion
    }
}
