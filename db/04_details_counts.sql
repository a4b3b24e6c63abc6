-- Table details (who sits where) and guest counts.
-- AdultStatus: 1 = Adult, 2 = Kid, 3 = Baby (01_schema.sql). A person is found for a chair through
-- the "Person" view by user id within the event; an empty chair (Guest_Id 0) has no person.
-- Count columns: TotalCount = people (guests and companions) attending the occasion,
-- SeatedCount = those of them holding a chair at a table of the occasion, ExtraChairsCount =
-- empty chairs at the occasion's tables (of the group, for the group variants),
-- Babycount/Kidcount/Adultcount = attending people by AdultStatus.

-- One row per chair of the table, with the details of the person in it (NULLs for an empty chair).
-- CreatedBy and CFirstName/CLastName: who added the guest (for a companion, who added its parent
-- guest); TCreatedBy: who created the table.
CREATE OR REPLACE FUNCTION "spGetTableDetailsById"("TableId" bigint, "OccId" bigint, "EventId" bigint)
RETURNS TABLE ("Table_Id" bigint, "Table_Name" text, "ChairId" bigint, "Guest_Id" bigint,
               "FirstName" text, "LastName" text, "Table_Type_Id" integer, "Table_Type" text,
               "MenuId" bigint, "Menu_Type" text, "DrinkId" bigint, "Drink_Type" text,
               "Adult_Status" integer, "Chair_No" integer, "GroupId" bigint, "Group_Name" text,
               "CreatedBy" bigint, "CFirstName" text, "CLastName" text, "TCreatedBy" bigint)
LANGUAGE sql AS $$
    SELECT t."Id", t."Table_Name", ch."Id", ch."Guest_Id", u."FirstName", u."LastName",
           t."Table_Type_Id", tt."Table_Type", p."Menu_Id", m."Menu_Type", p."Drink_Id",
           d."Drink_Type", p."AdultStatus", ch."Chair_No", p."Group_Id", gg."Guest_Group",
           p."Added_By", cu."FirstName", cu."LastName", t."CreatedBy"
    FROM "TableChair" ch
    JOIN "TableMaster" t ON t."Id" = ch."Table_Id"
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    LEFT JOIN "TableType" tt ON tt."Id" = t."Table_Type_Id"
    LEFT JOIN "Users" u ON u."Id" = ch."Guest_Id" AND ch."Guest_Id" <> 0
    LEFT JOIN "Person" p ON p."User_Id" = ch."Guest_Id" AND p."Event_Id" = et."Event_Id"
                        AND ch."Guest_Id" <> 0
    LEFT JOIN "Menu" m ON m."Id" = p."Menu_Id"
    LEFT JOIN "Drink" d ON d."Id" = p."Drink_Id"
    LEFT JOIN "GuestGroup" gg ON gg."Id" = p."Group_Id"
    LEFT JOIN "Users" cu ON cu."Id" = p."Added_By"
    WHERE t."Id" = "spGetTableDetailsById"."TableId"
      AND et."Occ_Id" = "spGetTableDetailsById"."OccId"
      AND et."Event_Id" = "spGetTableDetailsById"."EventId"
    ORDER BY ch."Chair_No", ch."Id";
$$;


-- The chairs of the table held by people the user added (@AddedBy) or by the companions of a guest
-- user (@ParentUserId), where those are given (NULL: no narrowing); empty chairs left out.
CREATE TYPE "TableDetailsUser" AS ("Table_Id" bigint, "Table_Name" text, "ChairId" bigint,
                                   "Guest_Id" bigint, "FirstName" text, "LastName" text,
                                   "Table_Type_Id" integer, "Table_Type" text,
                                   "Adult_Status" integer, "Chair_No" integer, "GroupId" bigint,
                                   "Group_Name" text, "CreatedBy" bigint, "CFirstName" text,
                                   "CLastName" text);

CREATE OR REPLACE FUNCTION "TableDetailsUser"("TableId" bigint, "OccId" bigint, "EventId" bigint,
                                              "AddedBy" bigint, "ParentUserId" bigint)
