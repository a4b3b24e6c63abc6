/*
 * Seats a group's unseated guests at newly created tables in one call and answers with a JSON
 * status. AutoAssignTable fetches unseated guests through GetUnSeatedGuestList and drops parties
 * too big for a table in CheckAutoAssign. It then works out how many tables are needed, creates
 * them with StoreOccAndGroupWiseTable, and seats each guest with their unseated companions through
 * UpdateAssignChairToGuest, adding an extra table when no existing one has room. The fields
 * tblFinalList, tblPenddingGuest and tblTableId carry state between these methods, so
 * CheckAutoAssign has to run before the seating loop. Helpers report failure by setting ErrorFlag
 * and ErrorLog and returning null or false, and the caller turns a set flag into an exception that
 * its own catch turns into a JSON error.
 */
using System;
using System.Data;
using ErrorHandler;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using System.Collections.Generic;
using Common;
using Guest;
using Event;


namespace TableChairsMaster
{
   /// <summary>
   /// Holds its collaborators and its working tables in instance fields, so two overlapping calls
   /// on one instance would share the same seating state.
   /// </summary>
   public class AutoAllocateTable 
   {
        // Error Handlering
        private ErrorHandlerClass ocError = new ErrorHandlerClass();
        /// <summary>
        /// Set by every catch block in this class and cleared by ClearErrors; callers read it
        /// through ErrorFlag right after a helper returns null or false.
        /// </summary>
        private bool cErrorFlag;
        /// <summary>
        /// Text of the last caught error, prefixed with the name of the method that caught it, for
        /// example "GetGuestCompanions: " followed by the exception message.
        /// </summary>
        private string cErrorLog;
        /// <summary>
        /// Table persistence: event tables, table masters, chairs, free chair counts, chair updates
        /// and group names.
        /// </summary>
        private TableChairs ocTC;
        private TableChairsJson ocTCJ;
        /// <summary>
        /// Guest lookups: guest id and type, companions, names and the list of users who already
        /// hold a chair.
        /// </summary>
        private Guest.Guest ocGuestNew;
        /// <summary>
        /// In this class it is used only to create the individual chairs of each new table.
        /// </summary>
        private EventMgnt ocEM;
        /// <summary>
        /// Ids of the party being seated right now, host first and then companions. AutoAssignTable
        /// fills it, UpdateAssignChairToGuest reads it (including in its recursive call), and
        /// AutoAssignTable clears it after a successful seating.
        /// </summary>
        private DataTable tblFinalList;
        /// <summary>
        /// Ids that could not be seated because their party is larger than a table. CheckAutoAssign
        /// creates it anew, AutoAssignTable adds to it, and GetUserName turns it into names for the
        /// status 2 reply.
        /// </summary>
        private DataTable tblPenddingGuest;
        /// <summary>
        /// Ids of every table created by StoreOccAndGroupWiseTable since the last reset. That
        /// method returns this very table, so the list UpdateAssignChairToGuest walks grows when it
        /// creates a new table.
        /// </summary>
        private DataTable tblTableId;
            
        /// <summary>
        /// Creates the collaborators once per instance; they are reused for every later call.
        /// </summary>
        public AutoAllocateTable()
        {
            ocGuestNew = new Guest.Guest();
            ocTC = new TableChairs();
            ocTCJ = new TableChairsJson();
            ocEM = new EventMgnt();
            // StoreOccAndGroupWiseTable is also called on its own, before any AutoAssignTable run.
            tblTableId = new DataTable();
            tblTableId.Columns.Add("TableId");
        }
        /// <summary>
        /// Serializes the reply dictionaries to a JSON string with Jayrock, including the DataTable
        /// of names in the pending case.
        /// </summary>
        private string giveJson(object convertme)
        {
            return JsonConvert.ExportToString(convertme);
        }
        /// <summary>
        /// Clear Errors
        /// </summary>
        public void ClearErrors()
        {
            // Called at the start of AutoAssignTable, GetUnSeatedGuestList and
            // StoreOccAndGroupWiseTable, so a flag left from an earlier call is not mistaken for a
            // new failure.
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }

        /// <summary>
        /// Flag for error
        /// </summary>
        public bool ErrorFlag
        {
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }

        /// <summary>
        /// Buffer for errors
        /// </summary>
        public string ErrorLog
        {
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }

