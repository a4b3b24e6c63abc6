-- Table sets, tables and chairs: create, list, rename, delete, head tables, floor-plan positions.
-- Parameters are referenced as "function"."Param" so that they never clash with column names.

-- Stores a new set of NoOfTable tables for a group of an occasion.
CREATE OR REPLACE FUNCTION "spStoreGroupOccTable"(
    "OccId" bigint, "TableType" integer, "NoOfTable" integer, "chairTable" integer,
    "CreatedBy" bigint, "CreatedOn" timestamp, "EventId" bigint, "GrpId" bigint)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO "EventTable" ("Occ_Id", "Event_Id", "Group_Id", "Table_Type_Id", "No_Of_Table",
                              "Chairs_per_Table", "CreatedBy", "CreatedOn")
    VALUES ("spStoreGroupOccTable"."OccId", "spStoreGroupOccTable"."EventId",
            "spStoreGroupOccTable"."GrpId", "spStoreGroupOccTable"."TableType",
            "spStoreGroupOccTable"."NoOfTable", "spStoreGroupOccTable"."chairTable",
            "spStoreGroupOccTable"."CreatedBy", "spStoreGroupOccTable"."CreatedOn");
$$;

-- Adds one table to the group's latest set for the occasion and stamps the set with @CreatedBy
-- and @CreatedOn, so that spGetGroupOccTableId called with them finds it.
CREATE OR REPLACE FUNCTION "sp_UpdateOccTable"(
    "OccId" bigint, "TableType" integer, "CreatedBy" bigint, "EventId" bigint, "GrpId" bigint,
    "CreatedOn" timestamp)
RETURNS void LANGUAGE sql AS $$
    UPDATE "EventTable"
    SET "No_Of_Table" = "No_Of_Table" + 1,
        "CreatedBy" = "sp_UpdateOccTable"."CreatedBy",
        "CreatedOn" = "sp_UpdateOccTable"."CreatedOn"
    WHERE "Id" = (SELECT et."Id" FROM "EventTable" et
                  WHERE et."Occ_Id" = "sp_UpdateOccTable"."OccId"
                    AND et."Event_Id" = "sp_UpdateOccTable"."EventId"
                    AND et."Group_Id" = "sp_UpdateOccTable"."GrpId"
                  ORDER BY et."Id" DESC LIMIT 1);
$$;

-- The id of the set just stored (spStoreGroupOccTable) or grown (sp_UpdateOccTable) by this user
-- at this time. The counts are not compared: sp_UpdateOccTable has changed No_Of_Table.
CREATE OR REPLACE FUNCTION "spGetGroupOccTableId"(
    "OccId" bigint, "TableTypeId" integer, "NoOfTable" integer, "ChairsPerTable" integer,
    "CreatedBy" bigint, "CreatedOn" timestamp, "EventId" bigint, "GrpId" bigint)
RETURNS TABLE ("Id" bigint) LANGUAGE sql AS $$
    SELECT et."Id" FROM "EventTable" et
    WHERE et."Occ_Id" = "spGetGroupOccTableId"."OccId"
      AND et."Event_Id" = "spGetGroupOccTableId"."EventId"
      AND et."Group_Id" = "spGetGroupOccTableId"."GrpId"
      AND et."CreatedBy" = "spGetGroupOccTableId"."CreatedBy"
      AND et."CreatedOn" = "spGetGroupOccTableId"."CreatedOn"
    ORDER BY et."Id" DESC LIMIT 1;
$$;

-- Sets a set's type, table count and chairs per table.
CREATE OR REPLACE FUNCTION "spUpdateGroupOccTable"(
    "OccId" bigint, "TableType" integer, "NoOfTable" integer, "chairTable" integer,
    "UpdatedBy" bigint, "UpdatedOn" timestamp, "EventId" bigint, "GrpId" bigint, "OccTableId" bigint)
