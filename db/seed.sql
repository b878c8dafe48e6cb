-- pagebuilder sample site: every row the code looks up by a fixed id, title or name, and one sub-home section.
CREATE FUNCTION pg_temp.blank() RETURNS bytea AS $$
    SELECT decode('89504e470d0a1a0a0000000d4948445200000001000000010802000000907753de0000000c49444154789c63f8ffff3f0005fe02fe0def46b80000000049454e44ae426082', 'hex')
$$ LANGUAGE sql;

INSERT INTO dbo."Authors" ("Id", "FirstName", "LastName", "Summary") VALUES
    (1, 'Facebook', 'Pixel', '<!-- Facebook pixel --><script>window.fbPixelId = "000000000000000";</script>'),
    (2, 'Google', 'Analytics', '<!-- Google Analytics --><script>window.gaMeasurementId = "G-0000000000";</script>'),
    (3, 'Slide', NULL, '1'),
    (4, 'Api', 'api-password', NULL);

INSERT INTO dbo."Users" ("Id", "Username", "Password", "IsActive", "Area1", "Area2", "Restriction1", "Restriction2",
    "IsOnMaintenanceMode", "MaintenanceModeTitle", "MaintenanceModeMessage", "MaintenanceModeBgColor") VALUES
    (1, 'admin', 'pagebuilder', 1, 'Full Access', 'Full Access', 'Full Access', 'Full Access',
        false, 'Down for maintenance', 'We will be back soon.', '#336699'),
    (2, 'editor', 'editor', 1, 'Pages', 'Pages', 'None', 'None', false, NULL, NULL, NULL);

INSERT INTO dbo."Pages" ("Id", "Title", "Summary", "ShowSum", "Created", "MetaDescription", "MetaKeywords", "Publish",
    "SidenavId", "SubContent", "menuitems", "Password") VALUES
    (12, 'Team', 'The people who care for you.', 1, '2024-01-10', 'Our team', 'team, staff', 1, 990,
        'Doctors_ONC_<p>Our doctors work in every clinic.</p>_TWC_', '0', NULL),
    (15, 'About Us', 'Who we are.', 1, '2024-01-10', 'About the clinic', 'about, clinic', 1, 2,
        'Who we are_ONC_<p>A community clinic since 1950.</p>_TWC_Our mission_ONC_<p>Care for everyone.</p>_TWC_', '0', 'welcome15'),
    (17, 'Our History', 'Seventy years of care.', 1, '2024-01-10', 'About the clinic', 'about, clinic', 1, 20,
        'Beginnings_ONC_<p>It started with one doctor.</p>_TWC_', '0', 'history17'),
    (18, 'Leadership', 'The board and the directors.', 1, '2024-01-10', NULL, NULL, 1, 20,
        'Board_ONC_<p>Seven members.</p>_TWC_', '0', NULL),
    (20, 'Primary Care', 'Family doctors.', 1, '2024-01-10', 'Primary care', 'primary, care', 1, 16,
        'Family medicine_ONC_<p>Checkups for all ages.</p>_TWC_', '0', NULL),
    (21, 'Urgent Care', 'Walk in, seven days a week.', 1, '2024-01-10', 'Urgent care', 'urgent, care', 1, 23,
        'Hours_ONC_<p>8am to 8pm.</p>_TWC_', '0', NULL),
    (30, 'Privacy Policy', 'How we keep your data.', 0, '2024-01-10', 'Privacy', 'privacy', 1, 980,
        'Your data_ONC_<p>We never sell it.</p>_TWC_', '0', NULL),
    (44, 'Careers', 'Work with us.', 1, '2024-01-10', 'About the clinic', 'about, clinic', 1, 20,
        'Open positions_ONC_<p>Nurses and receptionists.</p>_TWC_', '0', 'abcd'),
    (53, 'Telemedicine', 'See a doctor from home.', 1, '2024-01-10', 'Telemedicine', 'telemedicine', 1, 1,
        'How it works_ONC_<p>Book, call, done.</p>_TWC_', '0', NULL),
    (57, 'Take advantage of PririDex''s iSelectMD - Telemedicine, available 24 hours a day', 'Day and night.', 1, '2024-01-10',
        'Telemedicine', 'telemedicine', 1, 67, 'Always open_ONC_<p>Any hour, any day.</p>_TWC_', '0', NULL),
    (62, 'Virtual Visits FAQ', 'Questions and answers.', 1, '2024-01-10', 'Telemedicine', 'telemedicine', 1, 67,
        'Do I need a camera?_ONC_<p>A phone is enough.</p>_TWC_', '0', NULL),
    (63, 'Video Visit Equipment', 'What you need at home.', 1, '2024-01-10', 'Telemedicine', 'telemedicine', 1, 69,
        'Devices_ONC_<p>A phone or a laptop.</p>_TWC_', '0', NULL),
    (70, 'Pediatrics', 'Care for children.', 1, '2024-01-10', 'Pediatrics', 'pediatrics', 1, 2, '', '0', NULL),
    (71, 'Pediatric Clinics', 'Where to find us.', 1, '2024-01-10', 'Pediatrics', 'pediatrics', 1, 1003,
        'Clinics_ONC_<p>Two clinics in town.</p>_TWC_', '0', NULL);

