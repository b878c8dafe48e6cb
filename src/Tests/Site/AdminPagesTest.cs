/*
 * End-to-end tests of the admin site over HTTP, using SiteClient for a logged-in admin and for
 * anonymous visitors, with the database checked directly through pbwebEnt. They cover logging in
 * and off, the page list, editing, deleting, page passwords, meta inheritance, image resizing and
 * the API-password lock. Tests that change seeded pages restore them in finally blocks or work on
 * temporary pages made through WithPage. WithPage and RestartIds are public, and other test
 * classes use them to clean up and to reset id sequences.
 */
using NUnit.Framework;
using pagebuilder.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using static solnovex.Tests.Site.SiteClient;

namespace solnovex.Tests.Site
{
    public class AdminPagesTest
    {
        /// <summary>
        /// Logged-in client used for every admin request in this class.
        /// </summary>
        private readonly SiteClient admin = new SiteClient(loggedIn: true);

        [Test]
        public void LogInWithTheRightPasswordOnlyAndLogOff()
        {
            var visitor = new SiteClient();
            // Anonymous requests to the menu manager are redirected to the login page with a
            // ReturnUrl.
            StringAssert.Contains("/Account/Login?ReturnUrl=", Location(visitor.Get("/Menugroups")));
            // A wrong password re-renders the form with 200 and an error message, and the client
            // stays logged out, as the 302 on the next request shows.
            var wrong = visitor.Post("/Account/Login", "username", "admin", "password", "wrong");
            Assert.AreEqual(HttpStatusCode.OK, wrong.StatusCode);
            StringAssert.Contains("The user name or password is not right.", Body(wrong));
            Assert.AreEqual(HttpStatusCode.Found, visitor.Get("/Menugroups").StatusCode);

            // The right password redirects to the posted returnUrl and opens the manager. LogOff
            // redirects to the root and closes the manager again.
            Assert.AreEqual("/Pages", Location(visitor.Post("/Account/Login", "username", "admin", "password", "pagebuilder", "returnUrl", "/Pages")));
            Assert.AreEqual(HttpStatusCode.OK, visitor.Get("/Menugroups").StatusCode);
            Assert.AreEqual("/", Location(visitor.Get("/Account/LogOff")));
            StringAssert.Contains("/Account/Login?ReturnUrl=", Location(visitor.Get("/Menugroups")));
        }

        [Test]
        public void PagesListLinksEveryPage()
        {
            var list = admin.Page("/Pages/Index");
            StringAssert.Contains("href=\"/Offices/17\">Our History</a>", list);
            StringAssert.Contains("href=\"/Pages/Edit/17\"", list);
            StringAssert.Contains("action=\"/Pages/AddPassword\"", list);
        }

        [Test]
        public void EditedPageShowsAtOnceOnThePageAndInTheMenu()
        {
            // Both public pages are rendered once before the edit, so the later checks need the
            // new text rather than a copy made earlier.
            StringAssert.Contains("value=\"Team\"", admin.Page("/Pages/Edit/12"));
            visitor().Page("/Offices/12");
            visitor().Page("/");

            try
            {
                // The section title and text are expected to become the page's single PageContent
                // row, with that row enabled.
                var response = EditPage(12, "Team Members", "The people who care for you.", "Our team", "team", "Doctors", "<p>Twelve doctors.</p>");
                Assert.AreEqual("/Pages/Edit/12", Location(response));

                var page = visitor().Page("/Offices/12");
                StringAssert.Contains("<h1>Team Members</h1>", page);
                StringAssert.Contains("<p>Twelve doctors.</p>", page);
                StringAssert.Contains("href=\"/Offices/12\">Team Members</a>", visitor().Page("/"));
                using (var db = new pbwebEnt())
                {
                    var content = db.PageContents.Single(c => c.PageId == 12);
                    Assert.AreEqual("Doctors", content.Title);
                    Assert.AreEqual(true, content.Enable);
                }
            }
            finally
            {
                // Restores the seeded page 12 whether or not the checks passed.
                EditPage(12, "Team", "The people who care for you.", "Our team", "team", "Doctors", "<p>Our doctors work in every clinic.</p>");
            }

            // A page that is in no menu must still be editable and must show its content at its
            // address.
            WithPage(new Page { Title = "Loose Notice" }, looseId =>
            {
                StringAssert.Contains("value=\"Loose Notice\"", admin.Page("/Pages/Edit/" + looseId));
                EditPage(looseId, "Loose Notice", "In no menu.", "Notice", "notice", "When", "<p>Monday.</p>");
                StringAssert.Contains("<p>Monday.</p>", visitor().Page("/Offices/" + looseId));
            });
        }