RETURNS void LANGUAGE sql AS $$
    UPDATE "EventTable"
    SET "Table_Type_Id" = "spUpdateGroupOccTable"."TableType",
        "No_Of_Table" = "spUpdateGroupOccTable"."NoOfTable",
        "Chairs_per_Table" = "spUpdateGroupOccTable"."chairTable"
    WHERE "Id" = "spUpdateGroupOccTable"."OccTableId"
      AND "Occ_Id" = "spUpdateGroupOccTable"."OccId"
      AND "Event_Id" = "spUpdateGroupOccTable"."EventId"
      AND "Group_Id" = "spUpdateGroupOccTable"."GrpId";
$$;

-- Stores one table of a set (its chairs come from spStoreTableChairs).
CREATE OR REPLACE FUNCTION "spStoreTableMaster"(
    "EventTableId" bigint, "TableName" text, "EventId" bigint, "Chairs_per_Table" integer,
    "CreatedBy" bigint, "CreatedOn" timestamp, "TableTypeId" integer)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO "TableMaster" ("EventTable_Id", "Table_Name", "Table_Type_Id", "Chairs_per_Table",
                               "CreatedBy", "CreatedOn")
    SELECT et."Id", "spStoreTableMaster"."TableName", "spStoreTableMaster"."TableTypeId",
           "spStoreTableMaster"."Chairs_per_Table", "spStoreTableMaster"."CreatedBy",
           "spStoreTableMaster"."CreatedOn"
    FROM "EventTable" et
    WHERE et."Id" = "spStoreTableMaster"."EventTableId"
      AND et."Event_Id" = "spStoreTableMaster"."EventId";
$$;

-- The id of the table just stored with these values (the newest one if a name repeats).
CREATE OR REPLACE FUNCTION "spGetTableMasterId"(
    "EventTableId" bigint, "TableName" text, "EventId" bigint, "Chairs_per_Table" integer,
    "CreatedBy" bigint, "CreatedOn" timestamp, "TableTypeId" integer)
RETURNS TABLE ("Id" bigint) LANGUAGE sql AS $$
    SELECT t."Id" FROM "TableMaster" t
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    WHERE t."EventTable_Id" = "spGetTableMasterId"."EventTableId"
      AND et."Event_Id" = "spGetTableMasterId"."EventId"
      AND t."Table_Name" = "spGetTableMasterId"."TableName"
      AND t."Chairs_per_Table" = "spGetTableMasterId"."Chairs_per_Table"
      AND t."Table_Type_Id" = "spGetTableMasterId"."TableTypeId"
      AND t."CreatedBy" = "spGetTableMasterId"."CreatedBy"
      AND t."CreatedOn" = "spGetTableMasterId"."CreatedOn"
    ORDER BY t."Id" DESC LIMIT 1;
$$;

-- Event.EventMgnt.StoreTableChairs: stores one chair (GuestId 0 = empty).
CREATE OR REPLACE FUNCTION "spStoreTableChairs"("TableId" bigint, "GuestId" bigint, "ChairNo" integer)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO "TableChair" ("Table_Id", "Chair_No", "Guest_Id")
    VALUES ("spStoreTableChairs"."TableId", "spStoreTableChairs"."ChairNo",
            "spStoreTableChairs"."GuestId");
$$;

-- The tables of a set stored by this user at this time.
CREATE OR REPLACE FUNCTION "spGetListOfTableCurrInser"(
    "EventTableId" bigint, "EventId" bigint, "CreatedBy" bigint, "CreatedOn" timestamp)
RETURNS TABLE ("Id" bigint, "Table_Name" text) LANGUAGE sql AS $$
    SELECT t."Id", t."Table_Name" FROM "TableMaster" t
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    WHERE t."EventTable_Id" = "spGetListOfTableCurrInser"."EventTableId"
      AND et."Event_Id" = "spGetListOfTableCurrInser"."EventId"
      AND t."CreatedBy" = "spGetListOfTableCurrInser"."CreatedBy"
      AND t."CreatedOn" = "spGetListOfTableCurrInser"."CreatedOn"
    ORDER BY t."Id";