        /// <summary>
        /// Returns a JSON object with keys Success and data. "0" carries the error text when an
        /// exception was caught, "1" carries "0" when every checked guest was seated, "2" carries a
        /// table of names when some parties were too large, and "3" carries a message when the
        /// input is rejected. NoOfChair is the chair count of each new table, and TblType is passed
        /// through as the table type.
        /// </summary>
        public string AutoAssignTable(int vOccId,int vEventId,int vGroupId,int vUserId,int NoOfChair,int TblType,int vRoleId)
        {
            try
            {
                // Reset first so the ErrorFlag checks below only see failures from this run.
                ClearErrors();
                DataTable tblAllocatedList;
                DataTable tbTempAllocatedList;
                decimal PendingCount;
                decimal cNoChair;
                decimal NoOfTable;

                // Rejects more than ten chairs before anything is read or written; zero is
                // rejected later, after CheckAutoAssign has run.
                if (NoOfChair > 10)
                {
                    Dictionary<string, string> oRejected = new Dictionary<string, string>();
                    oRejected.Add("Success", "3");
                    oRejected.Add("data", "No of chairs can not be greater than 10");
                    return giveJson(oRejected);

                }

                // Recreated on each call so no ids from a previous run are carried over; it is a
                // field because UpdateAssignChairToGuest reads it.
                tblFinalList = new DataTable();
                tblFinalList.Columns.Add("GuestId");

                // Local list of ids already handled in this run, whether seated or moved to
                // pending, so a companion who also appears as their own row in the checked list is
                // not seated twice.
                tblAllocatedList = new DataTable();
                tblAllocatedList.Columns.Add("sGuestId");

                // Resetting here means the table ids returned below cover only the tables created
                // by this call.
                tblTableId = new DataTable();
                tblTableId.Columns.Add("TableId");

                // Rows hold UserIds in a column named GuestId: each unseated guest followed by
                // their unseated companions.
                DataTable tblGuestlist = GetUnSeatedGuestList(vOccId, vEventId, vGroupId, vUserId, vRoleId);
                if (tblGuestlist == null)
                {
                    // A helper's failure is rethrown as an exception so the single catch below
                    // produces the status 0 reply.
                    if (ErrorFlag) throw new Exception(ErrorLog);
                }

                // An empty list answers with status 3 before any table is created.
                if (tblGuestlist.Rows.Count == 0)
                {
                    Dictionary<string, string> oRejected = new Dictionary<string, string>();
                    oRejected.Add("Success", "3");
                    oRejected.Add("data", "No Guests Found");
                    return giveJson(oRejected);

                }
                // Returns only the members of parties that fit at one table and fills
                // tblPenddingGuest with the rest. It must run before the seating loop, which
                // appends to tblPenddingGuest.
                var CheckedGuestlist = CheckAutoAssign(tblGuestlist, NoOfChair,vEventId,vOccId);
                if (CheckedGuestlist == null)
                {
                    if (ErrorFlag) throw new Exception(ErrorLog);
                }

                // Counts people, not parties, because CheckAutoAssign adds each companion as a row
                // of their own.
                PendingCount = CheckedGuestlist.Rows.Count;
                if (NoOfChair == 0)
                {
                    Dictionary<string, string> oRejected = new Dictionary<string, string>();
                    oRejected.Add("Success", "3");
                    oRejected.Add("data", "No Of Chair Can Not Be 0");
                    return giveJson(oRejected);
                }

                cNoChair = NoOfChair;
                // Decimal division keeps the fraction: 17 people at 8 chairs gives 2.125, which
                // Math.Ceiling below turns into 3 tables.
                var dNoOfTable = PendingCount / cNoChair;

                // The quotient is zero only when CheckAutoAssign returned no rows, for example
                // when every party was larger than the table. That case answers with status 3 and
                // no names.
                if (dNoOfTable == decimal.Zero)
                {
                    Dictionary<string, string> oRejected = new Dictionary<string, string>();
                    oRejected.Add("Success", "3");
                    oRejected.Add("data", "Problem In AutoAssign Guest");
                    return giveJson(oRejected);
                }

                NoOfTable = Convert.ToInt32(Math.Ceiling(dNoOfTable));
                // The group name is the prefix of every table name; an empty name with no error
                // flag set is still used as the prefix.
                var GroupName = ocTC.GetGroupName(vGroupId, vEventId);
                if (GroupName == "")
                {
                    if (ocTC.ErrorFlag) throw new Exception(ocTC.ErrorLog);
                }
                string aTableInfo = string.Empty;

                // Declared outside the loop because its final value, NoOfTable plus one, is passed
                // to UpdateAssignChairToGuest and used to name any extra table. With 3 tables it
                // is 4, which gives Family4_8.
                int i;
                // This builds one "name_chairs" entry per table, joined by '|', for example
                // "Family1_8|Family2_8|Family3_8". StoreOccAndGroupWiseTable splits on '|' and
                // then at the last '_', so a '|' inside the group name changes the split.
                for (i = 1; i <= NoOfTable; i++)
                {
                    if (i > 1)
                    {
                        aTableInfo += "|";
                    }
                    aTableInfo = aTableInfo + GroupName + i + "_" + NoOfChair;
                }

                // Head flag 0 creates no head-table records, and Flag 0 stores a fresh event
                // table. The returned table is tblTableId, with one TableId row per name in
                // aTableInfo.
                DataTable TableIds = StoreOccAndGroupWiseTable(vOccId, TblType, Convert.ToInt32(NoOfTable), vUserId, vEventId, vGroupId, aTableInfo, 0, 0);
                if (TableIds == null)
                {
                    if (ErrorFlag) throw new Exception(ErrorLog);
                }
                int vGuestId=0;

                // Walks the ids in the order CheckAutoAssign produced; a row is skipped when its
                // id is already in tblAllocatedList.
                foreach (DataRow dr in CheckedGuestlist.Rows)
                {
                    vGuestId = Convert.ToInt32(dr["GuestId"]);

                    // The filter compares against the untyped sGuestId column as text, for example
                    // sGuestId='42'.
                    DataRow[] dr1 = tblAllocatedList.Select(@"sGuestId='" + vGuestId + @"'" );
                    if (dr1.Length == 0)
                    {
                        // Companions are fetched again at seating time, and only those not yet
                        // holding a chair come back.
                        DataTable tblGuestCompanions = GetGuestCompanions(vGuestId, vEventId, vOccId);
                        if (tblGuestCompanions == null)
                        {
                            if (ErrorFlag) throw new Exception(ErrorLog);
                        }
                        // Party size is the guest plus their unseated companions, for example 1 +
                        // 3 = 4 chairs needed.
                        int iGroupCount = (tblGuestCompanions.Rows.Count) + 1;
                        // A guest with no unseated companions goes through the same seating path
                        // as a party of one.
                        if (tblGuestCompanions.Rows.Count == 0)
                        {
                            tblFinalList.Rows.Add(vGuestId);

                            // Seats everyone in tblFinalList at the first table with enough free
                            // chairs, and creates a new table if none has room.
                            bool assignstatus = UpdateAssignChairToGuest(TableIds, tblFinalList, vUserId, vOccId, TblType, Convert.ToInt32(NoOfTable), vEventId, vGroupId, GroupName, i, NoOfChair);
                            if (!assignstatus)
                            {
                                if (ErrorFlag) throw new Exception(ErrorLog);
                            }
                            // On success the seated ids are copied to tblAllocatedList and
                            // tblFinalList is emptied. Without the Clear, the next party would be
                            // seated together with this one.
                            if (assignstatus)
                            {
                                foreach (DataRow dr3 in tblFinalList.Rows)
                                {
                                    int vGuestId1 = Convert.ToInt32(dr3["GuestId"]);
                                    tblAllocatedList.Rows.Add(vGuestId1);
                                }
                                tblFinalList.Clear();
                            }
                        }
                        else
                        {
                            if (tblGuestCompanions.Rows.Count >= 1)
                            {
                                // The party fits when its size does not exceed the chair count;
                                // with 8 chairs, a host with 7 companions still fits.
                                if (NoOfChair >= iGroupCount)
                                {
                                    //assign +userids 
                                    tblFinalList.Rows.Add(vGuestId);
                                    // Companions with AdultStatus 1 or 3 are placed in
                                    // tblFinalList first, right after the host, and the rest
                                    // follow in their original order.
                                    tbTempAllocatedList = ArrengeCompStatusVise(tblGuestCompanions);
                                    if (tbTempAllocatedList == null)
                                    {
                                        if (ErrorFlag) throw new Exception(ErrorLog);
                                    }
                                    foreach (DataRow dr3 in tbTempAllocatedList.Rows)
                                    {
                                        int iCompId = Convert.ToInt32(dr3["CompId"]);
                                        tblFinalList.Rows.Add(iCompId);
                                    }

                                    // Same seating and bookkeeping as the single-guest path above.
                                    bool assignstatus = UpdateAssignChairToGuest(TableIds, tblFinalList, vUserId, vOccId, TblType, Convert.ToInt32(NoOfTable), vEventId, vGroupId, GroupName, i, NoOfChair);
                                    if (!assignstatus)
                                    {
                                        if (ErrorFlag) throw new Exception(ErrorLog);
                                    }
                                    if (assignstatus)
                                    {
                                        foreach (DataRow drComp in tblFinalList.Rows)
                                        {
                                            int iCompId = Convert.ToInt32(drComp["GuestId"]);
                                            tblAllocatedList.Rows.Add(iCompId);
                                        }
                                        tblFinalList.Clear();
                                    }
                                }
                                else
                                {
                                    // A party that does not fit is not seated. The host and each
                                    // companion go into tblPenddingGuest for the reply and into
                                    // tblAllocatedList, so their own rows are skipped later.
                                    tblPenddingGuest.Rows.Add(vGuestId);
                                    tblAllocatedList.Rows.Add(vGuestId);
                                    foreach (DataRow dr2 in tblGuestCompanions.Rows)
                                    {
                                        int vUserId1 = Convert.ToInt32(dr2["UserId"]);
                                        tblAllocatedList.Rows.Add(vUserId1);
                                        tblPenddingGuest.Rows.Add(vUserId1);
                                    }
                                }
                            }
                        }
                    }
                }

                // Any pending id turns the reply into status 2 with the pending people's names,
                // even though the other parties were already seated and their chairs stored.
                if (tblPenddingGuest.Rows.Count > 0)
                {
                    // Names are resolved per pending id, so a pending party of four can produce
                    // four names.
                    DataTable tblPendding = GetUserName(tblPenddingGuest);
                    if (tblPendding == null)
                    {
                        if (ErrorFlag) throw new Exception(ErrorLog);
                    }
                    Dictionary<string, Object> oPending = new Dictionary<string, Object>();
                    oPending.Add("Success", "2");
                    oPending.Add("data", tblPendding);
                    return giveJson(oPending);
                }

                //All chairs are assigned
                Dictionary<string, string> oAssigned = new Dictionary<string, string>();
                oAssigned.Add("Success", "1");
                oAssigned.Add("data", "0");
                return giveJson(oAssigned);
            }
            catch (Exception ex)
            {
                //Error
                cErrorFlag = true;
                // Helper failures arrive here as the thrown ErrorLog text, so the message reads
                // "AutoAssignTable: " followed by the helper's own prefixed message.
                cErrorLog = "AutoAssignTable: " + ex.Message;
                Dictionary<string, string> oError = new Dictionary<string, string>();
                oError.Add("Success", "0");
                oError.Add("data", cErrorLog);
                return giveJson(oError);
            }
        }