        [Test]
        public void MetaCascadesToDescendantsOrComesFromTheParentOrTheHomePage()
        {
            // Meta set on page 15 is copied to 17, 18 and 44 as well.
            EditPage(15, "About Us", "Who we are.", "About the clinic", "about", "Who we are", "<p>A community clinic since 1950.</p>");
            AssertMeta("About the clinic", "about", 15, 17, 18, 44);

            // Empty meta on page 17 is filled from its parent 15 instead of staying blank.
            EditPage(17, "Our History", "Seventy years of care.", "", "", "Beginnings", "<p>It started with one doctor.</p>");
            AssertMeta("About the clinic", "about", 17);

            // Once page 15 is cleared, it and the others take the home modal's values. That
            // modal's Maintext is keywords@description, so index 0 holds the keywords and index 1
            // the description.
            EditPage(15, "About Us", "Who we are.", "", "", "Who we are", "<p>A community clinic since 1950.</p>");
            string[] home;
            using (var db = new pbwebEnt())
            {
                home = db.Modals.Single(m => m.Title == "Homepage Contents").Maintext.Split('@');
            }
            AssertMeta(home[1], home[0], 15, 17, 18, 44);
        }

        /// <summary>
        /// Per case: 60×40 keeps both images as uploaded; 160×100 turns Img into a JPEG about 200
        /// pixels high but keeps ImgHome as uploaded; 400×300 also turns ImgHome into a JPEG about
        /// 720 pixels high.
        /// </summary>
        [TestCase(60, 40, false, false)]
        [TestCase(160, 100, true, false)]
        [TestCase(400, 300, true, true)]
        public void UploadedImagesAreResizedPastTheirLimits(int width, int height, bool imageResized, bool homeImageResized)
        {
            var upload = NoisePng(width, height);
            // Posts the edit with the file in the field named upload and with imgnull set to 1,
            // where EditPage sends 0.
            var response = admin.PostFiles("/Pages/Edit/18", new Dictionary<string, byte[]> { { "upload", upload } }, EditFields(
                "Leadership", "The board and the directors.", "The board", "board", "Board", "<p>Seven members.</p>", "1"));
            Assert.AreEqual(HttpStatusCode.Found, response.StatusCode);

            using (var db = new pbwebEnt())
            {
                var page = db.Pages.Find(18);
                AssertImage(upload, page.Img, imageResized, 200);
                AssertImage(upload, page.ImgHome, homeImageResized, 720);
            }
        }

        [Test]
        public void DeletingAPageRemovesItAndItsMenuItem()
        {
            int byGet, byPost;
            using (var db = new pbwebEnt())
            {
                // Two throwaway pages, the first with a menu item under group 16, so that deleting
                // can be tried by GET and by POST.
                var first = db.Pages.Add(new Page { Title = "Old Notice", SubContent = "" });
                var second = db.Pages.Add(new Page { Title = "Old Offer", SubContent = "" });
                db.SaveChanges();
                db.Menugroups.Add(new Menugroup { Name = "Notices", PageId = first.Id, ParentId = 16, Type = 1 });
                db.SaveChanges();
                byGet = first.Id;
                byPost = second.Id;
            }

            // Both verbs redirect to the page list, and deleting the first page also removes its
            // menu item.
            Assert.AreEqual("/Pages", Location(admin.Get("/Pages/Delete/" + byGet)));
            Assert.AreEqual("/Pages", Location(admin.Post("/Pages/Delete/" + byPost)));
            using (var db = new pbwebEnt())
            {
                Assert.IsNull(db.Pages.Find(byGet));
                Assert.IsNull(db.Pages.Find(byPost));
                Assert.IsFalse(db.Menugroups.Any(m => m.PageId == byGet));
                // Resets the Pages sequence so the deleted ids are handed out again.
                RestartIds(db, "Pages");
            }
        }

        [Test]
        public void PasswordIsSetOnThePageAndItsDescendants()
        {
            // A password set on page 53 is also written to 57, 62 and 63, the same pages the
            // descendant lookup returns, and is stored as the posted text.
            StringAssert.Contains("SUCCESS: Password was Created / Changed", Body(admin.Post("/Pages/AddPassword", "Id", "53", "Password", "tele53")));
            using (var db = new pbwebEnt())
            {
                var ids = new[] { 53, 57, 62, 63 };
                CollectionAssert.AreEqual(new[] { "tele53", "tele53", "tele53", "tele53" },
                    db.Pages.Where(p => ids.Contains(p.Id)).OrderBy(p => p.Id).Select(p => p.Password).ToList());
            }
        }