$$;

-- The tables of an occasion.
CREATE OR REPLACE FUNCTION "spGetOccTableList"("OccId" bigint, "EventId" bigint)
RETURNS TABLE ("Id" bigint, "EventTable_Id" bigint, "Table_Name" text, "Table_Type_Id" integer,
               "Table_Type" text, "Chairs_per_Table" integer)
LANGUAGE sql AS $$
    SELECT t."Id", t."EventTable_Id", t."Table_Name", t."Table_Type_Id", tt."Table_Type",
           t."Chairs_per_Table"
    FROM "TableMaster" t
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    LEFT JOIN "TableType" tt ON tt."Id" = t."Table_Type_Id"
    WHERE et."Occ_Id" = "spGetOccTableList"."OccId"
      AND et."Event_Id" = "spGetOccTableList"."EventId"
    ORDER BY t."Id";
$$;

-- The tables of one group in an occasion, with the number of people seated at each and the
-- table's creator.
CREATE OR REPLACE FUNCTION "spGetGroupOccTableList"("OccId" bigint, "EventId" bigint, "GroupId" bigint)
RETURNS TABLE ("Id" bigint, "EventTable_Id" bigint, "Table_Name" text, "Table_Type_Id" integer,
               "Table_Type" text, "Chairs_per_Table" integer, "GuestCount" bigint,
               "CreatedBy" bigint)
LANGUAGE sql AS $$
    SELECT t."Id", t."EventTable_Id", t."Table_Name", t."Table_Type_Id", tt."Table_Type",
           t."Chairs_per_Table",
           (SELECT count(*) FROM "TableChair" ch
            WHERE ch."Table_Id" = t."Id" AND ch."Guest_Id" <> 0),
           t."CreatedBy"
    FROM "TableMaster" t
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    LEFT JOIN "TableType" tt ON tt."Id" = t."Table_Type_Id"
    WHERE et."Occ_Id" = "spGetGroupOccTableList"."OccId"
      AND et."Event_Id" = "spGetGroupOccTableList"."EventId"
      AND et."Group_Id" = "spGetGroupOccTableList"."GroupId"
    ORDER BY t."Id";
$$;

-- How many tables a group has in an occasion.
CREATE OR REPLACE FUNCTION "spGetGroupOccTableCount"("OccId" bigint, "EventId" bigint, "GroupId" bigint)
RETURNS TABLE ("TableCount" bigint) LANGUAGE sql AS $$
    SELECT count(*) FROM "TableMaster" t
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    WHERE et."Occ_Id" = "spGetGroupOccTableCount"."OccId"
      AND et."Event_Id" = "spGetGroupOccTableCount"."EventId"
      AND et."Group_Id" = "spGetGroupOccTableCount"."GroupId";
$$;

-- The name of the group's newest table in the occasion; no row when it has none.
CREATE OR REPLACE FUNCTION "spGetLastTableNameByOccId"("OccId" bigint, "EventId" bigint, "GrpId" bigint)
RETURNS TABLE ("Table_Name" text) LANGUAGE sql AS $$
    SELECT t."Table_Name" FROM "TableMaster" t
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    WHERE et."Occ_Id" = "spGetLastTableNameByOccId"."OccId"
      AND et."Event_Id" = "spGetLastTableNameByOccId"."EventId"
      AND et."Group_Id" = "spGetLastTableNameByOccId"."GrpId"
    ORDER BY t."Id" DESC LIMIT 1;
$$;

-- One table; AddGuestFlag is 1 while it has an empty chair, else 0.
CREATE OR REPLACE FUNCTION "spGetTableDetailsByTableId"("TableId" bigint)
RETURNS TABLE ("Id" bigint, "Table_Name" text, "Table_Type_Id" integer, "Chairs_per_Table" integer,
               "AddGuestFlag" integer)
