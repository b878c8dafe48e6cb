-- pagebuilder schema: the tables that pbwebEnt (src/Model) maps to, as Entity Framework names them.
DROP SCHEMA IF EXISTS dbo CASCADE;
CREATE SCHEMA dbo;

CREATE TABLE dbo."Pages" (
    "Id" serial PRIMARY KEY,
    "Title" text,
    "Summary" text,
    "ShowSum" int4,
    "Maintext" text,
    "Created" timestamp,
    "MetaDescription" text,
    "MetaKeywords" text,
    "Publish" int4,
    "AuthorId" int4,
    "ImageId" int4,
    "NavbarId" int4,
    "SidenavId" int4,
    "Img" bytea,
    "ImgHome" bytea,
    "Icon" text,
    "PageUrl" text,
    "SubContent" text,
    "menuitems" text,
    "Password" text,
    "Discriminator" text NOT NULL DEFAULT 'Page'
);

CREATE TABLE dbo."PageContents" (
    "Id" serial PRIMARY KEY,
    "PageId" int4,
    "SortOrder" int4,
    "Enable" bool,
    "Title" text,
    "SubContent" text
);

CREATE TABLE dbo."Menugroups" (
    "Id" serial PRIMARY KEY,
    "Name" text,
    "PageId" int4,
    "ParentId" int4,
    "IsParent" int4,
    "Type" int4,
    "ExtlinkId" int4,
    "PdfId" int4,
    "ModalId" int4,
    "SortOrder" int4,
    "Enb" int4,
    "SubHome" int4 NOT NULL DEFAULT 0,
    "SubHomeMain" int4
);

CREATE TABLE dbo."Modals" (
    "Id" serial PRIMARY KEY,
    "Title" text,
    "Summary" text,
    "Maintext" text,
    "Hours" text,
    "Phone" text,
    "Email" text,
    "Google" text,
    "NavbarId" int4,
    "Img" bytea,
    "Icon" text,
    "MenugroupId" int4,
    "Discriminator" text NOT NULL DEFAULT 'Modal'
);

CREATE TABLE dbo."Extlinks" (
    "Id" serial PRIMARY KEY,
    "Title" text,
    "UrlLink" text,
    "Created" timestamp,
    "Author" text,
    "ImageId" int4,
    "NavbarId" int4,
    "Img" bytea,
    "IsExternal" int4,
    "Icon" text,
    "Color" text,
    "Alignment" int4,
    "BannerColor" text,
    "ImagePercentage" int4,
    "MenugroupId" int4,
    "Discriminator" text NOT NULL DEFAULT 'Extlink'
);

CREATE TABLE dbo."Pdfs" (
    "Id" serial PRIMARY KEY,
    "Title" text,
    "Summary" text,
    "Created" timestamp,
    "Publish" int4,
    "Img" bytea,
    "FileName" text,
    "NavbarId" int4,
    "IsExternal" int4,
    "ExLink" text,
    "Discriminator" text NOT NULL DEFAULT 'Pdf'
);

CREATE TABLE dbo."Authors" (
    "Id" serial PRIMARY KEY,
    "FirstName" text,
    "LastName" text,
    "Position" text,
    "Summary" text,
    "Biography" text,
    "Created" timestamp,
    "ImageId" int4,
    "Email" text,
    "Phone" text,
    "Img" bytea
);

CREATE TABLE dbo."Feeds" (
    "Id" serial PRIMARY KEY,
    "Title" text,
    "Contents" text,
    "EnableFeed" text,
    "TwitterUrl" text,
    "HomeUrl" text,
    "Created" timestamp,
    "ImageId" int4,
    "Img" bytea,
    "Enb" int4
);

CREATE TABLE dbo."Users" (
    "Id" serial PRIMARY KEY,
    "Username" text,
    "Password" text,
    "IsActive" int4,
    "Area1" text,
    "Area2" text,
    "Restriction1" text,
    "Restriction2" text,
    "IsOnMaintenanceMode" bool NOT NULL DEFAULT false,
    "MaintenanceModeTitle" text,
    "MaintenanceModeMessage" text,
    "MaintenanceModeBgColor" text,
    "MaintenanceModeBackgroundImage" bytea
);