RETURNS SETOF "TableDetailsUser" LANGUAGE sql AS $$
    SELECT d."Table_Id", d."Table_Name", d."ChairId", d."Guest_Id", d."FirstName", d."LastName",
           d."Table_Type_Id", d."Table_Type", d."Adult_Status", d."Chair_No", d."GroupId",
           d."Group_Name", d."CreatedBy", d."CFirstName", d."CLastName"
    FROM "spGetTableDetailsById"($1, $2, $3) d
    JOIN "Person" p ON p."User_Id" = d."Guest_Id" AND p."Event_Id" = $3
    WHERE ($4 IS NULL OR p."Added_By" = $4)
      AND ($5 IS NULL OR p."Parent_User_Id" = $5)
    ORDER BY d."Chair_No", d."ChairId";
$$;

-- The chairs of the table held by people the user added (the user's guests and their companions).
CREATE OR REPLACE FUNCTION "spGetTableDetailsUser"("TableId" bigint, "OccId" bigint, "EventId" bigint,
                                                   "UserId" bigint)
RETURNS SETOF "TableDetailsUser" LANGUAGE sql AS $$ SELECT * FROM "TableDetailsUser"($1, $2, $3, $4, NULL) $$;

-- The chairs of the table held by the user's companions (the user being their guest).
CREATE OR REPLACE FUNCTION "spGetTableDetailsUserCompanion"("TableId" bigint, "OccId" bigint,
                                                            "EventId" bigint, "UserId" bigint)
RETURNS SETOF "TableDetailsUser" LANGUAGE sql AS $$ SELECT * FROM "TableDetailsUser"($1, $2, $3, NULL, $4) $$;

-- The people seated at the table (no empty chairs).
CREATE OR REPLACE FUNCTION "spGetOccTableDetails"("TableId" bigint, "OccId" bigint, "EventId" bigint)
RETURNS TABLE ("Table_Id" bigint, "Guest_Id" bigint, "FirstName" text, "LastName" text,
               "Adult_Status" integer)
LANGUAGE sql AS $$
    SELECT t."Id", ch."Guest_Id", u."FirstName", u."LastName", p."AdultStatus"
    FROM "TableChair" ch
    JOIN "TableMaster" t ON t."Id" = ch."Table_Id"
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    LEFT JOIN "Users" u ON u."Id" = ch."Guest_Id"
    LEFT JOIN "Person" p ON p."User_Id" = ch."Guest_Id" AND p."Event_Id" = et."Event_Id"
    WHERE t."Id" = "spGetOccTableDetails"."TableId"
      AND et."Occ_Id" = "spGetOccTableDetails"."OccId"
      AND et."Event_Id" = "spGetOccTableDetails"."EventId"
      AND ch."Guest_Id" <> 0
    ORDER BY ch."Chair_No", ch."Id";
$$;

-- Seated and empty chairs of the table, and the seated people by AdultStatus.
CREATE OR REPLACE FUNCTION "spGetTableCountDataById"("TableId" bigint, "OccId" bigint, "EventId" bigint)
RETURNS TABLE ("TotalSeated" bigint, "TotalEmpty" bigint, "AdultCount" bigint, "TotalBaby" bigint,
               "TotalKids" bigint)
LANGUAGE sql AS $$
    SELECT count(*) FILTER (WHERE ch."Guest_Id" <> 0),
           count(*) FILTER (WHERE ch."Guest_Id" = 0),
           count(*) FILTER (WHERE p."AdultStatus" = 1),
           count(*) FILTER (WHERE p."AdultStatus" = 3),
           count(*) FILTER (WHERE p."AdultStatus" = 2)
    FROM "TableChair" ch
    JOIN "TableMaster" t ON t."Id" = ch."Table_Id"
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    LEFT JOIN "Person" p ON p."User_Id" = ch."Guest_Id" AND p."Event_Id" = et."Event_Id"
                        AND ch."Guest_Id" <> 0
    WHERE t."Id" = "spGetTableCountDataById"."TableId"
      AND et."Occ_Id" = "spGetTableCountDataById"."OccId"
      AND et."Event_Id" = "spGetTableCountDataById"."EventId";
$$;


-- The count columns over the people attending the occasion, narrowed to a group, to the people a
-- user added and to a guest's companions where those are given (NULL: no narrowing).
-- ExtraChairsCount: empty chairs at the occasion's tables (of the group, where given).
CREATE TYPE "UserCounts" AS ("TotalCount" bigint, "SeatedCount" bigint, "ExtraChairsCount" bigint,
                             "Babycount" bigint, "Kidcount" bigint, "Adultcount" bigint);

CREATE OR REPLACE FUNCTION "UserCounts"("OccId" bigint, "EventId" bigint, "GrpId" bigint,
                                        "AddedBy" bigint, "ParentUserId" bigint)
RETURNS SETOF "UserCounts" LANGUAGE sql AS $$
    SELECT count(*),
           count(*) FILTER (WHERE a."Seated"),
           (SELECT count(*) FROM "TableChair" ch
            JOIN "TableMaster" t ON t."Id" = ch."Table_Id"
            JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
            WHERE et."Occ_Id" = $1 AND et."Event_Id" = $2
              AND ($3 IS NULL OR et."Group_Id" = $3)
              AND ch."Guest_Id" = 0),
           count(*) FILTER (WHERE a."AdultStatus" = 3),
           count(*) FILTER (WHERE a."AdultStatus" = 2),
           count(*) FILTER (WHERE a."AdultStatus" = 1)
    FROM "Attendee" a
    WHERE a."Occ_Id" = $1 AND a."Event_Id" = $2
      AND ($3 IS NULL OR a."Group_Id" = $3)
      AND ($4 IS NULL OR a."Added_By" = $4)
      AND ($5 IS NULL OR a."Parent_User_Id" = $5);
$$;

-- Counts for the whole occasion.
CREATE OR REPLACE FUNCTION "spGetAllUserCount"("OccId" bigint, "EventId" bigint)
RETURNS SETOF "UserCounts" LANGUAGE sql AS $$ SELECT * FROM "UserCounts"($1, $2, NULL, NULL, NULL) $$;

-- Counts for one group.
CREATE OR REPLACE FUNCTION "spGetAllUserCountByGroup"("OccId" bigint, "EventId" bigint, "GrpId" bigint)
RETURNS SETOF "UserCounts" LANGUAGE sql AS $$ SELECT * FROM "UserCounts"($1, $2, $3, NULL, NULL) $$;

-- Counts for one group, narrowed to the people the user added (the user's guests and their
-- companions).
CREATE OR REPLACE FUNCTION "spGetAllUserCountByGroup_New"("OccId" bigint, "EventId" bigint,
                                                          "GrpId" bigint, "UserId" bigint)
RETURNS SETOF "UserCounts" LANGUAGE sql AS $$ SELECT * FROM "UserCounts"($1, $2, $3, $4, NULL) $$;

-- Same as spGetAllUserCountByGroup_New: the people the user added to the group.
CREATE OR REPLACE FUNCTION "spGetOccUserCountByGroupUserWise"("OccId" bigint, "EventId" bigint,
                                                              "GrpId" bigint, "UserId" bigint)
RETURNS SETOF "UserCounts" LANGUAGE sql AS $$ SELECT * FROM "UserCounts"($1, $2, $3, $4, NULL) $$;

-- Counts for one group, narrowed to the user's companions (the user being their guest).
CREATE OR REPLACE FUNCTION "spGetOccUserCountByCompanion"("OccId" bigint, "EventId" bigint,
                                                          "GrpId" bigint, "UserId" bigint)
RETURNS SETOF "UserCounts" LANGUAGE sql AS $$ SELECT * FROM "UserCounts"($1, $2, $3, NULL, $4) $$;

-- How many people of the group attend the occasion.
CREATE OR REPLACE FUNCTION "spGetCount"("OccId" bigint, "EventId" bigint, "GrpId" bigint)
RETURNS TABLE ("TotalCount" bigint) LANGUAGE sql AS $$
    SELECT count(*) FROM "Attendee" a
    WHERE a."Occ_Id" = "spGetCount"."OccId"
      AND a."Event_Id" = "spGetCount"."EventId"
      AND a."Group_Id" = "spGetCount"."GrpId";
$$;

-- How many people of the group attend the occasion and hold no chair yet.
CREATE OR REPLACE FUNCTION "spGetCount_New"("OccId" bigint, "EventId" bigint, "GrpId" bigint)
RETURNS TABLE ("PendingCount" bigint) LANGUAGE sql AS $$
    SELECT count(*) FROM "Attendee" a
    WHERE a."Occ_Id" = "spGetCount_New"."OccId"
      AND a."Event_Id" = "spGetCount_New"."EventId"
      AND a."Group_Id" = "spGetCount_New"."GrpId"
      AND NOT a."Seated";
$$;