LANGUAGE sql AS $$
    SELECT t."Id", t."Table_Name", t."Table_Type_Id", t."Chairs_per_Table",
           CASE WHEN EXISTS (SELECT 1 FROM "TableChair" ch
                             WHERE ch."Table_Id" = t."Id" AND ch."Guest_Id" = 0)
                THEN 1 ELSE 0 END
    FROM "TableMaster" t
    WHERE t."Id" = "spGetTableDetailsByTableId"."TableId";
$$;

CREATE OR REPLACE FUNCTION "spGetTableName"("TableId" bigint)
RETURNS TABLE ("Table_Name" text) LANGUAGE sql AS $$
    SELECT t."Table_Name" FROM "TableMaster" t WHERE t."Id" = "spGetTableName"."TableId";
$$;

CREATE OR REPLACE FUNCTION "spUpdateTableName"("TableId" bigint, "TableName" text)
RETURNS void LANGUAGE sql AS $$
    UPDATE "TableMaster" SET "Table_Name" = "spUpdateTableName"."TableName"
    WHERE "Id" = "spUpdateTableName"."TableId";
$$;

-- Deletes a table of the event with its chairs, head-table mark and position, and counts it out
-- of its set.
CREATE OR REPLACE FUNCTION "spDeleteTable"("TableId" bigint, "EventId" bigint, "UserId" bigint)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    v_set bigint;
BEGIN
    SELECT t."EventTable_Id" INTO v_set
    FROM "TableMaster" t
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    WHERE t."Id" = "spDeleteTable"."TableId" AND et."Event_Id" = "spDeleteTable"."EventId";
    IF NOT FOUND THEN
        RETURN;
    END IF;
    DELETE FROM "TableChair" WHERE "Table_Id" = "spDeleteTable"."TableId";
    DELETE FROM "HeadTable" WHERE "Table_Id" = "spDeleteTable"."TableId";
    DELETE FROM "TableCoOrdinate" WHERE "Table_Id" = "spDeleteTable"."TableId";
    DELETE FROM "TableMaster" WHERE "Id" = "spDeleteTable"."TableId";
    UPDATE "EventTable" SET "No_Of_Table" = "No_Of_Table" - 1 WHERE "Id" = v_set;
END;
$$;

-- Empties every chair of a table.
CREATE OR REPLACE FUNCTION "spDeleteTableChair"("TableId" bigint, "UpdatedBy" bigint)
RETURNS void LANGUAGE sql AS $$
    UPDATE "TableChair" SET "Guest_Id" = 0 WHERE "Table_Id" = "spDeleteTableChair"."TableId";
$$;

-- Marks a table as a head table of the occasion (once).
CREATE OR REPLACE FUNCTION "spStoreOccHeadTable"("EventId" bigint, "OccId" bigint, "TableId" bigint,
                                                 "CreatedBy" bigint)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO "HeadTable" ("Event_Id", "Occ_Id", "Table_Id")
    SELECT "spStoreOccHeadTable"."EventId", "spStoreOccHeadTable"."OccId",
           "spStoreOccHeadTable"."TableId"
    WHERE NOT EXISTS (SELECT 1 FROM "HeadTable" h
                      WHERE h."Event_Id" = "spStoreOccHeadTable"."EventId"
                        AND h."Occ_Id" = "spStoreOccHeadTable"."OccId"
                        AND h."Table_Id" = "spStoreOccHeadTable"."TableId");
$$;

CREATE OR REPLACE FUNCTION "spGetOccEventHeadTable"("EventId" bigint, "OccId" bigint)
RETURNS TABLE ("Id" bigint, "EventTable_Id" bigint, "Table_Name" text, "Table_Type_Id" integer,
               "Table_Type" text, "Chairs_per_Table" integer)
