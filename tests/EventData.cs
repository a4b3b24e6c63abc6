using System;
using System.Data;
using Npgsql;
using Xunit;

// The tests share one database and switch the connection setting in one test: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TableChairsMaster.Tests
{
    /// <summary>
    /// A test's own data, inserted straight into the PostgreSQL database behind the SQL Server
    /// stand-in (setting TABLECHAIRS_PG): a new event with one occasion, one group, a round table
    /// type and a planner (role 4), so that no two tests see each other's rows.
    /// </summary>
    public class EventData
    {
        public const int Adult = 1, Kid = 2, Baby = 3;

        public readonly int EventId, OccId, GroupId, PlannerId, TableType;

        public EventData()
        {
            PlannerId = User("Paula", "Planner");
            EventId = Id("INSERT INTO \"Event\" (\"Event_Name\") VALUES ('Wedding') RETURNING \"Id\"");
            OccId = Id("INSERT INTO \"Occasion\" (\"Event_Id\", \"Occ_Name\", \"Occ_Date\", \"Occ_Time\") VALUES ($1, 'Dinner', '2027-06-12', '19:00') RETURNING \"Id\"", (long)EventId);
            GroupId = Group("Family");
            TableType = Id("INSERT INTO \"TableType\" (\"Table_Type\") VALUES ('Round') RETURNING \"Id\"");
            Id("INSERT INTO \"EventRole\" (\"Event_Id\", \"User_Id\", \"Role_Id\") VALUES ($1, $2, 4) RETURNING \"Id\"", (long)EventId, (long)PlannerId);
        }

        public int Group(string vName)
        {
            return Id("INSERT INTO \"GuestGroup\" (\"Guest_Group\", \"Event_Id\") VALUES ($1, $2) RETURNING \"Id\"", vName, (long)EventId);
        }

        public static int User(string vFirstName, string vLastName, string vToken = null)
        {
            return Id("INSERT INTO \"Users\" (\"FirstName\", \"LastName\", \"User_Token\") VALUES ($1, $2, $3) RETURNING \"Id\"", vFirstName, vLastName, (object)vToken ?? DBNull.Value);
        }

        /// <summary>
        /// A guest of the group added by vAddedBy, with companions of the given AdultStatus, all
        /// attending the occasion. Returns their user ids, the guest first.
        /// </summary>
        public int[] Party(string vName, int vGroupId, int vAddedBy, params int[] aCompanionStatus)
        {
            int[] aUserIds = new int[aCompanionStatus.Length + 1];
            aUserIds[0] = User(vName, "Guest");
            int iGuestRow = Id("INSERT INTO \"Guest\" (\"Event_Id\", \"User_Id\", \"Group_Id\", \"Added_By\", \"AdultStatus\") VALUES ($1, $2, $3, $4, 1) RETURNING \"Id\"",
                (long)EventId, (long)aUserIds[0], (long)vGroupId, (long)vAddedBy);
            for (int i = 0; i < aCompanionStatus.Length; i++)
            {
                aUserIds[i + 1] = User(vName + "Comp" + (i + 1), "Guest");
                Id("INSERT INTO \"Companion\" (\"Guest_Id\", \"User_Id\", \"AdultStatus\") VALUES ($1, $2, $3) RETURNING \"Id\"",
                    (long)iGuestRow, (long)aUserIds[i + 1], aCompanionStatus[i]);
            }
            foreach (int iUserId in aUserIds)
            {
                Id("INSERT INTO \"OccAttendance\" (\"Occ_Id\", \"User_Id\") VALUES ($1, $2) RETURNING \"Id\"", (long)OccId, (long)iUserId);
            }
            return aUserIds;
        }

        /// <summary>
        /// Stores the group's tables ("name_chairs|...") as the program does, returning their ids.
        /// </summary>
        public int[] Tables(string vTableInfo, int vHeadFlag = 0)
        {
            AutoAllocateTable oAuto = new AutoAllocateTable();
            DataTable dt = oAuto.StoreOccAndGroupWiseTable(OccId, TableType, vTableInfo.Split('|').Length, PlannerId, EventId, GroupId, vTableInfo, vHeadFlag, 0);
            Assert.True(dt != null, oAuto.ErrorLog);
            int[] aTableIds = new int[dt.Rows.Count];
            for (int i = 0; i < aTableIds.Length; i++)
            {
                aTableIds[i] = Convert.ToInt32(dt.Rows[i]["TableId"]);
            }
            return aTableIds;
        }

        public static int Id(string vSql, params object[] aValues)
        {
            using (NpgsqlConnection oConn = new NpgsqlConnection(Environment.GetEnvironmentVariable("TABLECHAIRS_PG")))
            {
                oConn.Open();
                NpgsqlCommand oCmd = new NpgsqlCommand(vSql, oConn);
                foreach (object oValue in aValues)
                {
                    oCmd.Parameters.Add(new NpgsqlParameter { Value = oValue });
                }
                return Convert.ToInt32(oCmd.ExecuteScalar());
            }
        }
    }
}
