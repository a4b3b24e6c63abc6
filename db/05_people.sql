-- Event, occasion, group and user look-ups, and the procedures of Guest.Guest used by
-- AutoAllocateTable. GuestType: 1 = guest, 2 = companion (01_schema.sql).

CREATE OR REPLACE FUNCTION "spGetEventName"("EventId" bigint)
RETURNS TABLE ("Event_Name" text) LANGUAGE sql AS $$
    SELECT e."Event_Name" FROM "Event" e WHERE e."Id" = "spGetEventName"."EventId";
$$;

CREATE OR REPLACE FUNCTION "spGetOccDate"("OccId" bigint)
RETURNS TABLE ("Occ_Date" timestamp) LANGUAGE sql AS $$
    SELECT o."Occ_Date" FROM "Occasion" o WHERE o."Id" = "spGetOccDate"."OccId";
$$;

CREATE OR REPLACE FUNCTION "spGetOccDetails"("OccId" bigint)
RETURNS TABLE ("Id" bigint, "Occ_Name" text, "Occ_Date" timestamp, "Occ_Time" text, "Event_Id" bigint)
LANGUAGE sql AS $$
    SELECT o."Id", o."Occ_Name", o."Occ_Date", o."Occ_Time", o."Event_Id"
    FROM "Occasion" o WHERE o."Id" = "spGetOccDetails"."OccId";
$$;

-- The user's name, when the user belongs to the event (as guest, companion or by a role).
CREATE OR REPLACE FUNCTION "spGetEventUserName"("UserId" bigint, "EventId" bigint)
RETURNS TABLE ("User_Id" bigint, "FirstName" text, "LastName" text) LANGUAGE sql AS $$
    SELECT u."Id", u."FirstName", u."LastName" FROM "Users" u
    WHERE u."Id" = "spGetEventUserName"."UserId"
      AND (EXISTS (SELECT 1 FROM "Person" p
                   WHERE p."User_Id" = u."Id" AND p."Event_Id" = "spGetEventUserName"."EventId")
           OR EXISTS (SELECT 1 FROM "EventRole" r
                      WHERE r."User_Id" = u."Id" AND r."Event_Id" = "spGetEventUserName"."EventId"));
$$;

-- The tokens of the users listed in @UserIds, a comma-separated list of ids such as '3,5,9'.
CREATE OR REPLACE FUNCTION "spGetUserToken"("UserIds" text)
RETURNS TABLE ("User_Id" bigint, "User_Token" text) LANGUAGE sql AS $$
    SELECT u."Id", u."User_Token" FROM "Users" u
    WHERE u."Id" IN (SELECT btrim(x)::bigint
                     FROM unnest(string_to_array("spGetUserToken"."UserIds", ',')) AS x
                     WHERE btrim(x) <> '')
    ORDER BY u."Id";
$$;

-- For a companion in the event: its parent guest's user id and name.
CREATE OR REPLACE FUNCTION "spGetCompParentName"("UserId" bigint, "EventId" bigint)
RETURNS TABLE ("Parent_Id" bigint, "FirstName" text, "LastName" text) LANGUAGE sql AS $$
    SELECT p."Parent_User_Id", u."FirstName", u."LastName"
    FROM "Person" p
    JOIN "Users" u ON u."Id" = p."Parent_User_Id"
    WHERE p."GuestType" = 2
      AND p."User_Id" = "spGetCompParentName"."UserId"
      AND p."Event_Id" = "spGetCompParentName"."EventId"
    ORDER BY p."GuestId";
$$;

-- The guests of the group in the event that the user added.
CREATE OR REPLACE FUNCTION "spGetGroupUserAddByUser"("GroupId" bigint, "EventId" bigint, "UserId" bigint)
RETURNS TABLE ("User_Id" bigint, "FirstName" text, "LastName" text) LANGUAGE sql AS $$
    SELECT g."User_Id", u."FirstName", u."LastName"
    FROM "Guest" g
    JOIN "Users" u ON u."Id" = g."User_Id"
    WHERE g."Group_Id" = "spGetGroupUserAddByUser"."GroupId"
      AND g."Event_Id" = "spGetGroupUserAddByUser"."EventId"
      AND g."Added_By" = "spGetGroupUserAddByUser"."UserId"
    ORDER BY g."Id";
$$;