LANGUAGE sql AS $$
    SELECT t."Id", t."EventTable_Id", t."Table_Name", t."Table_Type_Id", tt."Table_Type",
           t."Chairs_per_Table"
    FROM "HeadTable" h
    JOIN "TableMaster" t ON t."Id" = h."Table_Id"
    LEFT JOIN "TableType" tt ON tt."Id" = t."Table_Type_Id"
    WHERE h."Event_Id" = "spGetOccEventHeadTable"."EventId"
      AND h."Occ_Id" = "spGetOccEventHeadTable"."OccId"
    ORDER BY t."Id";
$$;

CREATE OR REPLACE FUNCTION "spDeleteOccHeadTable"("OccId" bigint, "EventId" bigint, "TableId" bigint,
                                                  "CreatedBy" bigint)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM "HeadTable"
    WHERE "Occ_Id" = "spDeleteOccHeadTable"."OccId"
      AND "Event_Id" = "spDeleteOccHeadTable"."EventId"
      AND "Table_Id" = "spDeleteOccHeadTable"."TableId";
$$;

-- The occasion's tables with their group and floor-plan position (NULL when none is stored).
CREATE OR REPLACE FUNCTION "spGetOccTableListWithCoOrdinates"("OccId" bigint, "EventId" bigint)
RETURNS TABLE ("Id" bigint, "EventTable_Id" bigint, "Table_Name" text, "Table_Type_Id" integer,
               "Table_Type" text, "Chairs_per_Table" integer, "GroupId" bigint,
               "Group_Name" text, "X_Cordinate" text, "Y_Cordinate" text)
LANGUAGE sql AS $$
    SELECT t."Id", t."EventTable_Id", t."Table_Name", t."Table_Type_Id", tt."Table_Type",
           t."Chairs_per_Table", et."Group_Id", gg."Guest_Group", co."X_Cordinate",
           co."Y_Cordinate"
    FROM "TableMaster" t
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    LEFT JOIN "TableType" tt ON tt."Id" = t."Table_Type_Id"
    LEFT JOIN "GuestGroup" gg ON gg."Id" = et."Group_Id"
    LEFT JOIN "TableCoOrdinate" co ON co."Table_Id" = t."Id"
    WHERE et."Occ_Id" = "spGetOccTableListWithCoOrdinates"."OccId"
      AND et."Event_Id" = "spGetOccTableListWithCoOrdinates"."EventId"
    ORDER BY t."Id";
$$;

CREATE OR REPLACE FUNCTION "spGetTableCoOrdinates"("TableId" bigint)
RETURNS TABLE ("Id" bigint, "TableId" bigint, "X_Cordinate" text, "Y_Cordinate" text)
LANGUAGE sql AS $$
    SELECT co."Id", co."Table_Id", co."X_Cordinate", co."Y_Cordinate"
    FROM "TableCoOrdinate" co
    WHERE co."Table_Id" = "spGetTableCoOrdinates"."TableId";
$$;

-- Stores the table's one position, or updates it when there is one.
CREATE OR REPLACE FUNCTION "spAddUpdateTableCoOrdinates"("TableId" bigint, "XCor" text, "YCor" text,
                                                         "UserId" bigint)
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE "TableCoOrdinate"
    SET "X_Cordinate" = "spAddUpdateTableCoOrdinates"."XCor",
        "Y_Cordinate" = "spAddUpdateTableCoOrdinates"."YCor"
    WHERE "Table_Id" = "spAddUpdateTableCoOrdinates"."TableId";
    IF NOT FOUND THEN
        INSERT INTO "TableCoOrdinate" ("Table_Id", "X_Cordinate", "Y_Cordinate")
        VALUES ("spAddUpdateTableCoOrdinates"."TableId", "spAddUpdateTableCoOrdinates"."XCor",
                "spAddUpdateTableCoOrdinates"."YCor");
    END IF;
END;
$$;
