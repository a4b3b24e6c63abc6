using System;
using System.Data;
using TableChairsMaster;

// The library's example: seats the guests of example/data.sql at tables of four, as a caller does,
// then prints the tables made, who sits where, and a table position saved and read back.
const int OccId = 1, EventId = 1, GroupId = 1, PlannerId = 1, TableType = 1, ChairsPerTable = 4;

AutoAllocateTable oAuto = new AutoAllocateTable();
Console.WriteLine("AutoAssignTable: " + oAuto.AutoAssignTable(OccId, EventId, GroupId, PlannerId, ChairsPerTable, TableType, 1));

TableChairs oTC = new TableChairs();
DataTable dtTables = oTC.GetOccTableListByGroup(GroupId, OccId, EventId);
if (dtTables == null)
{
    Console.WriteLine(oTC.ErrorLog);
    return 1;
}
foreach (DataRow drTable in dtTables.Rows)
{
    int iTableId = Convert.ToInt32(drTable["TableId"]);
    Console.WriteLine(drTable["TableName"] + " (" + drTable["NoOfChairs"] + " chairs, " + drTable["GuestCount"] + " seated)");
    foreach (DataRow drChair in oTC.GetTableDetailsById(iTableId, OccId, EventId).Rows)
    {
        Console.WriteLine("  chair " + drChair["ChairNo"] + ": " + drChair["UserName"] + " " + drChair["LastName"]);
    }
}

int iFirstTable = Convert.ToInt32(dtTables.Rows[0]["TableId"]);
TableWeb oWeb = new TableWeb();
oWeb.AddUpdateTableCoOrdinates(iFirstTable, "120", "80", PlannerId);
foreach (DataRow drPos in oWeb.GetTableCorByTableId(iFirstTable).Rows)
{
    Console.WriteLine(dtTables.Rows[0]["TableName"] + " stands at (" + drPos["XCor"] + ", " + drPos["YCor"] + ")");
}
return 0;
