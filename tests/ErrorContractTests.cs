/*
 * Checks the error contract twice: calls that fail, on bad input or on an unreachable server, must
 * return their sentinel with ErrorFlag set and an ErrorLog prefixed by the facade method, then the
 * helper. Sentinels returned for rows not found must leave the flag clear.
 */
using System;
using Xunit;

namespace TableChairsMaster.Tests
{
    /// <summary>
    /// The rule under every job: a failed call returns its sentinel with ErrorFlag set and the
    /// facade's prefix wrapping the helper's; a sentinel with the flag clear means none found.
    /// </summary>
    public class ErrorContractTests
    {
        [Fact]
        public void AFailedCallGivesItsSentinelAndTheWrappedCause()
        {
            TableChairs tc = new TableChairs();
            // The database rejects the non-number in the id list, so null comes back and the
            // server's message is kept in ErrorLog.
            Assert.Null(tc.GetUserToken("7,x"));
            Assert.True(tc.ErrorFlag);
            Assert.StartsWith("GetUserToken :DB_GetUserToken :", tc.ErrorLog);
            Assert.Contains("invalid input syntax for type bigint", tc.ErrorLog);

            string vSetting = Environment.GetEnvironmentVariable("TABLECHAIRS_CONNECTION");
            try
            {
                // Loopback port 1, a two-second timeout and no pooling make every connection
                // attempt fail fast.
                Environment.SetEnvironmentVariable("TABLECHAIRS_CONNECTION", "Server=127.0.0.1,1;Connect Timeout=2;Encrypt=false;Pooling=false");
                TableWeb oWeb = new TableWeb();
                Assert.False(oWeb.AddUpdateTableCoOrdinates(1, "1", "2", 1));
                Assert.True(oWeb.ErrorFlag);
                Assert.StartsWith("AddUpdateTableCoOrdinates :DB_AddUpdateTableCoOrdinates :", oWeb.ErrorLog);
                Assert.Equal("", tc.GetEventName(1));
                Assert.Equal(0, tc.GetUserEventRole(1, 1));
                Assert.True(tc.ErrorFlag);
            }
            finally
            {
                // This runs even when an assert fails, since later tests need the setting; a null
                // saved value removes the variable.
                Environment.SetEnvironmentVariable("TABLECHAIRS_CONNECTION", vSetting);
            }
        }

        [Fact]
        public void ASentinelWithTheFlagClearMeansNoneFound()
        {
            EventData d = new EventData();
            TableChairs tc = new TableChairs();
            int iTable = d.Tables("N1_1")[0];
            tc.UpdateChairNoAllotUser(iTable, 1, d.PlannerId);

            Assert.Equal(0, tc.GetTopMostEmptyChairId(iTable));
            Assert.Equal(0, tc.GetCountPendingChairByTableId(iTable));
            Assert.Equal("", tc.GetEventName(-1));
            Assert.Equal(0, tc.GetUserEventRole(-1, d.EventId));
            Assert.Equal("", tc.GetGroupName(-1, d.EventId));
            Assert.False(tc.ErrorFlag);
        }
    }
}