        [Test]
        public void ContentIsLockedAndUnlockedWithTheApiPassword()
        {
            // UpSlide2 and ApiPassword answer as plain text, 1 for success and 0 for failure.
            Assert.AreEqual("1", admin.Page("/Menugroups/UpSlide2"));
            Assert.AreEqual("1", admin.Page("/Menugroups/ApiPassword?a=api-password"));
            Assert.AreEqual("0", admin.Page("/Menugroups/ApiPassword?a=wrong"));

            // A wrong API password leaves page 21 editable. With the right one, editing the page
            // redirects to SecuredPage until UnLockContent is called.
            Assert.AreEqual("0", admin.Page("/Menugroups/LockContent?p=21&a=wrong"));
            Assert.AreEqual(HttpStatusCode.OK, admin.Get("/Pages/Edit/21").StatusCode);
            Assert.AreEqual("1", admin.Page("/Menugroups/LockContent?p=21&a=api-password"));
            Assert.AreEqual("1", admin.Page("/Menugroups/CheckPage?p=21"));
            Assert.AreEqual("/Menugroups/SecuredPage", Location(admin.Get("/Pages/Edit/21")));
            StringAssert.Contains("This page is locked", admin.Page("/Menugroups/SecuredPage"));

            Assert.AreEqual("1", admin.Page("/Menugroups/UnLockContent?p=21&a=api-password"));
            Assert.AreEqual(HttpStatusCode.OK, admin.Get("/Pages/Edit/21").StatusCode);
            // DisableLocking and EnableLocking flip what CheckPage reports for the page.
            Assert.AreEqual("1", admin.Page("/Menugroups/DisableLocking?p=21&a=api-password"));
            Assert.AreEqual("0", admin.Page("/Menugroups/CheckPage?p=21"));
            Assert.AreEqual("1", admin.Page("/Menugroups/EnableLocking?p=21&a=api-password"));
            Assert.AreEqual("1", admin.Page("/Menugroups/CheckPage?p=21"));

            // The API password is replaced and then set back, so other tests still use the
            // original.
            Assert.AreEqual("0", admin.Page("/Menugroups/ReplacePassword?a=wrong&b=new-password"));
            Assert.AreEqual("1", admin.Page("/Menugroups/ReplacePassword?a=api-password&b=new-password"));
            Assert.AreEqual("1", admin.Page("/Menugroups/ApiPassword?a=new-password"));
            Assert.AreEqual("1", admin.Page("/Menugroups/ReplacePassword?a=new-password&b=api-password"));
        }

        /// <summary>
        /// Adds the page, passes its new id to use, and in every case removes the page's content
        /// rows and the page, then resets the Pages sequence.
        /// </summary>
        public static void WithPage(Page page, Action<int> use)
        {
            using (var db = new pbwebEnt())
            {
                db.Pages.Add(page);
                db.SaveChanges();
                try
                {
                    use(page.Id);
                }
                finally
                {
                    // The content rows are removed in the same save as the page.
                    db.PageContents.RemoveRange(db.PageContents.Where(c => c.PageId == page.Id));
                    db.Pages.Remove(page);
                    db.SaveChanges();
                    RestartIds(db, "Pages");
                }
            }
        }

        /// <summary>
        /// Moves the table's PostgreSQL serial sequence to the current max Id. For example, after
        /// rows 101 and 102 are deleted from a table whose max is now 100, the next insert gets 101
        /// again. The table name is placed, in quotes, inside the statement text.
        /// </summary>
        public static void RestartIds(pbwebEnt db, string table)
        {
            db.Database.ExecuteSqlCommand("SELECT setval(pg_get_serial_sequence('dbo.\"" + table + "\"', 'Id'), (SELECT max(\"Id\") FROM dbo.\"" + table + "\"))");
        }

        /// <summary>
        /// Returns a fresh anonymous client on each call, so no login carries over.
        /// </summary>
        private static SiteClient visitor()
        {
            return new SiteClient();
        }

        private System.Net.Http.HttpResponseMessage EditPage(int id, string title, string summary, string description, string keywords, string sectionTitle, string sectionText)
        {
            // Any response other than a 302 redirect fails the test.
            var response = admin.Post("/Pages/Edit/" + id, EditFields(title, summary, description, keywords, sectionTitle, sectionText, "0"));
            Assert.AreEqual(HttpStatusCode.Found, response.StatusCode);
            return response;
        }

        private static string[] EditFields(string title, string summary, string description, string keywords, string sectionTitle, string sectionText, string imgnull)
        {
            // Flat name/value pairs. subcontent appears twice, first the section title and then
            // its text, and enablecontent turns that one section on.
            return new[] { "Title", title, "Summary", summary, "ShowSum", "1", "Publish", "1", "MetaDescription", description,
                "MetaKeywords", keywords, "subcontent", sectionTitle, "subcontent", sectionText, "enablecontent", "true", "imgnull", imgnull, "menucollapse", "" };
        }

        private static void AssertMeta(string description, string keywords, params int[] pageIds)
        {
            using (var db = new pbwebEnt())
            {
                foreach (var id in pageIds)
                {
                    var page = db.Pages.Find(id);
                    Assert.AreEqual(description, page.MetaDescription, "page " + id);
                    Assert.AreEqual(keywords, page.MetaKeywords, "page " + id);
                }
            }
        }

        private static void AssertImage(byte[] upload, byte[] stored, bool resized, int height)
        {
            // An image that needs no resizing must be stored byte for byte. A resized one must be
            // a JPEG whose height is the target or one pixel less, which allows for rounding.
            if (!resized)
            {
                CollectionAssert.AreEqual(upload, stored);
                return;
            }
            using (var image = Image.FromStream(new MemoryStream(stored)))
            {
                Assert.AreEqual(ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
                Assert.That(image.Height, Is.InRange(height - 1, height));
            }
        }

        private static byte[] NoisePng(int width, int height)
        {
            // Seeding Random with the width gives the same image on every run of a case.
            var random = new Random(width);
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        bitmap.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                    }
                }
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
