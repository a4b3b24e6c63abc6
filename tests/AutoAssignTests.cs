/*
 * Runs AutoAssignTable against the database and checks both its answers and the seats it stores.
 * Each test adds parties through EventData, calls Assign, then reads each user's table back
 * through TableChairs. xUnit builds a new instance of the class for every test, so the fields are
 * not shared between tests.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace TableChairsMaster.Tests
{
    /// <summary>
    /// The rules AutoAssignTable rests on: its answers, whole parties at one table, whose guests
    /// each role draws on, and the order companions are seated in.
    /// </summary>
    public class AutoAssignTests
    {
        private readonly EventData d = new EventData();
        private readonly TableChairs tc = new TableChairs();

        private string Assign(int vGroupId, int vChairs, int vRoleId = 1)
        {
            return new AutoAllocateTable().AutoAssignTable(d.OccId, d.EventId, vGroupId, d.PlannerId, vChairs, d.TableType, vRoleId);
        }

        /// <summary>The table each user sits at, 0 for none.</summary>
        private int[] TablesOf(int[] aUserIds)
        {
            // SingleOrDefault gives 0 for a user with no table row, and throws if a user holds
            // more than one.
            return aUserIds.Select(u => tc.GetUserTableDetails(u, d.OccId, d.EventId).Rows.Cast<DataRow>()
                .Select(dr => Convert.ToInt32(dr["TableId"])).SingleOrDefault()).ToArray();
        }

        [Fact]
        public void NamesThePartiesTooLargeAndSeatsTheRest()
        {
            int[] aSmall = d.Party("Sue", d.GroupId, d.PlannerId, EventData.Adult);
            int[] aLarge = d.Party("Lea", d.GroupId, d.PlannerId, EventData.Adult, EventData.Kid, EventData.Kid);

            // Party returns the host plus one user per companion kind, so Lea's party is four
            // people. With three chairs the party cannot sit together, so the answer is Success 2
            // with their names, while Sue still gets a seat.
            Assert.Equal("{\"Success\":\"2\",\"data\":[{\"Name\":\"Lea Guest\"},{\"Name\":\"LeaComp1 Guest\"},{\"Name\":\"LeaComp2 Guest\"},{\"Name\":\"LeaComp3 Guest\"}]}", Assign(d.GroupId, 3));
            Assert.All(TablesOf(aSmall), t => Assert.NotEqual(0, t));
            Assert.All(TablesOf(aLarge), t => Assert.Equal(0, t));
        }

        [Theory]
        [InlineData(11, true, "No of chairs can not be greater than 10")]
        [InlineData(0, true, "No Of Chair Can Not Be 0")]
        [InlineData(4, false, "No Guests Found")]
        public void RejectsInputAndStoresNoTable(int vChairs, bool bWithGuest, string vMessage)
        {
            if (bWithGuest)
            {
                d.Party("Ray", d.GroupId, d.PlannerId);
            }
            // Each case must give Success 3 and store no table: eleven chairs is over the limit of
            // ten, zero chairs is refused, and four chairs with no guest added finds nobody to
            // seat.
            Assert.Equal("{\"Success\":\"3\",\"data\":\"" + vMessage + "\"}", Assign(d.GroupId, vChairs));
            Assert.Equal(0, tc.GetGroupOccTableCount(d.GroupId, d.OccId, d.EventId));
        }

        [Fact]
        public void AnswersZeroWhenTheDatabaseCallFails()
        {
            d.Party("Zoe", d.GroupId, d.PlannerId);
            string vSetting = Environment.GetEnvironmentVariable("TABLECHAIRS_CONNECTION");
            AutoAllocateTable oAuto = new AutoAllocateTable();
            try
            {
                // Port 1 on loopback with a two-second timeout makes the first database call fail
                // quickly; the finally block puts the setting back for the tests that follow.
                Environment.SetEnvironmentVariable("TABLECHAIRS_CONNECTION", "Server=127.0.0.1,1;Connect Timeout=2;Encrypt=false;Pooling=false");
                Assert.StartsWith("{\"Success\":\"0\",\"data\":\"AutoAssignTable: GetUnSeatedGuestList: DB_GetChairAllocatUser :", oAuto.AutoAssignTable(d.OccId, d.EventId, d.GroupId, d.PlannerId, 4, d.TableType, 1));
                Assert.True(oAuto.ErrorFlag);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TABLECHAIRS_CONNECTION", vSetting);
            }
        }

        [Fact]
        public void KeepsEachPartyAtOneTableAddingATableWhenNoneHasRoom()
        {
            // Four parties of three at tables of four: no two parties fit at one table, since
            // three plus three is six, so four tables are made, one per party.
            int[][] aParties = Enumerable.Range(1, 4).Select(i => d.Party("P" + i, d.GroupId, d.PlannerId, EventData.Adult, EventData.Adult)).ToArray();

            Assert.Equal("{\"Success\":\"1\",\"data\":\"0\"}", Assign(d.GroupId, 4));

            Assert.Equal(4, tc.GetGroupOccTableCount(d.GroupId, d.OccId, d.EventId));
            int[] aTables = aParties.Select(p => TablesOf(p).Distinct().Single()).ToArray();
            Assert.Equal(4, aTables.Distinct().Count());
            Assert.DoesNotContain(0, aTables);
        }

        [Fact]
        public void DrawsOnThePlannersGuestsTheGroupOrTheWholeEvent()
        {
            int iFriends = d.Group("Friends");
            int[] aMine = d.Party("Mia", d.GroupId, d.PlannerId, EventData.Kid);
            int[] aOthers = d.Party("Olaf", d.GroupId, EventData.User("Otto", "Other"));
            int[] aFriend = d.Party("Fred", iFriends, d.PlannerId);

            // With role 4 only the planner's own party is seated; role 1 then adds the other
            // user's party in the group, and group 0 reaches the guest of another group.
            Assert.Equal("{\"Success\":\"1\",\"data\":\"0\"}", Assign(d.GroupId, 4, 4));
            Assert.Equal(new[] { true, false, false }, new[] { aMine, aOthers, aFriend }.Select(p => TablesOf(p).All(t => t != 0)));

            Assert.Equal("{\"Success\":\"1\",\"data\":\"0\"}", Assign(d.GroupId, 4));
            Assert.Equal(new[] { true, true, false }, new[] { aMine, aOthers, aFriend }.Select(p => TablesOf(p).All(t => t != 0)));

            Assert.Equal("{\"Success\":\"1\",\"data\":\"0\"}", Assign(0, 4));
            Assert.NotEqual(0, TablesOf(aFriend)[0]);
        }

        [Fact]
        public void SeatsAdultAndBabyCompanionsBeforeTheRest()
        {
            int[] aParty = d.Party("Ada", d.GroupId, d.PlannerId, EventData.Kid, EventData.Baby, EventData.Kid, EventData.Adult);

            Assign(d.GroupId, 5);

            int iTable = TablesOf(aParty)[0];
            int[] aSeated = tc.GetTableDetailsById(iTable, d.OccId, d.EventId).Rows.Cast<DataRow>()
                .OrderBy(dr => (int)dr["ChairNo"]).Select(dr => (int)dr["UserId"]).ToArray();
            // The party's indexes hold Ada, Kid, Baby, Kid and Adult, so the expected order Ada,
            // Baby, Adult, Kid, Kid seats the adult and baby companions first, each kind in the
            // order it was added.
            Assert.Equal(new[] { aParty[0], aParty[2], aParty[4], aParty[1], aParty[3] }, aSeated);
        }
    }
}
