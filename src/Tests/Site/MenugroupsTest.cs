/*
 * End-to-end tests of the menu manager and the admin screens it links to. They are driven over
 * HTTP with a logged-in SiteClient and checked against the database and the public pages. Most
 * additions go through PostMenu, which posts the manager form with a menutype number that selects
 * what is created or changed; the test cases record which Type each number produces and which
 * fields it reads. New ids are predicted with NextId, which holds only while the id sequences sit
 * at the table maxima, as AdminPagesTest.RestartIds keeps them. Settings a test changes are set
 * back afterwards, mostly in finally blocks.
 */
using NUnit.Framework;
using pagebuilder.Controllers;
using pagebuilder.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using static solnovex.Tests.Site.SiteClient;

namespace solnovex.Tests.Site
{
    public class MenugroupsTest
    {
        private readonly SiteClient admin = new SiteClient(loggedIn: true);

        [Test]
        public void MenuManagerAddsAPageThatOpensAtItsAddress()
        {
            // The manager lists items with their ids, the user accounts and the maintenance
            // toggle.
            var manager = admin.Page("/Menugroups");
            StringAssert.Contains("About Us (20)", manager);
            StringAssert.Contains("<td>editor</td>", manager);
            StringAssert.Contains("name=\"isOnState\"", manager);
            // Requires only that these actions are among the form targets found; extra forms are
            // allowed.
            CollectionAssert.IsSubsetOf(new[] { "SaveAni", "SaveAniSubPage", "UpdateTextAni", "TrashAni", "UpdateAni", "UpdateFadeSec", "UpSlide", "UpdateAllMeta",
                "Sort", "Qlink", "ApiPassword", "ReplacePassword", "LockContent", "UnLockContent", "EnableLocking", "DisableLocking", "CheckPage", "UpdateRes1", "UpdateRes2" },
                Regex.Matches(manager, "action=\"/Menugroups/(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList());
            // The next page id is predicted, must already be in the form's hidden PageId field,
            // and is posted back as PageId.
            var pageId = NextId(db => db.Pages.Max(p => p.Id));
            StringAssert.Contains("name=\"PageId\" value=\"" + pageId + "\"", manager);

            // Menutype 6 adds a page item with one section under group 16.
            PostMenu(6, null, "menuparent", "16", "menuid", "16", "PageModel.Title", "Flu Shots", "PageModel.Summary", "Every autumn",
                "PageModel.Publish", "1", "subcontent", "When", "subcontent", "<html><p>October.</p></html>", "PageId", pageId.ToString());

            // An anonymous visitor sees the new page's title, its section text and a menu link to
            // the page itself.
            var page = new SiteClient().Page("/Offices/" + pageId);
            StringAssert.Contains("<h1>Flu Shots</h1>", page);
            StringAssert.Contains("<p>October.</p>", page);
            StringAssert.Contains("href=\"/Offices/" + pageId + "\">Flu Shots</a>", page);
        }

        /// <summary>
        /// Case values are the menutype, the form field that carries the name, the expected Type (1
        /// page, 2 PDF, 3 link, 4 modal, as AssertTarget reads them) and the upload fields to
        /// include.
        /// </summary>
        [TestCase(1, "Name", 1, "")]
        [TestCase(9, "Name", 1, "")]
        [TestCase(3, "PageModel.Title", 1, "fileImg")]
        [TestCase(4, "PdfModel.Title", 2, "filePdf,fileImg")]
        [TestCase(5, "ExtLinkModel.Title", 3, "LinkFileImg")]
        [TestCase(25, "ModalModel.Title", 4, "ModalFileImg")]
        [TestCase(28, "ModalModel.Title", 4, "ModalFileImg")]
        public void MenuTypesCreateATopMenuGroup(int menutype, string nameField, int type, string files)
        {
            var name = "Top " + menutype;
            // The same fields are posted for every case, together with the predicted next page,
            // link and modal ids.
            PostMenu(menutype, files, nameField, name, "PageId", NextId(db => db.Pages.Max(p => p.Id)).ToString(),
                "ElinkId", NextId(db => db.Extlinks.Max(e => e.Id)).ToString(), "ModalId", NextId(db => db.Modals.Max(m => m.Id)).ToString(),
                "subcontent", "Intro", "subcontent", "<html></html>", "PdfModel.ExLink", "/Content/PdfFiles/filePdf", "ModalPanelContent", "a,b",
                "ModalPanelContentSingle", "text");

            using (var db = new pbwebEnt())
            {
                var group = db.Menugroups.Single(m => m.Name == name);
                Assert.AreEqual(type, group.Type);
                // Each case yields a top-level group, with IsParent 1 and ParentId null.
                Assert.AreEqual(1, group.IsParent);
                Assert.IsNull(group.ParentId);
                // For menutypes 1 and 9 the group's target is not checked.
                if (menutype != 1 && menutype != 9)
                {
                    AssertTarget(db, group, name);
                }
            }
        }

        /// <summary>
        /// Case values are the menutype, the name field, the parent group id, the expected Type,
        /// one type-specific field with its value, and whether the name shows on the home page.
        /// </summary>
        [TestCase(2, "Name", "980", 1, "PageListId", "30", true)]
        [TestCase(7, "PdfModel.Title", "1", 2, "PdfModel.ExLink", "/Content/PdfFiles/UploadFile", true)]
        [TestCase(8, "ExtLinkModel.Title", "990", 3, "ExtLinkModel.UrlLink", "https://jobs.example.org", true)]
        [TestCase(26, "ModalModel.Title", "2", 4, "ModalPanelContentSingle", "Walk in", true)]
        [TestCase(27, "ModalModel.Title", "2", 4, "ModalPanelContent", "North,South", false)]
        [TestCase(31, "LocationTitle", "982", 4, "LocationHours", "9am,5pm", true)]
        [TestCase(32, "LocationTitle", "983", 4, "ConcactPhone", "555-0199", true)]
        public void MenuTypesAddAnItemUnderItsParent(int menutype, string nameField, string parent, int type, string field, string value, bool onHome)
        {
            var name = "Item " + menutype;
            PostMenu(menutype, "UploadFile,LinkFileImg,ModalFileImg", nameField, name, "menuparent", parent, "menuid", parent, field, value,
                "ElinkId", NextId(db => db.Extlinks.Max(e => e.Id)).ToString(), "ModalId", NextId(db => db.Modals.Max(m => m.Id)).ToString());

            using (var db = new pbwebEnt())
            {
                var group = db.Menugroups.Single(m => m.Name == name);
                Assert.AreEqual(type, group.Type);
                Assert.AreEqual(int.Parse(parent), group.ParentId);
                // Menutype 2 links the existing page 30 given as PageListId, so the target title
                // is that page's title rather than the posted name.
                AssertTarget(db, group, menutype == 2 ? "Privacy Policy" : name);
                if (menutype == 2)
                {
                    StringAssert.Contains("<h1>Privacy Policy</h1>", new SiteClient().Page("/Offices/" + group.PageId));
                }
            }
            // Only menutype 27 expects its item to be missing from the home page.
            Assert.AreEqual(onHome, new SiteClient().Page("/").Contains(">" + name + "<"));
        }

        [Test]
        public void RenameAndHomeMetaChangeTheirRows()
        {
            // Menutype 15 renames group 21, and menutype 30 stores the home meta in modal 3.
            PostMenu(15, null, "menuid", "21", "menuname", "Yearly Report");
            PostMenu(30, null, "ModalModel.Id", "3", "subcontent3", "kw", "subcontent1", "desc", "subcontent2", "Book now");
            using (var db = new pbwebEnt())
            {
                Assert.AreEqual("Yearly Report", db.Menugroups.Find(21).Name);
                var home = db.Modals.Find(3);
                // Maintext is subcontent3 and subcontent1 joined by '@', that is keywords then
                // description, and subcontent2 goes to Google.
                Assert.AreEqual("kw@desc", home.Maintext);
                Assert.AreEqual("Book now", home.Google);
            }
            // Restores the seeded home meta.
            PostMenu(30, null, "ModalModel.Id", "3", "subcontent3", "clinic, health, care", "subcontent1", "A sample community clinic", "subcontent2", "");
        }

        [Test]
        public void SubHomePageIsAddedWithItsWholeStructure()
        {
            var pageId = NextId(db => db.Pages.Max(p => p.Id));
            // Menutype 40 creates a section page whose own home is /SubHome/Index/{pageId}.
            PostMenu(40, "fileImg", "PageModel.Title", "Dental Care", "PageModel.Publish", "1", "menuparent", "2", "menuid", "2", "PageId", pageId.ToString());

            var section = new SiteClient().Page("/SubHome/Index/" + pageId);
            StringAssert.Contains("<strong>Dental Care</strong>", section);
            StringAssert.Contains("new entry text", section);
            string sectionItemId;
            using (var db = new pbwebEnt())
            {
                // The section's item is flagged SubHome 1 and gets four child groups, plus six
                // links whose MenugroupId equals the page id rather than the menu group id.
                var item = db.Menugroups.Single(m => m.PageId == pageId);
                sectionItemId = item.Id.ToString();
                Assert.AreEqual(1, item.SubHome);
                CollectionAssert.AreEquivalent(new[] { "Quick Links", "Homepage Tiles", "Header", "Footer" },
                    db.Menugroups.Where(m => m.ParentId == item.Id).Select(m => m.Name).ToList());
                Assert.AreEqual(6, db.Extlinks.Count(e => e.MenugroupId == pageId));
            }
            StringAssert.Contains("href=\"/SubHome/Index/" + pageId + "\">Dental Care</a>", new SiteClient().Page("/"));

            // A second section is nested under the first section's menu item.
            var innerId = NextId(db => db.Pages.Max(p => p.Id));
            PostMenu(40, "fileImg", "PageModel.Title", "Braces", "PageModel.Publish", "1", "menuparent", sectionItemId, "menuid", sectionItemId, "PageId", innerId.ToString());
            using (var db = new pbwebEnt())
            {
                // Three image links of the inner section are deleted before the section is shown.
                db.Extlinks.RemoveRange(db.Extlinks.Where(e => e.MenugroupId == innerId && (e.Title == "Company Logo" || e.Title == "Footer Logo" || e.Title == "Favicon")));
                db.SaveChanges();
            }
            var inner = new SiteClient().Page("/SubHome/Index/" + innerId);
            StringAssert.Contains("<strong>Braces</strong>", inner);
            // The inner section links back to the outer one through the outer page's address.
            StringAssert.Contains("/Offices/" + pageId + "'>Dental Care</a>", inner);
        }

        [Test]
        public void MenuItemIsDeletedWithItsChildrenAfterConfirming()
        {
            int groupId;
            using (var db = new pbwebEnt())
            {
                // A group with one child, so the test can see that deleting the group takes the
                // child too.
                var group = db.Menugroups.Add(new Menugroup { Name = "Old Group", IsParent = 1, Type = 1 });
                db.SaveChanges();
                db.Menugroups.Add(new Menugroup { Name = "Old Child", ParentId = group.Id, Type = 1 });
                db.SaveChanges();
                groupId = group.Id;
            }

            // GET asks for confirmation. POST deletes and returns to the manager with the posted
            // collapse state in the query.
            StringAssert.Contains("Delete the menu item \"Old Group\"?", admin.Page("/Menugroups/Delete/" + groupId));
            Assert.AreEqual("/Menugroups?collapsed=open", Location(admin.Post("/Menugroups/Delete/" + groupId, "menucollapse", "open")));
            using (var db = new pbwebEnt())
            {
                Assert.IsFalse(db.Menugroups.Any(m => m.Name == "Old Group" || m.Name == "Old Child"));
            }
        }

        [Test]
        public void MenuItemsAreMovedAndReordered()
        {
            int id;
            using (var db = new pbwebEnt())
            {
                var group = db.Menugroups.Add(new Menugroup { Name = "Moving", IsParent = 0, Type = 1, ParentId = 2 });
                db.SaveChanges();
                id = group.Id;
            }

            // Sort moves the item under 1003 with order 9 and SubHomeMain 70. Sort2 then moves it
            // under 16 with order 3, and SubHomeMain stays 70; both answer true.
            Assert.AreEqual("true", admin.Page("/Menugroups/Sort?id=" + id + "&sortid=9&pd=1003"));
            AssertPlace(id, 1003, 9, 70);
            Assert.AreEqual("true", admin.Page("/Menugroups/Sort2?id=" + id + "&sortid=3&pd=16"));
            AssertPlace(id, 16, 3, 70);
        }

        [Test]
        public void CarouselSlidesAndTimersAreSaved()
        {
            // SaveAni returns the new modal id as text and stores a and b joined by '@'.
            var slide = admin.Page("/Menugroups/SaveAni?a=Flu+season&b=Book+a+shot&c=Now");
            Assert.AreEqual("Flu season@Book a shot", Modal(int.Parse(slide)).Maintext);
            Assert.AreEqual("OK", admin.Page("/Menugroups/UpdateTextAni?a=Winter&b=Stay+warm&id=" + slide + "&c=Soon"));
            StringAssert.Contains("<strong>Winter</strong> Stay warm Soon", new SiteClient().Page("/"));
            // Deleting the slide removes its modal, and the Modals sequence is reset afterwards.
            Assert.AreEqual("OK", admin.Page("/Menugroups/TrashAni/" + slide));
            Assert.IsNull(Modal(int.Parse(slide)));
            using (var db = new pbwebEnt())
            {
                AdminPagesTest.RestartIds(db, "Modals");
            }

            // A section slide records the section's menu group id, taken from mgid.
            var sectionSlide = admin.Page("/Menugroups/SaveAniSubPage?a=Kids&b=Fun&c=Go&mgid=1001");
            Assert.AreEqual(1001, Modal(int.Parse(sectionSlide)).MenugroupId);

            // The first three updates set a timer of 18, a fade of 3 and slides off. The last
            // three set back 5, 2 and slides on.
            foreach (var update in new[] { "UpdateAni/18", "UpdateFadeSec/3", "UpSlide?a=0", "UpdateAni/5", "UpdateFadeSec/2", "UpSlide?a=1" })
            {
                Assert.AreEqual("OK", admin.Page("/Menugroups/" + update));
                if (update == "UpSlide?a=0")
                {
                    var home = new SiteClient().Page("/");
                    // The timer is stored in seconds and rendered in milliseconds, so 18 becomes
                    // data-timer 18000, and the fade 3 becomes 3s.
                    StringAssert.Contains("<section class=\"carousel\" data-timer=\"18000\" data-fade=\"3s\">", home);
                    StringAssert.Contains("<strong>Welcome</strong> Caring for our community</p>", home);
                    // With slides off the intro text still shows, but no figure does.
                    StringAssert.DoesNotContain("<figure>", home);
                    using (var db = new pbwebEnt())
                    {
                        Assert.AreEqual("18", db.Modals.Single(m => m.Title == "Intro Timer").Maintext);
                        Assert.AreEqual("3", db.Modals.Single(m => m.Title == "FadeSec").Maintext);
                        // The slide switch is the Summary of the author whose FirstName is Slide.
                        Assert.AreEqual("0", db.Authors.Single(a => a.FirstName == "Slide").Summary);
                    }
                }
            }
        }

        [Test]
        public void SiteWideMetaChangesEveryPage()
        {
            // Renders the home page once first, so the check below needs the new meta rather than
            // an earlier copy.
            new SiteClient().Page("/");
            Assert.AreEqual("OK", admin.Page("/Menugroups/UpdateAllMeta?a=kw&b=desc"));
            StringAssert.Contains("<meta name=\"keywords\" content=\"kw\"", new SiteClient().Page("/"));
            using (var db = new pbwebEnt())
            {
                Assert.AreEqual("kw@desc", db.Modals.Find(3).Maintext);
                // Every page gets the same keywords and description, and modal 3 keeps them as
                // kw@desc.
                Assert.IsTrue(db.Pages.All(p => p.MetaKeywords == "kw" && p.MetaDescription == "desc"));
            }
            // Restores the seeded site-wide meta.
            admin.Page("/Menugroups/UpdateAllMeta?a=clinic,+health,+care&b=A+sample+community+clinic");
        }

        [Test]
        public void ReleaseNotesShowTheVersionFile()
        {
            // Both actions show the release-notes text, the first inside a list and the second as
            // raw text.
            StringAssert.Contains("<li>pagebuilder release notes</li>", admin.Page("/Menugroups/ReleaseNotes"));
            StringAssert.StartsWith("pagebuilder release notes", admin.Page("/Menugroups/ShowFile"));
        }

        [Test]
        public void MaintenanceModeSendsVisitorsToTheMaintenancePage()
        {
            // The visitor has pages open before maintenance starts, so the redirects below also
            // apply to an existing session.
            var visitor = new SiteClient();
            visitor.Page("/");
            visitor.Page("/Offices/15");
            try
            {
                // Saving the details returns success JSON. The uploaded background is embedded in
                // the maintenance page as a base64 data URI.
                StringAssert.Contains("\"success\":true", Body(admin.PostFiles("/Menugroups/UpdateMaintenanceModeDetails", new Dictionary<string, byte[]> { { "maintenanceModeBgImage", new byte[] { 1, 2, 3 } } },
                    "Title", "Closed today", "Message", "Back tomorrow", "BgColor", "#aa0000")));
                StringAssert.Contains("\"status\":\"ON\"", admin.Page("/Menugroups/SetMaintenanceModeState?isOnState=true"));
                foreach (var path in new[] { "/", "/Offices/15", "/SubHome/Index/70" })
                {
                    // While maintenance is on, the home page, a content page and a section home
                    // all redirect to /Maintenance.
                    Assert.AreEqual("/Maintenance", Location(visitor.Get(path)), path);
                }
                var maintenance = visitor.Page("/Maintenance");
                StringAssert.Contains("<h1>Closed today</h1>", maintenance);
                StringAssert.Contains("#aa0000", maintenance);
                StringAssert.Contains("<img src=\"data:image/png;base64,AQID\"", maintenance);
            }
            finally
            {
                // Maintenance is switched off and the seeded details are restored even on failure;
                // the visitor can then load the home page again.
                admin.Page("/Menugroups/SetMaintenanceModeState?isOnState=false");
                admin.Post("/Menugroups/UpdateMaintenanceModeDetails", "Title", "Down for maintenance", "Message", "We will be back soon.", "BgColor", "#336699");
            }
            Assert.AreEqual(HttpStatusCode.OK, visitor.Get("/").StatusCode);
        }

        [Test]
        public void FeedsAreEditedFromTheMenuManager()
        {
            byte[] png;
            using (var db = new pbwebEnt())
            {
                // The image bytes of link 1 serve as a real image for the feed upload.
                png = db.Extlinks.Find(1).Img;
            }
            var image = new Dictionary<string, byte[]> { { "Img", png } };
            new SiteClient().Page("/");
            try
            {
                // EnableFeed picks the feed row: Home for the home-page feed, Twitter for the
                // social one.
                admin.PostFiles("/Menugroups/Add_Feed", image, "FeedModel.EnableFeed", "Home", "FeedModel.Enb", "1", "FeedModel.Title", "Spring news",
                    "FeedModel.Contents", "New hours", "FeedModel.HomeUrl", "/Offices/21");
                admin.Post("/Menugroups/Add_Feed", "FeedModel.EnableFeed", "Twitter", "FeedModel.Enb", "1", "FeedModel.Title", "Tweets",
                    "FeedModel.TwitterUrl", "https://twitter.com/clinic?a=1&amp;b=2");
                using (var db = new pbwebEnt())
                {
                    var home = db.Feeds.Single(f => f.EnableFeed == "Home");
                    Assert.AreEqual("Spring news", home.Title);
                    CollectionAssert.AreEqual(png, home.Img);
                    // The entity &amp; in the posted URL is stored as a plain &.
                    Assert.AreEqual("https://twitter.com/clinic?a=1&b=2", db.Feeds.Single(f => f.EnableFeed == "Twitter").TwitterUrl);
                }
                StringAssert.Contains(">Spring news</a>", new SiteClient().Page("/"));

                // Add_Feed2 edits the home feed, and Enb 0 hides it from the home page.
                admin.Post("/Menugroups/Add_Feed2", "FeedModel.Title", "Summer news", "FeedModel.Contents", "Longer hours", "FeedModel.Enb", "0");
                using (var db = new pbwebEnt())
                {
                    var home = db.Feeds.Single(f => f.EnableFeed == "Home");
                    Assert.AreEqual("Summer news", home.Title);
                    Assert.AreEqual(0, home.Enb);
                }
                StringAssert.DoesNotContain("Summer news", new SiteClient().Page("/"));
            }
            finally
            {
                // Restores the seeded home feed.
                admin.Post("/Menugroups/Add_Feed2", "FeedModel.Title", "Clinic news", "FeedModel.Contents", "The new urgent care opens in May.",
                    "FeedModel.HomeUrl", "/", "FeedModel.Enb", "1");
            }
        }

        [Test]
        public void UserAccountsAreAddedEditedRestrictedAndDeleted()
        {
            // Adding a user redirects to the manager, and restriction2 posted as Menus ends up in
            // Area2.
            Assert.AreEqual("/Menugroups", Location(admin.Post("/Menugroups/Add_User", "username", "nurse", "password", "n1",
                "restriction1", "Pages", "restriction1a", "None", "restriction2", "Menus", "restriction2a", "Read")));
            var id = User("nurse").Id;
            Assert.AreEqual("Menus", User("nurse").Area2);

            // Edit_User stores the new password as given and, as asserted, sets Area2 to Full
            // Access.
            admin.Post("/Menugroups/Edit_User", "user_id", id.ToString(), "password", "n2", "restriction1", "Full Access", "restriction1a", "Full Access");
            var edited = User("nurse");
            Assert.AreEqual("n2", edited.Password);
            Assert.AreEqual("Full Access", edited.Area2);

            // UpdateRes1 and UpdateRes2 answer OK and set Restriction1 and Restriction2.
            Assert.AreEqual("OK", admin.Page("/Menugroups/UpdateRes1?id=" + id + "&a=Read"));
            Assert.AreEqual("OK", admin.Page("/Menugroups/UpdateRes2?id=" + id + "&a=Write"));
            Assert.AreEqual("Read", User("nurse").Restriction1);
            Assert.AreEqual("Write", User("nurse").Restriction2);

            // DeleteUser removes the row, so the lookup then returns null.
            admin.Post("/Menugroups/DeleteUser", "idToDelete", id.ToString());
            Assert.IsNull(User("nurse"));
        }

        [Test]
        public void RestrictedUsersCannotReadOrChangeAccounts()
        {
            // The editor account can log in but may not manage accounts.
            var editor = new SiteClient();
            editor.Post("/Account/Login", "username", "editor", "password", "editor");
            var notAuthorized = "{\"success\":false,\"message\":\"Not Authorized\"}";
            // JSON actions refuse with a fixed failure object, plain-text actions with the words
            // Not Authorized, and form posts with 403.
            Assert.AreEqual(notAuthorized, Body(editor.Post("/Menugroups/GetAccount", "account_id", "1")));
            Assert.AreEqual(notAuthorized, Body(editor.Post("/Menugroups/DeleteSecurityAccount", "account_id", "1")));
            Assert.AreEqual(notAuthorized, Body(editor.Post("/Menugroups/UpdateSecurityAccount", "username", "editor", "password", "",
                "area1", "Full Access", "restriction1", "Full Access")));
            Assert.AreEqual(notAuthorized, Body(editor.Post("/Menugroups/CreateSecurityAccount", "username", "helper", "password", Encrypt("h"),
                "area1", "Full Access", "restriction1", "Full Access")));
            Assert.AreEqual("Not Authorized", editor.Page("/Menugroups/UpdateRes1?id=2&a=Full+Access"));
            Assert.AreEqual("Not Authorized", editor.Page("/Menugroups/UpdateRes2?id=2&a=Full+Access"));
            Assert.AreEqual(HttpStatusCode.Forbidden, editor.Post("/Menugroups/Edit_User", "user_id", "2", "restriction1", "Full Access", "restriction1a", "Full Access").StatusCode);
            Assert.AreEqual(HttpStatusCode.Forbidden, editor.Post("/Menugroups/Add_User", "username", "helper", "restriction1a", "Full Access").StatusCode);
            Assert.AreEqual(HttpStatusCode.Forbidden, editor.Post("/Menugroups/DeleteUser", "idToDelete", "1").StatusCode);

            // After all the refused calls, the editor's own rights are unchanged, admin still
            // exists and no helper account was made.
            var self = User("editor");
            Assert.AreEqual("Pages", self.Area1);
            Assert.AreEqual("None", self.Restriction1);
            Assert.AreEqual("None", self.Restriction2);
            Assert.IsNotNull(User("admin"));
            Assert.IsNull(User("helper"));
        }

        [Test]
        public void SecurityAccountsAreManagedThroughJson()
        {
            // The level lists return menu groups as JSON, and level 3 takes the parent_id.
            StringAssert.Contains("\"Name\":\"About Us\"", Body(admin.Post("/Menugroups/GetLevel2List")));
            StringAssert.Contains("\"Name\":\"Careers\"", Body(admin.Post("/Menugroups/GetLevel3List", "parent_id", "20")));
            // The account list includes editor but leaves out admin.
            var accounts = Body(admin.Post("/Menugroups/GetSecurityList"));
            StringAssert.Contains("\"Username\":\"editor\"", accounts);
            StringAssert.DoesNotContain("\"Username\":\"admin\"", accounts);
            StringAssert.Contains("\"Username\":\"editor\"", Body(admin.Post("/Menugroups/GetAccount", "account_id", "2")));

            // Passwords arrive encrypted, in the form Encrypt produces, and are stored decrypted.
            StringAssert.Contains("Account Created Successfully", Body(admin.Post("/Menugroups/CreateSecurityAccount", "username", "auditor",
                "password", Encrypt("s3cret"), "area1", "Pages", "restriction1", "None", "area2", "Menus", "restriction2", "Read")));
            Assert.AreEqual("s3cret", User("auditor").Password);
            // A second create with the same username is refused.
            StringAssert.Contains("Account Already Existing", Body(admin.Post("/Menugroups/CreateSecurityAccount", "username", "auditor", "password", Encrypt("x"))));

            // The update posts area1 and restriction1, and the stored Restriction2 also becomes
            // Full Access.
            StringAssert.Contains("Account Updated Successfully", Body(admin.Post("/Menugroups/UpdateSecurityAccount", "username", "auditor",
                "password", Encrypt("n3w"), "area1", "Full Access", "restriction1", "Full Access")));
            var updated = User("auditor");
            Assert.AreEqual("n3w", updated.Password);
            Assert.AreEqual("Full Access", updated.Restriction2);
            // A password that does not decrypt gives the generic Error object and keeps the old
            // password.
            Assert.AreEqual("{\"success\":false,\"message\":\"Error\"}", Body(admin.Post("/Menugroups/UpdateSecurityAccount", "username", "auditor",
                "password", NotTheCipher, "area1", "Full Access", "restriction1", "Full Access")));
            Assert.AreEqual("n3w", User("auditor").Password);

            StringAssert.Contains("Account Deleted Successfully", Body(admin.Post("/Menugroups/DeleteSecurityAccount", "account_id", updated.Id.ToString())));
            Assert.IsNull(User("auditor"));
        }

        [Test]
        public void DecryptStringAESReadsTheBrowsersCipherTextOrThrows()
        {
            // The round trip through Encrypt shows that DecryptStringAES uses the same cipher
            // settings, key and IV; a value that is not such ciphertext throws.
            Assert.AreEqual("pass word", MenugroupsController.DecryptStringAES(Encrypt("pass word")));
            Assert.Throws<CryptographicException>(() => MenugroupsController.DecryptStringAES(NotTheCipher));
        }

        /// <summary>
        /// Valid base64 of 16 bytes, one cipher block, that Encrypt did not produce.
        /// </summary>
        static readonly string NotTheCipher = Convert.ToBase64String(Encoding.UTF8.GetBytes("not the cipher!!"));

        [Test]
        public void ModalIsEditedCaseByCase()
        {
            // The edit form shows the seeded phone and its label as one comma-joined value.
            var form = admin.Page("/Modals/Edit/14");
            StringAssert.Contains("name=\"ConcactPhone\" value=\"555-0101,Appointments\"", form);

            // imgnull selects which part is saved: 3 saves hours and phone, 4 emails, 2 the image
            // and modal title, and 0 the title, summary and main text.
            EditModal("3", null, 14, "LocationHours", "8am,6pm,Open", "ConcactPhone", "555-0102,Desk");
            EditModal("4", null, 14, "modalEmails", "desk@example.org");
            EditModal("2", new Dictionary<string, byte[]> { { "fileImg", new byte[] { 9, 8, 7 } } }, 14, "modalTitle", "Appointments");
            EditModal("0", null, 14, "Title", "Appointments Desk", "Summary", "Call us", "Maintext", "Notes");
            using (var db = new pbwebEnt())
            {
                var modal = db.Modals.Find(14);
                Assert.AreEqual("8am,6pm,Open", modal.Hours);
                Assert.AreEqual("555-0102,Desk", modal.Phone);
                Assert.AreEqual("desk@example.org", modal.Email);
                CollectionAssert.AreEqual(new byte[] { 9, 8, 7 }, modal.Img);
                Assert.AreEqual("Call us", modal.Summary);
                // Renaming modal 14 also renames its menu group 986.
                Assert.AreEqual("Appointments Desk", db.Menugroups.Find(986).Name);
            }
            StringAssert.Contains("<strong>Appointments Desk</strong> Call us", new SiteClient().Page("/"));

            // Modal 12's emails appear as a mailto link on the home page, and the seeded list is
            // then restored.
            EditModal("4", null, 12, "modalEmails", "front@example.org");
            StringAssert.Contains("mailto:front@example.org", new SiteClient().Page("/"));
            EditModal("4", null, 12, "modalEmails", "info@example.org, appointments@example.org, billing@example.org, sys_webmaster@example.org");
        }

        /// <summary>
        /// Each controller keeps its snippet in the Summary of one author row, 1 for Facebook and 2
        /// for Google.
        /// </summary>
        [TestCase("Facebook", 1, "window.fbPixelId")]
        [TestCase("Google", 2, "window.gaMeasurementId")]
        public void TrackingSnippetIsSavedAndShownOnThePublicPages(string controller, int authorId, string seeded)
        {
            var original = Author(authorId);
            StringAssert.Contains(seeded, admin.Page("/" + controller));
            new SiteClient().Page("/");
            new SiteClient().Page("/Offices/20");
            try
            {
                // Saving redirects to the controller's Index, and the snippet then appears on the
                // home page and on a content page.
                Assert.AreEqual("/" + controller + "/Index", Location(admin.Post("/" + controller + "/Save", "name", "<script>var saved" + controller + ";</script>")));
                StringAssert.Contains("<script>var saved" + controller + ";</script>", new SiteClient().Page("/"));
                StringAssert.Contains("<script>var saved" + controller + ";</script>", new SiteClient().Page("/Offices/20"));
                if (controller == "Facebook")
                {
                    // Update accepts only POST: a GET gets 404 and leaves the value as it was.
                    Assert.AreEqual(HttpStatusCode.NotFound, admin.Get("/Facebook/Update?name=by-link").StatusCode);
                    Assert.AreEqual("<script>var saved" + controller + ";</script>", Author(authorId));
                    Assert.AreEqual("OK", Body(admin.Post("/Facebook/Update", "name", "updated")));
                    Assert.AreEqual("updated", Author(authorId));
                }
            }
            finally
            {
                // Puts the seeded snippet back.
                admin.Post("/" + controller + "/Save", "name", original);
            }
        }

        private void PostMenu(int menutype, string files, params string[] fields)
        {
            // Each named upload field gets the same four-byte file; null or empty names send no
            // files.
            var uploads = (files ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToDictionary(f => f, f => new byte[] { 37, 80, 68, 70 });
            // menutype is always the first field posted.
            var response = admin.PostFiles("/Menugroups/Index", uploads, new[] { "menutype", menutype.ToString() }.Concat(fields).ToArray());
            // Each menu post must redirect to /Menugroups, and the failure message names the
            // menutype.
            Assert.AreEqual("/Menugroups", Location(response), "menutype " + menutype);
        }

        private void EditModal(string imgnull, Dictionary<string, byte[]> files, int id, params string[] fields)
        {
            // imgnull and an empty menucollapse come first. With no files, the form is posted
            // without uploads.
            var all = new[] { "imgnull", imgnull, "menucollapse", "" }.Concat(fields).ToArray();
            var response = files == null ? admin.Post("/Modals/Edit/" + id, all) : admin.PostFiles("/Modals/Edit/" + id, files, all);
            // A successful modal edit redirects back to the same edit form.
            Assert.AreEqual("/Modals/Edit/" + id, Location(response), "imgnull " + imgnull);
        }

        private static void AssertTarget(pbwebEnt db, Menugroup group, string title)
        {
            // Checks the title of the row the group points to, chosen by Type; other types are not
            // checked.
            switch (group.Type)
            {
                case 1:
                    Assert.AreEqual(title, db.Pages.Find(group.PageId).Title);
                    break;
                case 2:
                    Assert.AreEqual(title, db.Pdfs.Find(group.PdfId).Title);
                    break;
                case 3:
                    Assert.AreEqual(title, db.Extlinks.Find(group.ExtlinkId).Title);
                    break;
                case 4:
                    Assert.AreEqual(title, db.Modals.Find(group.ModalId).Title);
                    break;
            }
        }

        private static void AssertPlace(int id, int parentId, int sortOrder, int subHomeMain)
        {
            // Reads the group fresh, so the values come from the database and not from a tracked
            // entity.
            using (var db = new pbwebEnt())
            {
                var group = db.Menugroups.Find(id);
                Assert.AreEqual(parentId, group.ParentId);
                Assert.AreEqual(sortOrder, group.SortOrder);
                Assert.AreEqual(subHomeMain, group.SubHomeMain);
            }
        }

        /// <summary>
        /// Max Id plus one, which matches the next insert only while the sequence has not moved
        /// past the max.
        /// </summary>
        private static int NextId(Func<pbwebEnt, int> max)
        {
            using (var db = new pbwebEnt())
            {
                return max(db) + 1;
            }
        }

        private static Modal Modal(int id)
        {
            using (var db = new pbwebEnt())
            {
                // Null when the modal was deleted, as the slide test expects.
                return db.Modals.Find(id);
            }
        }

        private static User User(string username)
        {
            using (var db = new pbwebEnt())
            {
                // Null when no user has that name, which the delete checks rely on.
                return db.Users.SingleOrDefault(u => u.Username == username);
            }
        }

        private static string Author(int id)
        {
            using (var db = new pbwebEnt())
            {
                return db.Authors.Find(id).Summary;
            }
        }

        /// <summary>
        /// Produces the ciphertext that DecryptStringAES accepts: CBC mode with PKCS7 padding and a
        /// fixed 16-byte key and IV, returned as base64 so it can be posted as a form field.
        /// </summary>
        private static string Encrypt(string text)
        {
            using (var aes = new RijndaelManaged { Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
            {
                var encryptor = aes.CreateEncryptor(Encoding.UTF8.GetBytes("YOUR_16_BYTE_KEY"), Encoding.UTF8.GetBytes("YOUR_16_BYTE_IV_"));
                var plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }
    }
}