-- The groups the user may use in the event, with how many guests the user may add to each.
CREATE OR REPLACE FUNCTION "spGetUserGroupAccess"("UserId" bigint, "EventId" bigint)
RETURNS TABLE ("id" bigint, "Guest_Group" text, "AllowedCount" integer) LANGUAGE sql AS $$
    SELECT gg."Id", gg."Guest_Group", ga."AllowedCount"
    FROM "GroupAccess" ga
    JOIN "GuestGroup" gg ON gg."Id" = ga."Group_Id"
    WHERE ga."User_Id" = "spGetUserGroupAccess"."UserId"
      AND ga."Event_Id" = "spGetUserGroupAccess"."EventId"
    ORDER BY gg."Id";
$$;

-- The master groups (those offered to every event).
CREATE OR REPLACE FUNCTION "spGetUserGroupMaster"()
RETURNS TABLE ("id" bigint, "Guest_Group" text) LANGUAGE sql AS $$
    SELECT gg."Id", gg."Guest_Group" FROM "GuestGroup" gg
    WHERE gg."Event_Id" IS NULL
    ORDER BY gg."Id";
$$;

-- The name of a group usable in the event (a master group or one of the event's own).
CREATE OR REPLACE FUNCTION "spGetGroupName"("GroupId" bigint, "EventId" bigint)
RETURNS TABLE ("Guest_Group" text) LANGUAGE sql AS $$
    SELECT gg."Guest_Group" FROM "GuestGroup" gg
    WHERE gg."Id" = "spGetGroupName"."GroupId"
      AND (gg."Event_Id" IS NULL OR gg."Event_Id" = "spGetGroupName"."EventId");
$$;

-- The id of the group with that name usable in the event; the event's own group comes before a
-- master group of the same name.
CREATE OR REPLACE FUNCTION "spGetEventGroupIdByGroupName"("EventId" bigint, "GroupName" text)
RETURNS TABLE ("id" bigint) LANGUAGE sql AS $$
    SELECT gg."Id" FROM "GuestGroup" gg
    WHERE gg."Guest_Group" = "spGetEventGroupIdByGroupName"."GroupName"
      AND (gg."Event_Id" IS NULL OR gg."Event_Id" = "spGetEventGroupIdByGroupName"."EventId")
    ORDER BY gg."Event_Id" IS NULL, gg."Id"
    LIMIT 1;
$$;

-- The user's role in the event (4 = planner); no row when the user has none.
CREATE OR REPLACE FUNCTION "spGetUserEventRole"("UserId" bigint, "EventId" bigint)
RETURNS TABLE ("Role_Id" integer) LANGUAGE sql AS $$
    SELECT r."Role_Id" FROM "EventRole" r
    WHERE r."User_Id" = "spGetUserEventRole"."UserId" AND r."Event_Id" = "spGetUserEventRole"."EventId"
    ORDER BY r."Id" LIMIT 1;
$$;

-- A row when the person @GuestId (a user id) is, in the event, someone the user added (a guest
-- of the user's or a companion of one) or a companion of the user.
CREATE OR REPLACE FUNCTION "spCheckUserMyGuestOrComp"("GuestId" bigint, "EventId" bigint, "UserId" bigint)
RETURNS TABLE ("User_Id" bigint) LANGUAGE sql AS $$
    SELECT p."User_Id" FROM "Person" p
    WHERE p."User_Id" = "spCheckUserMyGuestOrComp"."GuestId"
      AND p."Event_Id" = "spCheckUserMyGuestOrComp"."EventId"
      AND (p."Added_By" = "spCheckUserMyGuestOrComp"."UserId"
           OR p."Parent_User_Id" = "spCheckUserMyGuestOrComp"."UserId");
$$;

-- Guest.Guest ---------------------------------------------------------------------------------

-- Every guest row (type 1) and companion row (type 2) of the user. The caller keeps the last row,
-- so companion rows come first and guest rows last: a user who is a guest is taken as a guest.
CREATE OR REPLACE FUNCTION "spGetGuestIdAndType"("UserId" bigint)
RETURNS TABLE ("GuestId" bigint, "GuestType" integer) LANGUAGE sql AS $$
    SELECT p."GuestId", p."GuestType" FROM "Person" p
    WHERE p."User_Id" = "spGetGuestIdAndType"."UserId"
    ORDER BY p."GuestType" DESC, p."GuestId";
$$;

-- The name of a guest (type 1) or companion (type 2) by its row id.
CREATE OR REPLACE FUNCTION "spGetUserName"("GuestId" bigint, "GuestType" integer)
RETURNS TABLE ("FirstName" text, "LastName" text) LANGUAGE sql AS $$
    SELECT u."FirstName", u."LastName" FROM "Person" p
    JOIN "Users" u ON u."Id" = p."User_Id"
    WHERE p."GuestId" = "spGetUserName"."GuestId" AND p."GuestType" = "spGetUserName"."GuestType";
$$;

-- The companions attending the occasion of the guest @GuestId (a "Guest"."Id"; its user's guest
-- row in @EventId is used, so a row of another event still works). None for a companion.
CREATE OR REPLACE FUNCTION "spGetGuestAttCompanions"("GuestId" bigint, "EventId" bigint, "OccId" bigint,
                                                     "GuestType" integer)
RETURNS TABLE ("UserId" bigint, "AdultStatus" integer) LANGUAGE sql AS $$
    SELECT a."User_Id", a."AdultStatus" FROM "Attendee" a
    WHERE "spGetGuestAttCompanions"."GuestType" = 1
      AND a."GuestType" = 2
      AND a."Occ_Id" = "spGetGuestAttCompanions"."OccId"
      AND a."Event_Id" = "spGetGuestAttCompanions"."EventId"
      AND a."Parent_User_Id" = (SELECT g."User_Id" FROM "Guest" g
                                WHERE g."Id" = "spGetGuestAttCompanions"."GuestId")
    ORDER BY a."GuestId";
$$;

-- As spGetGuestAttCompanions, within the group.
CREATE OR REPLACE FUNCTION "spGetAllGuestGroupUserCompanion"("OccId" bigint, "EventId" bigint,
                                                             "GroupId" bigint, "GuestId" bigint,
                                                             "GuestType" integer)
RETURNS TABLE ("UserId" bigint, "AdultStatus" integer) LANGUAGE sql AS $$
    SELECT a."User_Id", a."AdultStatus" FROM "Attendee" a
    WHERE "spGetAllGuestGroupUserCompanion"."GuestType" = 1
      AND a."GuestType" = 2
      AND a."Occ_Id" = "spGetAllGuestGroupUserCompanion"."OccId"
      AND a."Event_Id" = "spGetAllGuestGroupUserCompanion"."EventId"
      AND a."Group_Id" = "spGetAllGuestGroupUserCompanion"."GroupId"
      AND a."Parent_User_Id" = (SELECT g."User_Id" FROM "Guest" g
                                WHERE g."Id" = "spGetAllGuestGroupUserCompanion"."GuestId")
    ORDER BY a."GuestId";
$$;

-- The group's guests (no companions) attending the occasion that the user added.
CREATE OR REPLACE FUNCTION "spGetAllGuestGroupUserId"("OccId" bigint, "EventId" bigint,
                                                      "GroupId" bigint, "UserId" bigint)
RETURNS TABLE ("UserId" bigint, "AdultStatus" integer) LANGUAGE sql AS $$
    SELECT a."User_Id", a."AdultStatus" FROM "Attendee" a
    WHERE a."GuestType" = 1
      AND a."Occ_Id" = "spGetAllGuestGroupUserId"."OccId"
      AND a."Event_Id" = "spGetAllGuestGroupUserId"."EventId"
      AND a."Group_Id" = "spGetAllGuestGroupUserId"."GroupId"
      AND a."Added_By" = "spGetAllGuestGroupUserId"."UserId"
    ORDER BY a."GuestId";
$$;

-- The group's guests (no companions) attending the occasion.
CREATE OR REPLACE FUNCTION "spGetAllGuestGroupWiseWithOutComp"("OccId" bigint, "EventId" bigint,
                                                               "GroupId" bigint)
RETURNS TABLE ("UserId" bigint, "AdultStatus" integer) LANGUAGE sql AS $$
    SELECT a."User_Id", a."AdultStatus" FROM "Attendee" a
    WHERE a."GuestType" = 1
      AND a."Occ_Id" = "spGetAllGuestGroupWiseWithOutComp"."OccId"
      AND a."Event_Id" = "spGetAllGuestGroupWiseWithOutComp"."EventId"
      AND a."Group_Id" = "spGetAllGuestGroupWiseWithOutComp"."GroupId"
    ORDER BY a."GuestId";
$$;

-- The event's guests (no companions) attending the occasion.
CREATE OR REPLACE FUNCTION "spGetAllGuestWithOutComp"("OccId" bigint, "EventId" bigint)
RETURNS TABLE ("UserId" bigint, "AdultStatus" integer) LANGUAGE sql AS $$
    SELECT a."User_Id", a."AdultStatus" FROM "Attendee" a
    WHERE a."GuestType" = 1
      AND a."Occ_Id" = "spGetAllGuestWithOutComp"."OccId"
      AND a."Event_Id" = "spGetAllGuestWithOutComp"."EventId"
    ORDER BY a."GuestId";
$$;
