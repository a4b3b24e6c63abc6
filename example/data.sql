-- The example's data set: one event with one occasion and one group, a planner, and four guest
-- parties (guests and their companions, of mixed AdultStatus: 1 Adult, 2 Kid, 3 Baby), one of them
-- larger than a table of four.
INSERT INTO "Users" ("Id", "FirstName", "LastName", "User_Token") VALUES
    (1, 'Paula', 'Planner', 'tok-1'),
    (2, 'Anna', 'Adams', NULL), (3, 'Ben', 'Adams', NULL), (4, 'Cara', 'Adams', NULL),
    (5, 'David', 'Brown', NULL),
    (6, 'Eva', 'Clark', NULL), (7, 'Finn', 'Clark', NULL), (8, 'Gina', 'Clark', NULL),
    (9, 'Hugo', 'Clark', NULL), (10, 'Iris', 'Clark', NULL),
    (11, 'Jack', 'Dunn', NULL), (12, 'Kim', 'Dunn', NULL);
INSERT INTO "Event" ("Id", "Event_Name") VALUES (1, 'Summer Wedding');
INSERT INTO "Occasion" ("Id", "Event_Id", "Occ_Name", "Occ_Date", "Occ_Time") VALUES
    (1, 1, 'Dinner', '2027-06-12', '19:00');
INSERT INTO "GuestGroup" ("Id", "Guest_Group", "Event_Id") VALUES (1, 'Family', 1);
INSERT INTO "EventRole" ("Event_Id", "User_Id", "Role_Id") VALUES (1, 1, 4);
INSERT INTO "TableType" ("Id", "Table_Type") VALUES (1, 'Round');
INSERT INTO "Guest" ("Id", "Event_Id", "User_Id", "Group_Id", "Added_By", "AdultStatus") VALUES
    (1, 1, 2, 1, 1, 1), (2, 1, 5, 1, 1, 1), (3, 1, 6, 1, 1, 1), (4, 1, 11, 1, 1, 1);
INSERT INTO "Companion" ("Guest_Id", "User_Id", "AdultStatus") VALUES
    (1, 3, 2), (1, 4, 1),
    (3, 7, 1), (3, 8, 2), (3, 9, 2), (3, 10, 3),
    (4, 12, 3);
INSERT INTO "OccAttendance" ("Occ_Id", "User_Id") SELECT 1, "Id" FROM "Users" WHERE "Id" > 1;
