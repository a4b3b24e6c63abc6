-- Chairs: free-chair look-ups, seating, swapping and removing a person (by user id).

-- How many chairs of the table are empty.
CREATE OR REPLACE FUNCTION "sp_GetCountPendingChairByTableId"("TableId" bigint)
RETURNS TABLE ("PendingCount" bigint) LANGUAGE sql AS $$
    SELECT count(*) FROM "TableChair" ch
    WHERE ch."Table_Id" = "sp_GetCountPendingChairByTableId"."TableId" AND ch."Guest_Id" = 0;
$$;

-- The table's lowest-numbered empty chair; no row when the table is full.
CREATE OR REPLACE FUNCTION "sp_GetTop1ChairIdByTableId"("TableId" bigint)
RETURNS TABLE ("Id" bigint) LANGUAGE sql AS $$
    SELECT ch."Id" FROM "TableChair" ch
    WHERE ch."Table_Id" = "sp_GetTop1ChairIdByTableId"."TableId" AND ch."Guest_Id" = 0
    ORDER BY ch."Chair_No", ch."Id" LIMIT 1;
$$;

-- Same as sp_GetTop1ChairIdByTableId (TCDBHelper.GetTopMostEmptyChairId).
CREATE OR REPLACE FUNCTION "spGetEmptyChair"("TableId" bigint)
RETURNS TABLE ("Id" bigint) LANGUAGE sql AS $$ SELECT * FROM "sp_GetTop1ChairIdByTableId"($1) $$;

CREATE OR REPLACE FUNCTION "spGetChairNo"("ChairId" bigint)
RETURNS TABLE ("Chair_No" integer) LANGUAGE sql AS $$
    SELECT ch."Chair_No" FROM "TableChair" ch WHERE ch."Id" = "spGetChairNo"."ChairId";
$$;

-- The chair, if it is a chair of that table (Guest_Id tells whether it is taken).
CREATE OR REPLACE FUNCTION "spCheckChairAllocate"("ChairId" bigint, "TableId" bigint)
RETURNS TABLE ("Id" bigint, "Table_Id" bigint, "Guest_Id" bigint) LANGUAGE sql AS $$
    SELECT ch."Id", ch."Table_Id", ch."Guest_Id" FROM "TableChair" ch
    WHERE ch."Id" = "spCheckChairAllocate"."ChairId"
      AND ch."Table_Id" = "spCheckChairAllocate"."TableId";
$$;

-- The chair, only if it is a chair of that table and someone holds it.
CREATE OR REPLACE FUNCTION "spCheckChairAllocateNew"("ChairId" bigint, "TableId" bigint)
RETURNS TABLE ("Id" bigint, "Table_Id" bigint, "Guest_Id" bigint) LANGUAGE sql AS $$
    SELECT ch."Id", ch."Table_Id", ch."Guest_Id" FROM "TableChair" ch
    WHERE ch."Id" = "spCheckChairAllocateNew"."ChairId"
      AND ch."Table_Id" = "spCheckChairAllocateNew"."TableId"
      AND ch."Guest_Id" <> 0;
$$;

-- Seats the user in the chair.
CREATE OR REPLACE FUNCTION "spUpdateUserChair"("TableId" bigint, "ChairId" bigint, "UserId" bigint,
                                               "CreatdBy" bigint, "CreatedOn" timestamp)
RETURNS void LANGUAGE sql AS $$
    UPDATE "TableChair" SET "Guest_Id" = "spUpdateUserChair"."UserId"
    WHERE "Id" = "spUpdateUserChair"."ChairId" AND "Table_Id" = "spUpdateUserChair"."TableId";
$$;

-- Seats the user in the chair with that number.
CREATE OR REPLACE FUNCTION "spUpdateChairNoAllotUser"("TableId" bigint, "ChairNo" integer, "UserId" bigint)
RETURNS void LANGUAGE sql AS $$
    UPDATE "TableChair" SET "Guest_Id" = "spUpdateChairNoAllotUser"."UserId"
    WHERE "Table_Id" = "spUpdateChairNoAllotUser"."TableId"
      AND "Chair_No" = "spUpdateChairNoAllotUser"."ChairNo";
$$;