INSERT INTO dbo."PageContents" ("PageId", "SortOrder", "Enable", "Title", "SubContent") VALUES
    (15, 0, true, 'Who we are', '<p>A community clinic since 1950.</p>'),
    (15, 1, true, 'Our mission', '<p>Care for everyone.</p>'),
    (17, 0, true, 'Beginnings', '<p>It started with one doctor.</p>');

INSERT INTO dbo."Pdfs" ("Id", "Title", "Summary", "Created", "Publish", "Img", "FileName", "IsExternal", "ExLink") VALUES
    (1, 'Patient Guide', 'What to bring to your visit.', '2024-01-10', 1, pg_temp.blank(), 'patient-guide.pdf', 0,
        '/Content/PdfFiles/patient-guide.pdf'),
    (2, 'Annual Report', 'Our year in numbers.', '2024-01-10', 1, pg_temp.blank(), NULL, 1, 'https://example.org/annual-report.pdf');

INSERT INTO dbo."Extlinks" ("Id", "Title", "UrlLink", "Img", "IsExternal", "Icon", "Color", "Alignment", "BannerColor",
    "ImagePercentage", "NavbarId", "MenugroupId") VALUES
    (1, 'Favicon', '/', pg_temp.blank(), 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (2, 'Company Logo', '/', pg_temp.blank(), 0, NULL, NULL, 1, NULL, 100, 990, NULL),
    (3, 'Footer Logo', '/', pg_temp.blank(), 0, NULL, NULL, NULL, '#003366', 100, NULL, NULL),
    (4, 'Quick Links Logo', '/', pg_temp.blank(), 0, NULL, NULL, NULL, NULL, 80, NULL, NULL),
    (5, 'Patient Portal', 'https://portal.example.org', pg_temp.blank(), 1, NULL, '#0b5ca8', NULL, NULL, NULL, 990, NULL),
    (6, 'Facebook', 'https://www.facebook.com/example', pg_temp.blank(), 1, 'fa-facebook', NULL, NULL, NULL, NULL, 991, NULL),
    (7, 'Health Library', 'https://library.example.org', pg_temp.blank(), 1, NULL, NULL, NULL, NULL, NULL, 2, NULL),
    (8, 'Hero Image', '/', pg_temp.blank(), 0, NULL, NULL, 2, NULL, 100, 990, NULL),
    (9, 'Find a Doctor', 'https://doctors.example.org', pg_temp.blank(), 1, NULL, NULL, NULL, NULL, NULL, 16, NULL),
    (20, 'Company Logo', '/', pg_temp.blank(), 0, NULL, NULL, 2, NULL, 100, 1004, 70),
    (21, 'Footer Logo', '/', pg_temp.blank(), NULL, NULL, NULL, NULL, '#003366', 100, NULL, 70),
    (22, 'Favicon', '/', pg_temp.blank(), NULL, NULL, NULL, NULL, NULL, NULL, NULL, 70),
    (23, 'Quick Links Logo', '/', pg_temp.blank(), NULL, NULL, NULL, NULL, NULL, 80, NULL, 70),
    (24, 'Hero Image', '/', pg_temp.blank(), 1, NULL, NULL, 2, NULL, 100, 1004, 70),
    (25, 'Home Logo', '/', pg_temp.blank(), 0, NULL, NULL, 2, NULL, NULL, 1010, 70),
    (888, 'Hero Image Template', '/', pg_temp.blank(), 1, NULL, NULL, 2, NULL, 100, NULL, NULL),
    (999, 'Logo Template', '/', pg_temp.blank(), 0, NULL, NULL, 2, NULL, 100, NULL, NULL);

INSERT INTO dbo."Modals" ("Id", "Title", "Summary", "Maintext", "Hours", "Phone", "Email", "Google", "NavbarId", "Img", "MenugroupId") VALUES
    (1, 'Intro Timer', NULL, '5', NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (2, 'FadeSec', NULL, '2', NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (3, 'Homepage Contents', NULL, 'clinic, health, care@A sample community clinic', NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (4, 'Homepage Tiles', NULL, NULL, NULL, NULL, NULL, NULL, 1, NULL, NULL),
    (5, 'Quick Links', NULL, NULL, NULL, NULL, NULL, NULL, 1, NULL, NULL),
    (10, 'Locations', NULL, NULL, NULL, NULL, NULL, NULL, 980, NULL, NULL),
    (11, 'Contacts', NULL, NULL, NULL, NULL, NULL, NULL, 980, NULL, NULL),
    (12, 'Emails', NULL, NULL, NULL, NULL, 'info@example.org, appointments@example.org, billing@example.org, sys_webmaster@example.org',
        NULL, 980, NULL, NULL),
    (13, 'Main Campus', '1 Main Street', 'Parking behind the building', '8am,5pm,Open,8am,5pm,Open,8am,5pm,Open,8am,5pm,Open,8am,5pm,Open',
        '555-0100,Front desk', 'campus@example.org', 'https://maps.example.org/main-campus', 982, NULL, NULL),
    (14, 'Appointments', 'Call to book a visit', NULL, NULL, '555-0101,Appointments', 'appointments@example.org', NULL, 983, NULL, NULL),
    (18, 'Homepage Carousel', NULL, 'Welcome@Caring for our community', NULL, NULL, NULL, 'Learn more', NULL, pg_temp.blank(), NULL),
    (20, 'Find Care', 'Services near you', 'Primary Care, Urgent Care', NULL, NULL, NULL, NULL, 2, pg_temp.blank(), NULL),
    (21, 'Homepage Carousel', NULL, 'Open every day@Urgent care from 8am to 8pm', NULL, NULL, NULL, 'Find us', NULL, pg_temp.blank(), NULL),
    (31, 'Quick Links', NULL, NULL, NULL, NULL, NULL, NULL, 1, NULL, 1001),
    (32, 'Homepage Tiles', NULL, NULL, NULL, NULL, NULL, NULL, 1, NULL, 1001),
    (33, 'Homepage Carousel', NULL, 'new entry@new entry text', NULL, NULL, NULL, 'Learn more', 1004, NULL, 1001),
    (34, 'Locations', NULL, NULL, NULL, NULL, NULL, NULL, 1013, NULL, NULL),
    (35, 'Contacts', NULL, NULL, NULL, NULL, NULL, NULL, 1013, NULL, NULL),
    (36, 'Emails', NULL, NULL, NULL, NULL, 'info@example.org, appointments@example.org, billing@example.org, sys_webmaster@example.org',
        NULL, 1013, NULL, NULL);

INSERT INTO dbo."Menugroups" ("Id", "Name", "PageId", "ParentId", "IsParent", "Type", "ExtlinkId", "PdfId", "ModalId",
    "SortOrder", "Enb", "SubHome", "SubHomeMain") VALUES
    (1, 'Quick Links', 0, NULL, 1, 4, NULL, NULL, 5, 1, 1, 0, 0),
    (2, 'Homepage Tiles', 0, NULL, 1, 4, NULL, NULL, 4, 2, 1, 0, 0),
    (16, 'Services', 0, NULL, 1, 4, NULL, NULL, NULL, 3, 1, 0, 0),
    (980, 'Footer', 0, NULL, 1, 4, NULL, NULL, 4, 4, 1, 0, 0),
    (990, 'Header', 0, NULL, 1, 4, NULL, NULL, 4, 5, 1, 0, 0),
    (10, 'Team', 12, 990, 0, 1, NULL, NULL, NULL, 1, 1, 0, 0),
    (11, 'Patient Portal', 0, 990, 0, 3, 5, NULL, NULL, 2, 1, 0, 0),
    (992, 'Hero Image', 0, 990, 0, 3, 8, NULL, NULL, 8, 1, 0, 0),
    (991, 'Header Icons', 0, 990, 1, 4, NULL, NULL, NULL, 9, 1, 0, 0),
    (993, 'Facebook', 0, 991, 0, 3, 6, NULL, NULL, 1, 1, 0, 0),
    (67, 'Telemedicine', 53, 1, 1, 1, NULL, NULL, NULL, 1, 1, 0, 0),
    (68, 'Take advantage of PririDex''s iSelectMD - Telemedicine, available 24 hours a day', 57, 67, 0, 1, NULL, NULL, NULL, 1, 1, 0, 0),
    (69, 'Virtual Visits FAQ', 62, 67, 1, 1, NULL, NULL, NULL, 2, 1, 0, 0),
    (75, 'Video Visit Equipment', 63, 69, 0, 1, NULL, NULL, NULL, 1, 1, 0, 0),
    (4, 'Patient Guide', 0, 1, 0, 2, NULL, 1, NULL, 2, 1, 0, 0),
    (5, 'Patient Portal', 0, 1, 0, 3, 5, NULL, NULL, 3, 1, 0, 0),
    (20, 'About Us', 15, 2, 1, 1, NULL, NULL, NULL, 1, 1, 0, 0),
    (30, 'Our History', 17, 20, 0, 1, NULL, NULL, NULL, 1, 1, 0, 0),
    (31, 'Leadership', 18, 20, 0, 1, NULL, NULL, NULL, 2, 1, 0, 0),
    (32, 'Careers', 44, 20, 0, 1, NULL, NULL, NULL, 3, 1, 0, 0),
    (21, 'Annual Report', 0, 2, 0, 2, NULL, 2, NULL, 2, 1, 0, 0),
    (22, 'Health Library', 0, 2, 0, 3, 7, NULL, NULL, 3, 1, 0, 0),
    (23, 'Find Care', 0, 2, 1, 4, NULL, NULL, 20, 4, 1, 0, 0),
    (24, 'Urgent Care', 21, 23, 0, 1, NULL, NULL, NULL, 1, 1, 0, 0),
    (40, 'Primary Care', 20, 16, 0, 1, NULL, NULL, NULL, 1, 1, 0, 0),
    (41, 'Find a Doctor', 0, 16, 0, 3, 9, NULL, NULL, 2, 1, 0, 0),
    (981, 'Privacy Policy', 30, 980, 0, 1, NULL, NULL, NULL, 1, 1, 0, 0),
    (982, 'Locations', 0, 980, 1, 4, NULL, NULL, 10, 2, 1, 0, 0),
    (985, 'Main Campus', 0, 982, 0, 4, NULL, NULL, 13, 1, 1, 0, 0),
    (983, 'Contacts', 0, 980, 1, 4, NULL, NULL, 11, 3, 1, 0, 0),
    (986, 'Appointments', 0, 983, 0, 4, NULL, NULL, 14, 1, 1, 0, 0),
    (984, 'Emails', 0, 980, 0, 4, NULL, NULL, 12, 4, 1, 0, 0),
    (1001, 'Pediatrics', 70, 2, 0, 1, NULL, NULL, NULL, 5, 1, 1, 70),
    (1002, 'Quick Links', 0, 1001, 1, 4, NULL, NULL, 31, 1, 1, 0, 70),
    (1003, 'Homepage Tiles', 0, 1001, 1, 4, NULL, NULL, 32, 2, 1, 0, 70),
    (1004, 'Header', 0, 1001, 1, 4, NULL, NULL, 32, 3, 1, 0, 70),
    (1005, 'Company Logo', 0, 1004, 0, 3, 20, NULL, NULL, 1, 1, 0, 70),
    (1006, 'Footer Logo', NULL, 1005, 0, 3, 21, NULL, NULL, 1, 1, 0, 70),
    (1007, 'Favicon', NULL, 1005, 0, 3, 22, NULL, NULL, 2, 1, 0, 70),
    (1008, 'Quick Links Logo', NULL, 1005, 0, 3, 23, NULL, NULL, 3, 1, 0, 70),
    (1009, 'Hero Image', 0, 1004, 0, 3, 24, NULL, NULL, 2, 1, 0, 70),
    (1010, 'Header Icons', 0, 1004, 0, 4, NULL, NULL, NULL, 3, 1, 0, 70),
    (1011, 'Home Logo', 0, 1010, 0, 3, 25, NULL, NULL, 0, 1, 0, 70),
    (1012, 'Homepage Intro', 0, 1004, 0, 4, NULL, NULL, 33, 4, 1, 0, 70),
    (1013, 'Footer', 0, 1001, 1, 4, NULL, NULL, 32, 4, 1, 0, 70),
    (1014, 'Locations', 0, 1013, 0, 4, NULL, NULL, 34, 1, 1, 70, 70),
    (1015, 'Contacts', 0, 1013, 0, 4, NULL, NULL, 35, 2, 1, 70, 70),
    (1016, 'Emails', 0, 1013, 0, 4, NULL, NULL, 36, 3, 1, 70, 70),
    (1017, 'Pediatric Clinics', 71, 1003, 0, 1, NULL, NULL, NULL, 1, 1, 0, 70),
    (1018, 'Patient Guide', 0, 1002, 0, 2, NULL, 1, NULL, 1, 1, 0, 70);

INSERT INTO dbo."Feeds" ("Id", "Title", "Contents", "EnableFeed", "TwitterUrl", "HomeUrl", "Created", "Img", "Enb") VALUES
    (1, 'Clinic news', 'The new urgent care opens in May.', 'Home', NULL, '/', '2024-01-10', pg_temp.blank(), 1),
    (2, 'Follow us', 'Daily health tips.', 'Twitter', 'https://twitter.com/example', '/', '2024-01-10', pg_temp.blank(), 1);

SELECT setval(pg_get_serial_sequence('dbo."Pages"', 'Id'), (SELECT max("Id") FROM dbo."Pages"));
SELECT setval(pg_get_serial_sequence('dbo."PageContents"', 'Id'), (SELECT max("Id") FROM dbo."PageContents"));
SELECT setval(pg_get_serial_sequence('dbo."Pdfs"', 'Id'), (SELECT max("Id") FROM dbo."Pdfs"));
SELECT setval(pg_get_serial_sequence('dbo."Extlinks"', 'Id'), (SELECT max("Id") FROM dbo."Extlinks"));
SELECT setval(pg_get_serial_sequence('dbo."Modals"', 'Id'), (SELECT max("Id") FROM dbo."Modals"));
SELECT setval(pg_get_serial_sequence('dbo."Menugroups"', 'Id'), (SELECT max("Id") FROM dbo."Menugroups"));
SELECT setval(pg_get_serial_sequence('dbo."Authors"', 'Id'), (SELECT max("Id") FROM dbo."Authors"));
SELECT setval(pg_get_serial_sequence('dbo."Feeds"', 'Id'), (SELECT max("Id") FROM dbo."Feeds"));
SELECT setval(pg_get_serial_sequence('dbo."Users"', 'Id'), (SELECT max("Id") FROM dbo."Users"));
