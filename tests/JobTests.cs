/*
 * Drives each seating job against real rows and checks what comes back. Every test starts from a
 * fresh event built by EventData, then calls TableChairs, TableWeb or AutoAllocateTable as a
 * caller would and compares the returned tables, counts, names and flags. xUnit builds a new
 * instance of the class for each test, so d and tc are new every time and no test sees another's
 * event. Chairs are mostly filled with UpdateChairNoAllotUser, given a table id, a chair number
 * counted from 1 and a user id.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace TableChairsMaster.Tests
{
    /// <summary>
    /// One test a job of the library, through TableChairs, TableWeb and AutoAllocateTable as a
    /// caller uses them.
    /// </summary>
    public class JobTests
    {
        private readonly EventData d = new EventData();
        private readonly TableChairs tc = new TableChairs();

        /// <summary>
        /// Reads one column of every row as text in row order, so results compare with literal
        /// arrays; a DBNull cell becomes an empty string.
        /// </summary>
        private static string[] Column(DataTable dt, string vColumn)
        {
            return dt.Rows.Cast<DataRow>().Select(dr => Convert.ToString(dr[vColumn])).ToArray();
        }

        private int ChairId(int vTableId, int vChairNo)
        {
            // Scans the table's chair rows for the number; Single throws unless exactly one row
            // carries it.
            return tc.GetTableDetailsById(vTableId, d.OccId, d.EventId).Rows.Cast<DataRow>()
                .Where(dr => (int)dr["ChairNo"] == vChairNo).Select(dr => (int)dr["ChairId"]).Single();
        }

        [Fact]
        public void AutoAssignSeatsEveryPartyOfTheGroup()
        {
            // Anna brings a kid and an adult and David brings nobody, so the group has four
            // guests; they all land on one table named after the group with 1 appended.
            d.Party("Anna", d.GroupId, d.PlannerId, EventData.Kid, EventData.Adult);
            d.Party("David", d.GroupId, d.PlannerId);

            string json = new AutoAllocateTable().AutoAssignTable(d.OccId, d.EventId, d.GroupId, d.PlannerId, 4, d.TableType, 1);

            // The reply is compared as an exact string, so its key order and quoted values must
            // match.
            Assert.Equal("{\"Success\":\"1\",\"data\":\"0\"}", json);
            DataTable dtTables = tc.GetOccTableListByGroup(d.GroupId, d.OccId, d.EventId);
            Assert.Equal(new[] { "Family1" }, Column(dtTables, "TableName"));
            Assert.Equal(new[] { "4" }, Column(dtTables, "GuestCount"));
        }

        [Fact]
        public void CreatesAGroupsTablesAndAddsToTheSet()
        {
            AutoAllocateTable oAuto = new AutoAllocateTable();
            // Two three-chair tables are stored with the head-flag argument 1, which is why both
            // show up as head tables below.
            DataTable dtIds = oAuto.StoreOccAndGroupWiseTable(d.OccId, d.TableType, 2, d.PlannerId, d.EventId, d.GroupId, "Top1_3|Top2_3", 1, 0);
            Assert.Equal(2, dtIds.Rows.Count);
            // With the last argument 1 the new table joins the existing set: the rows returned
            // cover all three tables with the new one last, so its id is read from row 2.
            dtIds = oAuto.StoreOccAndGroupWiseTable(d.OccId, d.TableType, 2, d.PlannerId, d.EventId, d.GroupId, "Side_5", 0, 1);
            Assert.Equal(3, dtIds.Rows.Count);
            int iSide = Convert.ToInt32(dtIds.Rows[2]["TableId"]);

            Assert.Equal(3, tc.GetGroupOccTableCount(d.GroupId, d.OccId, d.EventId));
            Assert.Equal(new[] { "Top1", "Top2" }, Column(tc.GetOccEventHeadTable(d.OccId, d.EventId), "TableName"));
            // The chair count comes from the _5 suffix in the name string, and all five chairs
            // start empty, hence five pending.
            Assert.Equal(new[] { "5" }, Column(tc.GetTableDetailsBytableId(iSide), "NoOfChairs"));
            Assert.Equal(5, tc.GetCountPendingChairByTableId(iSide));

            int iSet = Convert.ToInt32(tc.GetOccTableList(d.OccId, d.EventId).Rows[0]["OccTableId"]);
            // ErrorLog is the assert message, so a false result shows the wrapped cause.
            Assert.True(tc.UpdateOccTable(d.OccId, d.TableType, d.PlannerId, d.EventId, d.GroupId, DateTime.Now), tc.ErrorLog);
            Assert.True(tc.UpdateEventTable(d.OccId, d.TableType, 4, 3, d.PlannerId, DateTime.Now, d.EventId, d.GroupId, iSet), tc.ErrorLog);
        }

        [Fact]
        public void ListsAnOccasionsTables()
        {
            DateTime dtNow = DateTime.Now;
            Assert.True(tc.StoreEventTable(d.OccId, d.TableType, 2, 2, d.PlannerId, dtNow, d.EventId, d.GroupId));
            // The lookup takes the same arguments as the store, including the one captured dtNow,
            // and so finds the set just written.
            int iSet = tc.GetEventTableId(d.OccId, d.TableType, 2, 2, d.PlannerId, dtNow, d.EventId, d.GroupId);
            foreach (string vName in new[] { "L1", "L2" })
            {
                Assert.True(tc.StoreTableMaster(iSet, vName, d.EventId, 2, d.PlannerId, dtNow, d.TableType));
                Assert.True(tc.GetTableMasterId(iSet, vName, d.EventId, 2, d.PlannerId, dtNow, d.TableType) > 0);
            }

            Assert.Equal(new[] { "L1", "L2" }, Column(tc.GetOccTableList(d.OccId, d.EventId), "TableName"));
            Assert.Equal(new[] { "L1", "L2" }, Column(tc.GetOccTableListByGroup(d.GroupId, d.OccId, d.EventId), "TableName"));
            Assert.Equal(new[] { "L1", "L2" }, Column(tc.GetTableList(iSet, d.EventId, d.PlannerId, dtNow), "TableName"));
            Assert.Equal(2, tc.GetGroupOccTableCount(d.GroupId, d.OccId, d.EventId));
            // L2 was stored last, so it is the name reported as the group's last table.
            Assert.Equal("L2", tc.GetLastTableNameByOccId(d.OccId, d.EventId, d.GroupId));
        }

        [Fact]
        public void GivesTableDetailsAndSeatCounts()
        {
            int[] aAnna = d.Party("Anna", d.GroupId, d.PlannerId, EventData.Kid);
            int iTable = d.Tables("D1_4")[0];
            tc.UpdateChairNoAllotUser(iTable, 1, aAnna[0]);
            tc.UpdateChairNoAllotUser(iTable, 2, aAnna[1]);

            DataTable dtDetails = tc.GetTableDetailsById(iTable, d.OccId, d.EventId);
            Assert.Equal(4, dtDetails.Rows.Count);
            // The details list every chair, seated or not, so four rows come back for the four
            // chairs, with Anna on chair 1.
            Assert.Equal("Anna", dtDetails.Select("ChairNo = 1")[0]["UserName"]);
            Assert.Equal(new[] { "D1", "4", "1" }, new[] { "TableName", "NoOfChairs", "AddGuestFlag" }.Select(c => Convert.ToString(tc.GetTableDetailsBytableId(iTable).Rows[0][c])));
            Assert.Equal(new[] { "Anna", "AnnaComp1" }, Column(tc.GetOccTableDetails(iTable, d.OccId, d.EventId), "FirstName"));
            DataRow drCount = tc.GetTableCountDataById(iTable, d.OccId, d.EventId).Rows[0];
            // Worked counts: Anna and her companion fill chairs 1 and 2, leaving 2 of 4 empty.
            // Anna is the one adult and the companion the one kid, with no baby.
            Assert.Equal(new[] { "2", "2", "1", "0", "1" }, new[] { "TotalSeated", "TotalEmpty", "AdultCount", "TotalBaby", "TotalKids" }.Select(c => Convert.ToString(drCount[c])));
            // Filtered by the planner who added the party, both seated members come back; filtered
            // by Anna's own id, only her companion does.
            Assert.Equal(new[] { "Anna", "AnnaComp1" }, Column(tc.GetTableDetailsUser(iTable, d.OccId, d.EventId, d.PlannerId), "UserName"));
            Assert.Equal(new[] { "AnnaComp1" }, Column(tc.GetTableDetailsUserCompanion(iTable, d.OccId, d.EventId, aAnna[0]), "UserName"));
        }

        [Fact]
        public void SeatsSwapsAndRemovesAGuest()
        {
            int[] aParty = d.Party("Sam", d.GroupId, d.PlannerId, EventData.Adult);
            int iTable = d.Tables("S1_3")[0];

            int iChair1 = tc.GetChairIdByTableId(iTable);
            // On a fresh table the first chair is also the topmost empty one.
            Assert.Equal(iChair1, tc.GetTopMostEmptyChairId(iTable));
            Assert.True(tc.UpdateUserChair(iTable, iChair1, aParty[0], d.PlannerId));
            Assert.Equal(new[] { aParty[0].ToString() }, Column(tc.CheckChairAllocate(iChair1, iTable), "UserId"));
            Assert.Equal(1, tc.CheckChairAllocateNew(iChair1, iTable).Rows.Count);
            Assert.Equal("1", tc.GetChairNo(iChair1));

            Assert.True(tc.UpdateChairNoAllotUser(iTable, 3, aParty[1]));
            int iChair3 = ChairId(iTable, 3);
            // Sam moves to chair 3, which holds his companion, and the two trade places rather
            // than sharing a chair.
            Assert.True(tc.UpdateSwapChair(iTable, iChair3, aParty[0], d.PlannerId));
            Assert.Equal(new[] { aParty[1].ToString() }, Column(tc.CheckChairAllocate(iChair1, iTable), "UserId"));
            Assert.Equal(new[] { aParty[0].ToString() }, Column(tc.CheckChairAllocate(iChair3, iTable), "UserId"));

            Assert.True(tc.DeleteChairUser(iChair1, iTable, aParty[1], d.PlannerId));
            Assert.Equal(0, tc.CheckChairAllocateNew(iChair1, iTable).Rows.Count);
            // With chair 1 cleared and chair 2 never used, two of the three chairs are pending;
            // Sam still holds chair 3.
            Assert.Equal(2, tc.GetCountPendingChairByTableId(iTable));
        }

        [Fact]
        public void RenamesAndDeletesATable()
        {
            int[] aParty = d.Party("Rita", d.GroupId, d.PlannerId);
            int iTable = d.Tables("R1_2")[0];
            Assert.Equal("R1", tc.GetTableName(iTable));
            Assert.True(tc.UpdateTableName(iTable, "Top"));
            Assert.Equal("Top", tc.GetTableName(iTable));

            tc.UpdateChairNoAllotUser(iTable, 1, aParty[0]);
            // Clearing the chairs drops Rita's seat; only DeleteTable then removes the table,
            // leaving the occasion with none.
            Assert.True(tc.DeleteTableChair(iTable, d.PlannerId));
            Assert.Equal(0, tc.GetUserTableDetails(aParty[0], d.OccId, d.EventId).Rows.Count);

            Assert.True(tc.DeleteTable(iTable, d.EventId, d.PlannerId));
            Assert.Equal(0, tc.GetOccTableList(d.OccId, d.EventId).Rows.Count);
        }

        [Fact]
        public void MarksAndUnmarksHeadTables()
        {
            int[] aTables = d.Tables("H1_2|H2_2");
            // Tables used the default head flag 0, so marking just the second table leaves H2 as
            // the only head table.
            Assert.True(tc.StoreOccHeadTable(d.EventId, d.OccId, aTables[1], d.PlannerId));
            Assert.Equal(new[] { "H2" }, Column(tc.GetOccEventHeadTable(d.OccId, d.EventId), "TableName"));
            Assert.True(tc.DeleteOccHeadTable(d.OccId, d.EventId, aTables[1], d.PlannerId));
            Assert.Equal(0, tc.GetOccEventHeadTable(d.OccId, d.EventId).Rows.Count);
        }

        [Fact]
        public void CountsAnOccasionsGuests()
        {
            int iOther = EventData.User("Otto", "Other");
            int[] aAnna = d.Party("Anna", d.GroupId, d.PlannerId, EventData.Kid, EventData.Baby);
            d.Party("Bob", d.GroupId, iOther, EventData.Adult);
            int iTable = d.Tables("C1_6")[0];
            tc.UpdateChairNoAllotUser(iTable, 1, aAnna[0]);

            string[] aCounts = { "TotalGuest", "SeatedGuest", "ExtraChairs", "BabyCount", "KidsCount", "AdultCount" };
            Func<DataTable, string[]> Counts = dt => aCounts.Select(c => Convert.ToString(dt.Rows[0][c])).ToArray();
            // Worked counts: Anna with a kid and a baby, plus Bob with an adult, make five guests,
            // three of them adults. Anna alone is seated, so the six chairs leave five extra.
            Assert.Equal(new[] { "5", "1", "5", "1", "1", "3" }, Counts(tc.GetOccUserCount(d.OccId, d.EventId)));
            Assert.Equal(new[] { "5", "1", "5", "1", "1", "3" }, Counts(tc.GetOccUserCountByGroup(d.GroupId, d.OccId, d.EventId)));
            // Restricted to parties the planner added, Bob's pair drops out. That leaves Anna, her
            // kid and her baby, with Anna the one adult, and extra chairs stay at five.
            Assert.Equal(new[] { "3", "1", "5", "1", "1", "1" }, Counts(tc.GetOccUserCountByGroup_New(d.GroupId, d.OccId, d.EventId, d.PlannerId)));
            Assert.Equal(new[] { "3", "1", "5", "1", "1", "1" }, Counts(tc.GetOccUserCountByGroupUserWise(d.GroupId, d.OccId, d.EventId, d.PlannerId)));
            // By Anna's id only her two companions count, and neither is seated nor an adult.
            Assert.Equal(new[] { "2", "0", "5", "1", "1", "0" }, Counts(tc.GetOccUserCountByGroupCompanion(d.GroupId, d.OccId, d.EventId, aAnna[0])));
            Assert.Equal(5, tc.GetCount(d.GroupId, d.OccId, d.EventId));
            // The failed lookup sets ErrorFlag, and the next good call must clear it, so the flag
            // reflects only the latest call.
            Assert.Null(tc.GetUserToken("7,x"));
            Assert.Equal(4, tc.GetCount_New(d.GroupId, d.OccId, d.EventId));
            Assert.False(tc.ErrorFlag, "a good count after a failed call on the same instance");
        }

        [Fact]
        public void LooksUpEventOccasionGroupAndUser()
        {
            int[] aAnna = d.Party("Anna", d.GroupId, d.PlannerId, EventData.Adult);
            int iToken = EventData.User("Tom", "Token", "device-7");
            // A group row with no event, which the master group list is expected to include.
            int iMaster = EventData.Id("INSERT INTO \"GuestGroup\" (\"Guest_Group\") VALUES ('Friends') RETURNING \"Id\"");
            EventData.Id("INSERT INTO \"GroupAccess\" (\"User_Id\", \"Event_Id\", \"Group_Id\", \"AllowedCount\") VALUES ($1, $2, $3, 6) RETURNING \"Id\"", (long)d.PlannerId, (long)d.EventId, (long)d.GroupId);
            int iTable = d.Tables("U1_2")[0];
            tc.UpdateChairNoAllotUser(iTable, 2, aAnna[0]);

            Assert.Equal(new DateTime(2027, 6, 12), tc.GetOccDate(d.OccId).Date);
            Assert.Equal(new[] { "Dinner" }, Column(tc.GetOccDeatils(d.OccId), "OccName"));
            Assert.Equal("Wedding", tc.GetEventName(d.EventId));
            Assert.Equal(new[] { "Anna" }, Column(tc.GetEventUserName(aAnna[0], d.EventId), "FirstName"));
            // Anna has no token, so her row reads as an empty string and is filtered out, leaving
            // Tom's.
            Assert.Equal(new[] { "device-7" }, Column(tc.GetUserToken(iToken + "," + aAnna[0]), "UserToken").Where(t => t != "").ToArray());
            Assert.Equal(new[] { "Anna" }, Column(tc.GetCompParentName(aAnna[1], d.EventId), "FirstName"));
            Assert.Equal(new[] { "Anna" }, Column(tc.GetGroupUserAddByUser(d.PlannerId, d.GroupId, d.EventId), "FirstName"));
            Assert.Equal(new[] { "6" }, Column(tc.GetUserGroupAccess(d.PlannerId, d.EventId), "AllowedCount"));
            Assert.Contains(iMaster.ToString(), Column(tc.GetGroupMaster(), "GroupId"));
            Assert.Equal("Family", tc.GetGroupName(d.GroupId, d.EventId));
            Assert.Equal(d.GroupId, tc.GetEventGroupIdByGroupName(d.EventId, "Family"));
            // Role 4 is the planner role EventData gives the planner of every new event.
            Assert.Equal(4, tc.GetUserEventRole(d.PlannerId, d.EventId));
            Assert.Equal(new[] { "2" }, Column(tc.GetUserTableDetails(aAnna[0], d.OccId, d.EventId), "ChairNo"));
            Assert.True(tc.CheckUserMyGuestOrComp(aAnna[1], d.EventId, aAnna[0]));
            Assert.Equal(1, tc.CheckUserTableNoti(aAnna[0]));
        }

        [Fact]
        public void SavesAndReadsFloorPlanPositions()
        {
            int iTable = d.Tables("F1_2")[0];
            TableWeb oWeb = new TableWeb();
            // The second save replaces the first position: Single below demands exactly one stored
            // row, holding 30 and 40.
            Assert.True(oWeb.AddUpdateTableCoOrdinates(iTable, "10", "20", d.PlannerId));
            Assert.True(oWeb.AddUpdateTableCoOrdinates(iTable, "30", "40", d.PlannerId));

            DataTable dtPos = oWeb.GetTableCorByTableId(iTable);
            Assert.Equal(new[] { "30", "40" }, new[] { Convert.ToString(dtPos.Rows.Cast<DataRow>().Single()["XCor"]), Convert.ToString(dtPos.Rows[0]["YCor"]) });
            DataRow drTable = oWeb.GetOccTableListWithCoOrdinates(d.OccId, d.EventId).Rows.Cast<DataRow>().Single();
            // GroupName is the table's group, Family, read beside the saved position.
            Assert.Equal(new[] { "F1", "Family", "30", "40" }, new[] { "TableName", "GroupName", "X_Cordinate", "Y_Cordinate" }.Select(c => Convert.ToString(drTable[c])));
        }
    }
}