-- Empties the chair.
CREATE OR REPLACE FUNCTION "spDeleteChairUser"("TableId" bigint, "ChairId" bigint, "UserId" bigint,
                                               "CreatdBy" bigint, "CreatedOn" timestamp)
RETURNS void LANGUAGE sql AS $$
    UPDATE "TableChair" SET "Guest_Id" = 0
    WHERE "Id" = "spDeleteChairUser"."ChairId" AND "Table_Id" = "spDeleteChairUser"."TableId";
$$;

-- Moves the user to the chair. Whoever held it takes the chair the user leaves (at any table of
-- the same occasion); if the user held no chair there, that person is left without one.
CREATE OR REPLACE FUNCTION "spUpdateSwapChair"("TableId" bigint, "ChairId" bigint, "UserId" bigint,
                                               "CreatdBy" bigint, "CreatedOn" timestamp)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    v_occ      bigint;
    v_occupant bigint;
    v_old      bigint;
BEGIN
    SELECT ch."Guest_Id", et."Occ_Id" INTO v_occupant, v_occ
    FROM "TableChair" ch
    JOIN "TableMaster" t ON t."Id" = ch."Table_Id"
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    WHERE ch."Id" = "spUpdateSwapChair"."ChairId" AND ch."Table_Id" = "spUpdateSwapChair"."TableId";
    IF NOT FOUND OR v_occupant = "spUpdateSwapChair"."UserId" THEN
        RETURN;
    END IF;

    SELECT ch."Id" INTO v_old
    FROM "TableChair" ch
    JOIN "TableMaster" t ON t."Id" = ch."Table_Id"
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    WHERE et."Occ_Id" = v_occ AND ch."Guest_Id" = "spUpdateSwapChair"."UserId"
    ORDER BY ch."Id" LIMIT 1;

    UPDATE "TableChair" SET "Guest_Id" = "spUpdateSwapChair"."UserId"
    WHERE "Id" = "spUpdateSwapChair"."ChairId";
    IF v_old IS NOT NULL THEN
        UPDATE "TableChair" SET "Guest_Id" = v_occupant WHERE "Id" = v_old;
    END IF;
END;
$$;

-- AutoAllocateTable (Guest.Guest.GetChairAllocatUser): everyone holding a chair in the occasion.
CREATE OR REPLACE FUNCTION "spGetChairAllocatUser"("OccId" bigint, "EventId" bigint)
RETURNS TABLE ("UserId" bigint) LANGUAGE sql AS $$
    SELECT ch."Guest_Id" FROM "TableChair" ch
    JOIN "TableMaster" t ON t."Id" = ch."Table_Id"
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    WHERE et."Occ_Id" = "spGetChairAllocatUser"."OccId"
      AND et."Event_Id" = "spGetChairAllocatUser"."EventId"
      AND ch."Guest_Id" <> 0
    ORDER BY ch."Id";
$$;

-- Where the user sits in the occasion.
CREATE OR REPLACE FUNCTION "spGetUserTableDetails"("UserId" bigint, "OccId" bigint, "EventId" bigint)
RETURNS TABLE ("Id" bigint, "Table_Id" bigint, "Table_Name" text, "Occ_Name" text, "Chair_No" integer)
LANGUAGE sql AS $$
    SELECT ch."Id", t."Id", t."Table_Name", o."Occ_Name", ch."Chair_No"
    FROM "TableChair" ch
    JOIN "TableMaster" t ON t."Id" = ch."Table_Id"
    JOIN "EventTable" et ON et."Id" = t."EventTable_Id"
    JOIN "Occasion" o ON o."Id" = et."Occ_Id"
    WHERE ch."Guest_Id" = "spGetUserTableDetails"."UserId" AND ch."Guest_Id" <> 0
      AND et."Occ_Id" = "spGetUserTableDetails"."OccId"
      AND et."Event_Id" = "spGetUserTableDetails"."EventId"
    ORDER BY ch."Id";
$$;

-- How many chairs the user holds (0 when not seated anywhere).
CREATE OR REPLACE FUNCTION "spCheckUserTableNoti"("UserId" bigint)
RETURNS TABLE ("ChairCount" bigint) LANGUAGE sql AS $$
    SELECT count(*) FROM "TableChair" ch
    WHERE ch."Guest_Id" = "spCheckUserTableNoti"."UserId" AND ch."Guest_Id" <> 0;
$$;