        /// <summary>
        /// Splits the unseated list into parties that fit at a table of cNoOfChair chairs and
        /// parties that do not. It returns the fitting guests and their companions, one id per row,
        /// and leaves the rest in the tblPenddingGuest field, which it recreates on each call.
        /// </summary>
        public DataTable CheckAutoAssign(DataTable tblGuestlist, int cNoOfChair, int vEventId,int vOccId) 
        {
            try
            {
                tblPenddingGuest = new DataTable();
                tblPenddingGuest.Columns.Add("GuestId");
                DataTable TempList = new DataTable();
                TempList.Columns.Add("GuestId");
                foreach (DataRow dr in tblGuestlist.Rows)
                {
                    var cGuestId = Convert.ToInt32(dr["GuestId"]);
                    // Both lookups skip an id already placed in either list, so a companion listed
                    // again as their own row is counted once.
                    DataRow[] dr1 = TempList.Select(@"GuestId='" + cGuestId + @"'");
                    DataRow[] dr3 = tblPenddingGuest.Select(@"GuestId='" + cGuestId + @"'");

                    if (dr1.Length == 0 && dr3.Length == 0)
                    {
                        var tblGuestCompanions = GetGuestCompanions(cGuestId, vEventId, vOccId);
                        if (tblGuestCompanions == null)
                        {
                            if (ErrorFlag) throw new Exception(ErrorLog);
                        }
                        int iGroupCount = (tblGuestCompanions.Rows.Count) + 1;
                        // With 8 chairs, a guest with 8 companions makes a party of 9 and goes to
                        // pending; a guest with 7 companions makes a party of 8 and is kept.
                        if (iGroupCount > cNoOfChair)
                        {
                            tblPenddingGuest.Rows.Add(cGuestId);
                            foreach (DataRow dr2 in tblGuestCompanions.Rows)
                            {
                                int vUserId1 = Convert.ToInt32(dr2["UserId"]);
                                tblPenddingGuest.Rows.Add(vUserId1);
                            }
                        }
                        else
                        {
                            TempList.Rows.Add(cGuestId);
                            foreach (DataRow dr2 in tblGuestCompanions.Rows)
                            {
                                int vUserId1 = Convert.ToInt32(dr2["UserId"]);
                                TempList.Rows.Add(vUserId1);
                            }
                        }
                    }
                }

                return TempList;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "CkeckAutoAssign" + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Resolves the guest id and type for cGuestId and loads that guest's companions for the
        /// event and occasion. It returns only those companions not yet holding a chair, with their
        /// UserId and AdultStatus.
        /// </summary>
        public DataTable GetGuestCompanions(int cGuestId, int cEventId, int vOccId)
        {
            try
            {
                DataTable tblComp = new DataTable();
                tblComp.Columns.Add("UserId");
                tblComp.Columns.Add("AdultStatus");
                int vGuestId = 0;
                int TypeId =0;
                var tblGuestIdList = ocGuestNew.GetGuestIdAndType(cGuestId);
                if (tblGuestIdList == null)
                {
                    if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                }
                // If the lookup returns several rows, the last one wins; with no rows, the id and
                // type stay 0 and are passed on as 0.
                if (tblGuestIdList.Rows.Count > 0)
                {
                    foreach (DataRow dr in tblGuestIdList.Rows)
                    {
                        vGuestId = Convert.ToInt32(dr["GuestId"]);
                        TypeId = Convert.ToInt32(dr["GuestType"]);
                        
                    }
                }

                var tblAttCompanions = ocGuestNew.GetGuestAttCompanions(vGuestId, cEventId, vOccId,TypeId);
                if (tblAttCompanions == null)
                {
                    if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                }
                //remain to assigned list
                var tblAllocatedUsers = ocGuestNew.GetChairAllocatUser(vOccId, cEventId);
                // This check throws with ocGuestNew's log text even when its error flag is not
                // set.
                if (tblAllocatedUsers == null)
                {
                    throw new Exception(ocGuestNew.ErrorLog);
                }

                foreach (DataRow dr in tblAttCompanions.Rows)
                {
                    var vUserId = Convert.ToInt32(dr["UserId"]);
                    // Companion ids are matched as text in the filter, for example UserId='57'.
                    DataRow[] dr1 = tblAllocatedUsers.Select(@"UserId='" + vUserId + @"'");//AllUser NotIn AlloCatedList
                    if (dr1.Length == 0)
                        tblComp.Rows.Add(vUserId, Convert.ToInt32(dr["AdultStatus"]));
                }

                return tblComp;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetGuestCompanions: " + ex.Message;
                return null;
            }
        }
     
        /// <summary>
        /// Builds the list of users in scope who hold no chair, each followed by their companions
        /// who hold no chair. Rows are (GuestId, AdultStatus), where GuestId carries the UserId.
        /// Role 4 reads the group's users for vUserId, a positive vGroupId reads the whole group,
        /// and any other case reads every guest of the event.
        /// </summary>
        public DataTable GetUnSeatedGuestList(int vOccId,int vEventId,int vGroupId,int vUserId, int vRoleId) 
        {
            try
            {
                // Clears earlier errors, so a set flag after this call means a failure inside this
                // method.
                ClearErrors();
                DataTable PendingUsers = new DataTable();
                PendingUsers.Columns.Add("GuestId");
                PendingUsers.Columns.Add("AdultStatus");

                //remain to assigned list
                var tblAllocatedUsers = ocGuestNew.GetChairAllocatUser(vOccId,vEventId);
                if (tblAllocatedUsers == null)
                {
                    if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                }

                DataTable FList = new DataTable();

                if (vRoleId == 4) //Planner
                {
                    FList.Columns.Add("UserId", typeof(int));
                    FList.Columns.Add("AdultStatus");

                    // Companions in this branch come from the group-wise companion lookup, which
                    // also takes vGroupId, instead of the attendee-companion lookup the other
                    // branches use.
                    var FinalUsers = ocGuestNew.GetAllGuestGroupUserId(vOccId, vEventId, vGroupId, vUserId);//user & groupwise userid
                    if (FinalUsers == null)
                    {
                        if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                    }

                    foreach (DataRow dr in FinalUsers.Rows)
                    {
                        var vUserId1 = Convert.ToInt32(dr["UserId"]);
                        var iAdultStaurs = Convert.ToInt32(dr["AdultStatus"]);
                        int vGuestIdTemp=0 ;
                        int TypeId=0;

                        //Get Guest Id & Type By UserId
                        var tblGuestIdList = ocGuestNew.GetGuestIdAndType(vUserId1);//GuestId & GuestType
                        if (tblGuestIdList == null)
                        {
                            if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                        }
                        // The last row of the guest id lookup supplies the id and type; both stay
                        // 0 when it returns nothing.
                        if (tblGuestIdList.Rows.Count > 0)
                        {
                            foreach (DataRow dr2 in tblGuestIdList.Rows)
                            {
                                vGuestIdTemp = Convert.ToInt32(dr2["GuestId"]);
                                TypeId = Convert.ToInt32(dr2["GuestType"]);

                            }
                        }

                        DataRow[] dr3 = tblAllocatedUsers.Select(@"UserId='" + vUserId1 + @"'");//AllUser NotIn AlloCatedList
                        // A guest who already holds a chair is skipped together with all their
                        // companions, including those without a chair.
                        if (dr3.Length == 0)
                        {
                            PendingUsers.Rows.Add(vUserId1, iAdultStaurs);
                            var AllCompanions = ocGuestNew.GetAllGuestGroupUserCompanion(vOccId, vEventId, vGroupId,vGuestIdTemp,TypeId);
                            if (AllCompanions == null)
                            {
                                if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                            }

                            foreach (DataRow dr2 in AllCompanions.Rows)
                            {
                                var vUserId2 = Convert.ToInt32(dr2["UserId"]);

                                var iAdultStatus = Convert.ToInt32(dr2["AdultStatus"]);
                                DataRow[] dr4 = tblAllocatedUsers.Select(@"UserId='" + vUserId2 + @"'");//AllUser NotIn AlloCatedList
                                if (dr4.Length == 0)
                                    PendingUsers.Rows.Add(vUserId2, iAdultStatus);

                            }

                        }

                    }

                }
                else
                {
                    // Any id that is not positive, zero or negative, takes the event-wide path
                    // below.
                    if (vGroupId > 0)
                    {
                        // Same per-guest steps as the role 4 branch, but companions come from
                        // GetGuestAttCompanions with the guest type.
                        FList = ocGuestNew.GetAllGuestGroupWiseWithOutComp(vOccId, vEventId, vGroupId);
                        if (FList == null)
                        {
                            if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                        }

                        foreach (DataRow dr in FList.Rows)//userid
                        {
                            var vUserId1 = Convert.ToInt32(dr["UserId"]);
                            var iAdultStaurs = Convert.ToInt32(dr["AdultStatus"]);
                            int vGuestIdTemp=0;
                            int TypeId=0;
                            var tblGuestIdList = ocGuestNew.GetGuestIdAndType(vUserId1);
                            if (tblGuestIdList == null)
                            {
                                if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                            }

                            if (tblGuestIdList.Rows.Count > 0)
                            {
                                foreach (DataRow dr2 in tblGuestIdList.Rows)
                                {
                                    vGuestIdTemp = Convert.ToInt32(dr2["GuestId"]);
                                    TypeId = Convert.ToInt32(dr2["GuestType"]);

                                }
                            }
                            DataRow[] dr3 = tblAllocatedUsers.Select(@"UserId='" + vUserId1 + @"'");//AllUser NotIn AlloCatedList
                            if (dr3.Length == 0)
                            {
                                PendingUsers.Rows.Add(vUserId1, iAdultStaurs);
                                var AllCompanions = ocGuestNew.GetGuestAttCompanions(vGuestIdTemp, vEventId, vOccId,TypeId);
                                if (AllCompanions == null)
                                {
                                    if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                                }
                                foreach (DataRow dr2 in AllCompanions.Rows)
                                {
                                    var vUserId2 = Convert.ToInt32(dr2["UserId"]);
                                    var iAdultStatus = Convert.ToInt32(dr2["AdultStatus"]);
                                    DataRow[] dr4 = tblAllocatedUsers.Select(@"UserId='" + vUserId2 + @"'");//AllUser NotIn AlloCatedList
                                    if (dr4.Length == 0)
                                        PendingUsers.Rows.Add(vUserId2, iAdultStatus);

                                }
                            }



                        }


                    }
                    else 
                    {
                        // Event-wide list; the loop below repeats the group branch step for step.
                        FList = ocGuestNew.GetAllGuestWithOutComp(vOccId, vEventId);
                        if (FList == null)
                        {
                            if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                        }
                        foreach (DataRow dr in FList.Rows)
                        {
                            var vUserId1 = Convert.ToInt32(dr["UserId"]);
                            var iAdultStaurs = Convert.ToInt32(dr["AdultStatus"]);
                            int vGuestIdTemp=0;
                            int TypeId=0;
                            var tblGuestIdList = ocGuestNew.GetGuestIdAndType(vUserId1);
                            if (tblGuestIdList == null)
                            {
                                if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                            }

                            if (tblGuestIdList.Rows.Count > 0)
                            {
                                foreach (DataRow dr2 in tblGuestIdList.Rows)
                                {
                                    vGuestIdTemp = Convert.ToInt32(dr2["GuestId"]);
                                    TypeId = Convert.ToInt32(dr2["GuestType"]);

                                }
                            }
                            DataRow[] dr3 = tblAllocatedUsers.Select(@"UserId='" + vUserId1 + @"'");//AllUser NotIn AlloCatedList
                            if (dr3.Length == 0)
                            {
                                PendingUsers.Rows.Add(vUserId1, iAdultStaurs);
                                var AllCompanions = ocGuestNew.GetGuestAttCompanions(vGuestIdTemp, vEventId, vOccId,TypeId);
                                if (AllCompanions == null)
                                {
                                    if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                                }
                                foreach (DataRow dr2 in AllCompanions.Rows)
                                {
                                    var vUserId2 = Convert.ToInt32(dr2["UserId"]);
                                    var iAdultStatus = Convert.ToInt32(dr2["AdultStatus"]);
                                    DataRow[] dr4 = tblAllocatedUsers.Select(@"UserId='" + vUserId2 + @"'");//AllUser NotIn AlloCatedList
                                    if (dr4.Length == 0)
                                        PendingUsers.Rows.Add(vUserId2, iAdultStatus);

                                }
                            }
                        }
                    
                    }
                }

                return PendingUsers;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUnSeatedGuestList: " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Creates or extends an event table record, then creates one table with its chairs for
        /// each name_chairs entry in tablearray. It returns the shared tblTableId with the new
        /// table ids appended. Flag 1 updates the existing occasion table and raises vNoOfTable by
        /// one, while any other value stores a new record. vHeadFlag 1 also records each table as a
        /// head table.
        /// </summary>
        public DataTable StoreOccAndGroupWiseTable(int vOccId, int vTableType, int vNoOfTable, int vCreatedBy,
            int vEventId, int GroupId, string tablearray, int vHeadFlag, int Flag=0)
        {
            try
            {
                // Clearing here lets UpdateAssignChairToGuest's later ErrorFlag check see only
                // failures of this call.
                ClearErrors();
                // One timestamp is passed to every store and lookup below, so each Get call
                // receives the same arguments as the Store call before it.
                DateTime local = DateTime.Now;

                if (Flag == 1)
                {
                    var res1 = ocTC.UpdateOccTable(vOccId, vTableType, vCreatedBy, vEventId, GroupId, local);
                    if (!res1)
                    {
                        if (ocTC.ErrorFlag) throw new Exception(ocTC.ErrorLog);
                    }
                    // The raised count is what GetEventTableId receives; for example, 3 tables
                    // become 4 when an extra table is added.
                    vNoOfTable = vNoOfTable + 1;
                }
                else
                {
                    var res1 = ocTC.StoreEventTable(vOccId, vTableType, vNoOfTable, 0, vCreatedBy,
                                local, vEventId, GroupId);
                    if (!res1)
                    {
                        throw new Exception(ocTC.ErrorLog);
                    }
                }
                
               
                
                // Looks up the event table id with the same values that were just stored or
                // updated.
                var vEventTableId = ocTC.GetEventTableId(vOccId, vTableType, vNoOfTable,0, vCreatedBy, 
                    local, vEventId, GroupId);
                
                if (vEventTableId == 0)
                {
                    if (ocTC.ErrorFlag) throw new Exception(ocTC.ErrorLog);
                }
                // Entry parsing example: "Family2_8" gives the name Family2 and 8 chairs, and
                // "My_Group1_6" keeps its inner underscores and gives My_Group1 and 6, since only
                // the text after the last '_' is the count.
                string[] aTblInfo = tablearray.Split('|');
                if (aTblInfo.Length > 0)
                {
                    for (int i = 0; i <= aTblInfo.Length - 1; i++)
                    {
                        string[] aTablenoOfchairs = aTblInfo[i].Split('_');
                        string TableName = string.Join("_", aTablenoOfchairs, 0, aTablenoOfchairs.Length - 1);
                        // A non-numeric or empty last part makes Convert.ToInt32 throw, which ends
                        // in the catch and returns null. An empty tablearray does this too,
                        // because it splits into one empty entry.
                        int cNoOfChairs = Convert.ToInt32(aTablenoOfchairs[aTablenoOfchairs.Length - 1]);

                        var result = ocTC.StoreTableMaster(vEventTableId, TableName, vEventId, cNoOfChairs, vCreatedBy, local,vTableType);

                        if (!result)
                        {
                            throw new Exception(ocTC.ErrorLog);
                        }
                        var vTableId = ocTC.GetTableMasterId(vEventTableId, TableName, vEventId, cNoOfChairs, vCreatedBy,
                                                    local, vTableType);
                        if (vTableId == 0)
                        {
                            if (ocTC.ErrorFlag) throw new Exception(ocTC.ErrorLog);
                        }
                        //Table add rows
                        tblTableId.Rows.Add(vTableId);

                        // Chairs are numbered from 1 up to the entry's chair count.
                        for (int vChairNo = 1; vChairNo <= cNoOfChairs; vChairNo++)
                        {
                            var result1 = ocEM.StoreTableChairs(vTableId, 0, vChairNo);
                            if (!result1)
                            {
                                throw new Exception(ocEM.ErrorLog);
                            }
                        }

                        // Both calls in this class pass 0 here.
                        if (vHeadFlag == 1)
                        {
                            var aTableRes = ocTC.StoreOccHeadTable(vEventId, vOccId, vTableId, vCreatedBy);
                            if (!aTableRes)
                            {
                                throw new Exception(ocTC.ErrorLog);
                            }
                        }



                    }
                }
                // Returns the field itself; the next call appends to the same table unless
                // AutoAssignTable has reset it.
                return tblTableId;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreOccWiseTable :" + ex.Message;
                return null;
            }
        }


        /// <summary>
        /// Orders a party's companions for seating. Those with AdultStatus 1 or 3 come first in
        /// their original order, then all others in their original order. For example, (10,2),
        /// (11,1), (12,3), (13,2) gives 11, 12, 10, 13.
        /// </summary>
        public DataTable ArrengeCompStatusVise(DataTable tblCompList)
        {
            try
            {

                string UserIds = String.Empty;
                int j = 0;
                DataTable GuestList = new DataTable();
                GuestList.Columns.Add("CompId");
                foreach (DataRow dr in tblCompList.Rows)
                {
                    var vUserId = Convert.ToInt32(dr["UserId"]);
                    var iAdultStatus = Convert.ToInt32(dr["AdultStatus"]);


                    if ((iAdultStatus == 1) || (iAdultStatus == 3))
                    {
                        GuestList.Rows.Add(vUserId);
                    }
                    else
                    { 
                        // Non-matching ids are collected as a comma-joined string, for example
                        // "10,13", and split back into rows after the loop.
                        if (j >= 1)
                            UserIds = UserIds + ",";
                        UserIds = UserIds + vUserId.ToString();
                        j = j + 1;
                    }
                }

                if (UserIds != "")
                {
                    var UserIds1 = UserIds.Split(',');

                    if (UserIds1.Length > 0)
                    {
                        for (int i = 0; i <= UserIds1.Length - 1; i++)
                        {
                            int vUser = Convert.ToInt32(UserIds1[i]);
                            GuestList.Rows.Add(vUser);

                        }
                    }
                
                }

                return GuestList;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "ArrengeCompStatusVise: " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Seats the whole Guestlist at the first table in TableIds whose free chair count covers
        /// everyone, so a party is never split across tables. When no table has room, it creates
        /// one more table named from GroupName, i and NoOfChair and seats the party there through a
        /// recursive call. It returns false only when an exception was caught.
        /// </summary>
        public bool UpdateAssignChairToGuest(DataTable TableIds, DataTable Guestlist, int vUserId,
            int vOccId, int vTableType,int vNoOfTable, int vEventId,int GroupId,
            string GroupName,int i,int NoOfChair)
        {
            try
            {
                int j = 0;

                foreach (DataRow dr in TableIds.Rows)
                {
                    var iTableId=Convert.ToInt32(dr["TableId"]);
                    // A count of 0 with no error flag set is treated as a full table, and the loop
                    // moves on to the next one.
                    var vCountOfFreeChair = ocTC.GetCountPendingChairByTableId(iTableId);
                    if (vCountOfFreeChair == 0)
                    {
                        if (ocTC.ErrorFlag) throw new Exception(ocTC.ErrorLog);
                    }
                    var cCountCompList = Guestlist.Rows.Count;

                    // With 8 free chairs and a party of 5 this table is used; with 4 free chairs
                    // it is skipped.
                    if (vCountOfFreeChair >= cCountCompList)
                    {
                        foreach (DataRow drComp in Guestlist.Rows)
                        {
                            var vGuestId = Convert.ToInt32(drComp["GuestId"]);
                            // A chair id is fetched for each guest just before that guest is
                            // written, so each UpdateUserChair call gets the id looked up right
                            // before it.
                            var iChairId = ocTC.GetChairIdByTableId(iTableId);
                            var uResult = ocTC.UpdateUserChair(iTableId, iChairId, vGuestId, vUserId);
                            if (!uResult)
                            {
                                if (ocTC.ErrorFlag) throw new Exception(ocTC.ErrorLog);
                            }
                        }
                        return true;
                    }
                    else
                    {
                        // Counts tables without room; reaching the table count means every table
                        // was tried.
                        j = j + 1;

                        if (j == TableIds.Rows.Count) 
                        { 
                            //Need To Generate New Table

                            string aTableInfo = GroupName + i + "_" + NoOfChair;

                            // Flag 1 extends the existing event table record and adds one table
                            // with NoOfChair chairs; with GroupName Family, i 4 and 8 chairs it is
                            // named Family4_8.
                            DataTable NewTableIds = StoreOccAndGroupWiseTable(vOccId, vTableType,vNoOfTable, vUserId, 
                                vEventId, GroupId, aTableInfo, 0, 1);
                            if (NewTableIds == null)
                            {
                                if (ErrorFlag) throw new Exception(ErrorLog);
                            }

                            if (NewTableIds.Rows.Count > 0) 
                            { 
                                // Retries with tblFinalList, the same table AutoAssignTable passes
                                // in as Guestlist, and with the now longer id list, so the new
                                // table is checked after all older ones.
                                var res = UpdateAssignChairToGuest(NewTableIds, tblFinalList, vUserId, vOccId, vTableType,
                             vNoOfTable, vEventId, GroupId, aTableInfo, i, NoOfChair);
                                if (!res)
                                {
                                    if (ErrorFlag) throw new Exception(ErrorLog);
                                }
                            }
                            // The new table was added to the rows this loop walks; stop here.
                            return true;

                        
                        
                        }
                    
                    
                    }
                }
                // Reached only when TableIds has no rows, and in that case nobody is seated.
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateAssignChairToGuest: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Turns the ids in the GuestId column into full names, FirstName and LastName joined by a
        /// space, with one row per name record found. Ids with no name record add nothing.
        /// </summary>
        public DataTable GetUserName(DataTable tblGuest)
        {
            try
            {
                DataTable PendingList = new DataTable();
                PendingList.Columns.Add("Name");


                foreach (DataRow dr in tblGuest.Rows)
                {
                    int vGuestTypeId = Convert.ToInt32(dr["GuestId"]);
                    var tblGuestIdList = ocGuestNew.GetGuestIdAndType(vGuestTypeId);
                    if (tblGuestIdList == null)
                    {
                        if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                    }

                    
                    int vGuestId = 0;
                    int GuestType = 0;
                    // The last lookup row supplies the id and type; with no rows, 0 and 0 are
                    // passed to the name lookup.
                    if (tblGuestIdList.Rows.Count > 0)
                    {
                        foreach (DataRow dr2 in tblGuestIdList.Rows)
                        {
                            vGuestId = Convert.ToInt32(dr2["GuestId"]);
                            GuestType = Convert.ToInt32(dr2["GuestType"]);

                        }
                    }

                    var NameInfo = ocGuestNew.GetUserName(vGuestId, GuestType);
                    if (NameInfo == null)
                    {
                        if (ocGuestNew.ErrorFlag) throw new Exception(ocGuestNew.ErrorLog);
                    }

                    if (NameInfo.Rows.Count > 0)
                        {
                            foreach (DataRow dr1 in NameInfo.Rows)
                            {
                                // A null or DBNull name part converts to an empty string, so a
                                // missing last name leaves a trailing space.
                                string vName = Convert.ToString(dr1["FirstName"]) + " " + Convert.ToString(dr1["LastName"]);

                                PendingList.Rows.Add(vName);


                            }
                        }


                }

                return PendingList;


            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetUserName" + ex.Message;
                return null;
            }
        }

   }
    //End
}
