/*
 * NUnit tests that drive the public site over HTTP through SiteClient and check the returned HTML,
 * JSON, redirects and status codes against seeded ids, titles and images. The shared anonymous
 * visitor client serves most reads. Tests that change data, through admin posts, raw SQL, pbwebEnt
 * or PagesRepository, check the effect either on the site or in the database. Some restore state
 * at the end with AdminPagesTest.WithPage, AdminPagesTest.RestartIds or a final reset call. The
 * static import of SiteClient supplies Body, Location and BaseUrl.
 */
using NUnit.Framework;
using pagebuilder.Model;
using pagebuilder.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using static solnovex.Tests.Site.SiteClient;

namespace solnovex.Tests.Site
{
    public class PublicSiteTest
    {
        /// <summary>
        /// Client with no login, shared by every test in this fixture that reads the site as an
        /// ordinary visitor.
        /// </summary>
        private readonly SiteClient visitor = new SiteClient();

        [Test]
        public void HomePageShowsMenusTilesCarouselFooterAndSnippets()
        {
            var home = visitor.Page("/");
            StringAssert.Contains("href=\"/Offices/12\">Team", home);
            StringAssert.Contains("title=\"Facebook\"><img src=\"/Home/RetrieveImage/6\"", home);
            StringAssert.Contains("<img src=\"/Home/RetrieveImage/8\" alt=\"Hero Image\"", home);
            // One image on the home page is inlined as a base64 JPEG data URI rather than fetched
            // through RetrieveImage.
            StringAssert.Contains("<img src=\"data:image/jpeg;base64,", home);
            StringAssert.Contains("href=\"/Offices/53\">Telemedicine</a>", home);
            StringAssert.Contains("href=\"/Offices/15\">About Us</a>", home);
            StringAssert.Contains("href=\"https://example.org/annual-report.pdf\">", home);
            StringAssert.Contains("href=\"/Offices/21\">Urgent Care</a>", home);
            StringAssert.Contains("href=\"/SubHome/Index/70\">Pediatrics</a>", home);
            StringAssert.Contains("Caring for our community", home);
            StringAssert.Contains("Privacy Policy", home);
            StringAssert.Contains("<strong>Main Campus</strong>", home);
            StringAssert.Contains("<strong>Appointments", home);
            StringAssert.Contains("mailto:info@example.org", home);
            StringAssert.DoesNotContain("sys_webmaster", home);
            StringAssert.Contains("<link rel=\"icon\" href=\"/Home/RetrieveImage/1\"", home);
            StringAssert.Contains("<meta name=\"keywords\" content=\"clinic, health, care\"", home);
            StringAssert.Contains("window.gaMeasurementId", home);
            // The explicit /Home/Index route renders too, and is checked for its own news text.
            StringAssert.Contains("Clinic news", visitor.Page("/Home/Index"));

            var admin = new SiteClient(loggedIn: true);
            var mainCampusItemId = 985;
            using (var db = new pbwebEnt())
            {
                // Moves the PostgreSQL serial sequence of dbo.Modals to 984, so the next inserted
                // modal gets Id 985 and the cleanup below can find it by a known id.
                db.Database.ExecuteSqlCommand("SELECT setval(pg_get_serial_sequence('dbo.\"Modals\"', 'Id'), " + (mainCampusItemId - 1) + ")");
            }
            // Multipart post: a one-byte file under ModalFileImg, then form fields as name/value
            // pairs, adding a type-26 menu group "Clinic Areas" under parent 2 with ModalId
            // matching the sequence value.
            admin.PostFiles("/Menugroups/Index", new Dictionary<string, byte[]> { { "ModalFileImg", new byte[] { 1 } } }, "menutype", "26",
                "ModalModel.Title", "Clinic Areas", "menuparent", "2", "menuid", "2", "ModalPanelContentSingle", "Walk in", "ModalId", mainCampusItemId.ToString());
            // try/finally so the added menu group and modal are removed even when the assertion
            // fails.
            try
            {
                StringAssert.Contains("<strong>Main Campus</strong>", visitor.Page("/"));
            }
            finally
            {
                using (var db = new pbwebEnt())
                {
                    // Single throws unless exactly one group is named "Clinic Areas", so a
                    // leftover from an earlier failed run stops the cleanup here.
                    admin.Post("/Menugroups/Delete/" + db.Menugroups.Single(m => m.Name == "Clinic Areas").Id);
                    // The modal row is removed straight from the database by the id fixed before
                    // the insert.
                    db.Modals.Remove(db.Modals.Find(mainCampusItemId));
                    db.SaveChanges();
                    // RestartIds runs only after SaveChanges has committed the deletes, once for
                    // each table this test inserted into.
                    AdminPagesTest.RestartIds(db, "Modals");
                    AdminPagesTest.RestartIds(db, "Menugroups");
                }
            }
        }

        [Test]
        public void PageShowsTitleSummarySectionsMenusAndFooter()
        {
            var page = visitor.Page("/Offices/17");
            StringAssert.Contains("<h1>Our History</h1>", page);
            StringAssert.Contains("Seventy years of care.", page);
            StringAssert.Contains("<h2>Beginnings</h2>", page);
            StringAssert.Contains("<p>It started with one doctor.</p>", page);
            StringAssert.Contains("href=\"/Offices/44\">Careers</a>", page);
            StringAssert.Contains("href=\"/Offices/20\">Primary Care</a>", page);
            StringAssert.Contains("<strong>Main Campus</strong>", page);
            StringAssert.Contains("href=\"https://doctors.example.org\">Find a Doctor</a>", page);
            StringAssert.Contains("title=\"Facebook\"><img src=\"/Home/RetrieveImage/6\"", page);
            // The article is served hidden, and page script posts pageId=17 to
            // PageNeedsPasswordPrompt; both are checked so the password gate stays wired into the
            // page markup.
            StringAssert.Contains("<article id=\"page-content\" hidden=\"hidden\">", page);
            StringAssert.Contains("post(\"/Pages/PageNeedsPasswordPrompt\", \"pageId=17\"", page);
            StringAssert.Contains("<h1>Our History</h1>", visitor.Page("/Pages/Detail/17"));

            // WithPage creates a page for the lambda and hands it the new id; a page that sits in
            // no menu must still render under /Offices.
            AdminPagesTest.WithPage(new Page { Title = "Loose Notice", Summary = "In no menu." },
                looseId => StringAssert.Contains("<h1>Loose Notice</h1>", visitor.Page("/Offices/" + looseId)));
        }

        [Test]
        public void BreadcrumbsFollowTheMenuTree()
        {
            // Page 63 sits under 62, which sits under 53; the crumbs use bare ids as relative
            // hrefs, and the current page is an <a> with no href.
            var crumbs = Breadcrumbs(visitor.Page("/Offices/63"));
            StringAssert.StartsWith("<li><a class='bmenus 2' href='/'>Sample Clinic</a></li>", crumbs);
            StringAssert.Contains("href='53'>Telemedicine</a></li><li><a class='bmenus 13' href='62'>Virtual Visits FAQ</a></li><li><a>Video Visit Equipment", crumbs);
            StringAssert.DoesNotContain("Quick Links", crumbs);

            // Page 71 belongs to the sub-home 70, so its crumb back to the section is an absolute
            // link built from BaseUrl, and the current section title is in bold.
            crumbs = Breadcrumbs(visitor.Page("/Offices/71"));
            StringAssert.Contains("href='" + BaseUrl + "/SubHome/Index/70'>Pediatrics</a>", crumbs);
            StringAssert.Contains("<strong>Pediatric Clinics</strong>", crumbs);
        }

        [Test]
        public void SubHomePageShowsTheSectionsOwnParts()
        {
            // Sub-home 70 has its own favicon (22), hero (24) and logo (23), distinct from the
            // main home's images 1 and 8.
            var section = visitor.Page("/SubHome/Index/70");
            StringAssert.Contains("<strong>Pediatrics</strong>", section);
            StringAssert.Contains("href=\"/Offices/71\">Pediatric Clinics</a>", section);
            StringAssert.Contains("href=\"/Content/PdfFiles/patient-guide.pdf\">Patient Guide</a>", section);
            StringAssert.Contains("new entry text", section);
            StringAssert.Contains("<link rel=\"icon\" href=\"/Home/RetrieveImage/22\"", section);
            StringAssert.Contains("title=\"Home Logo\"", section);
            StringAssert.Contains("<img src=\"/Home/RetrieveImage/24\" alt=\"Hero Image\"", section);
            StringAssert.Contains("<img src=\"/Home/RetrieveImage/23\" alt=\"Quick Links Logo\"", section);
            // The Quick Links logo must appear as an image alt only, never as a link label.
            StringAssert.DoesNotContain(">Quick Links Logo</a>", section);

            // A page inside the section uses the section's menus and logo image 25: it shows the
            // section's PDF link and none of the main site's Telemedicine menu.
            var sectionPage = visitor.Page("/Offices/71");
            StringAssert.Contains("href=\"/Content/PdfFiles/patient-guide.pdf\">Patient Guide</a>", sectionPage);
            StringAssert.DoesNotContain(">Telemedicine</a>", sectionPage);
            StringAssert.Contains("title=\"Home Logo\"><img src=\"/Home/RetrieveImage/25\"", sectionPage);
        }

        [Test]
        public void MaintenancePageShowsTitleMessageAndColour()
        {
            var page = visitor.Page("/Maintenance/Index");
            StringAssert.Contains("background-color: #336699", page);
            StringAssert.Contains("<h1>Down for maintenance</h1>", page);
            StringAssert.Contains("We will be back soon.", page);
        }

        [Test]
        public void StoredImagesAreServed()
        {
            var admin = new SiteClient(loggedIn: true);
            // Image endpoints across Home, SubHome, Modals, Menugroups and Feed, all requested
            // with the logged-in client.
            foreach (var path in new[] { "/Home/RetrieveImage/2", "/SubHome/RetrieveImage/20", "/Home/ModalImages/18", "/SubHome/ModalImages/20",
                "/Modals/RetrieveImage/21", "/Modals/ModalImages/18", "/Menugroups/LinkImages/5", "/Feed/RetrieveImage/1" })
            {
                var response = admin.Get(path);
                Assert.AreEqual(HttpStatusCode.OK, response.StatusCode, path);
                // Compares the first four bytes with the PNG signature 0x89 'P' 'N' 'G'; the path
                // is passed as the message so a failure names the failing URL.
                CollectionAssert.AreEqual(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, response.Content.ReadAsByteArrayAsync().Result.Take(4), path);
            }
        }

        [Test]
        public void RightPasswordIsRememberedForThePageAndItsSiblings()
        {
            var pagesRepository = new PagesRepository();
            // Pages 17 and 18 get the same password straight through the repository before any
            // request is made.
            pagesRepository.ChangePagePassword(17, "family");
            pagesRepository.ChangePagePassword(18, "family");
            // A fresh client, so the verified-password state tested below starts empty and is
            // compared with a second fresh client at the end.
            var reader = new SiteClient();
            reader.Page("/Pages/Detail/18");

            // Before any verification, page 17 needs the prompt ("true"); a wrong password leaves
            // it so.
            Assert.AreEqual("true", Body(reader.Post("/Pages/PageNeedsPasswordPrompt", "pageId", "17")));
            StringAssert.Contains("ERROR: Password is not Correct", Body(reader.Post("/Pages/VerifyPassword", "Id", "17", "Password", "wrong")));
            Assert.AreEqual("true", Body(reader.Post("/Pages/PageNeedsPasswordPrompt", "pageId", "17")));
            // After the right password for 17, both 17 and its sibling 18 answer "false", so no
            // prompt is shown for either.
            StringAssert.Contains("SUCCESS: Password Verified", Body(reader.Post("/Pages/VerifyPassword", "Id", "17", "Password", "family")));
            Assert.AreEqual("false", Body(reader.Post("/Pages/PageNeedsPasswordPrompt", "pageId", "17")));
            Assert.AreEqual("false", Body(reader.Post("/Pages/PageNeedsPasswordPrompt", "pageId", "18")));

            // A separate client that never verified is still prompted for 18, so the remembered
            // password belongs to the client that entered it.
            var stranger = new SiteClient();
            stranger.Page("/Pages/Detail/18");
            Assert.AreEqual("true", Body(stranger.Post("/Pages/PageNeedsPasswordPrompt", "pageId", "18")));
        }

        [Test]
        public void SearchFindsPagesLinksAndPdfs()
        {
            // Search term "p" matches pages, external links and PDFs by title; "Team" has no
            // letter p, so its absence shows non-matching titles are filtered out.
            var found = visitor.Page("/Pages/QueryForPage?pageTitleSearchTerm=p");
            StringAssert.Contains("\"PageId\":20,\"PageTitle\":\"Primary Care\"", found);
            StringAssert.Contains("\"PageTitle\":\"Patient Portal\",\"PageContent\":\"https://portal.example.org\",\"PageType\":\"ExtLinks\"", found);
            StringAssert.Contains("\"PageTitle\":\"Patient Guide\",\"PageContent\":\"/Content/PdfFiles/patient-guide.pdf\",\"PageType\":\"Pdfs\"", found);
            StringAssert.DoesNotContain("\"PageTitle\":\"Team", found);
        }

        [Test]
        public void MenuLookUpsAnswerFromTheMenuTree()
        {
            var modalLinks = visitor.Page("/SubHome/GetModal?id=23&href=/");
            StringAssert.Contains("href=\\u0027/Offices/21\\u0027\\u003eUrgent Care", modalLinks);
            foreach (var controller in new[] { "Home", "SubHome" })
            {
                Assert.AreEqual("/Content/PdfFiles/patient-guide.pdf", visitor.Page("/" + controller + "/GetPdfLink/1"));
                // GetAllid/53 returns 53 and its descendants 57, 62 and 63, each prefixed with a
                // colon; listdesc below returns the same ids joined by ", ".
                Assert.AreEqual(":53:57:62:63", visitor.Page("/" + controller + "/GetAllid/53"));
            }
            Assert.AreEqual("53, 57, 62, 63", Body(visitor.Post("/Pages/listdesc", "id", "53")));

            var admin = new SiteClient(loggedIn: true);
            // Each Qlink endpoint sets the Enb flag of menu group 1: path ending /1 turns Quick
            // Links on, /0 turns them off, and an anonymous GET is redirected to login.
            foreach (var path in new[] { "/Home/Qlink/0", "/SubHome/Qlink/0", "/Menugroups/Qlink/0" })
            {
                QuickLinks(admin, path.Replace("/0", "/1"), 1);
                StringAssert.Contains("<h2>Quick Links</h2>", visitor.Page("/"));
                StringAssert.Contains("/Account/Login?ReturnUrl=", Location(visitor.Get(path)));
                QuickLinks(admin, path, 0);
                StringAssert.DoesNotContain("<h2>Quick Links</h2>", visitor.Page("/"));
            }
            // Leaves Quick Links enabled, the state the home page assertions elsewhere rely on.
            QuickLinks(admin, "/Menugroups/Qlink/1", 1);
            StringAssert.Contains("<h2>Quick Links</h2>", visitor.Page("/"));
        }

        /// <summary>
        /// Calls an admin toggle, requires the literal reply "true", then reads Menugroups row 1 to
        /// confirm Enb now equals expected.
        /// </summary>
        private static void QuickLinks(SiteClient client, string path, int expected)
        {
            Assert.AreEqual("true", client.Page(path));
            using (var db = new pbwebEnt())
            {
                Assert.AreEqual(expected, db.Menugroups.Find(1).Enb, path);
            }
        }

        [Test]
        public void PdfPathsComeFromThePdfRecord()
        {
            // The public route returns the app-relative stored path, the admin route returns the
            // upload path, and the file itself starts with the %PDF signature.
            Assert.AreEqual("~/Content/PdfFiles/patient-guide.pdf", visitor.Page("/Content/PdfFiles/1"));
            Assert.AreEqual("~/Upload/Pdf/patient-guide.pdf", new SiteClient(loggedIn: true).Page("/Menugroups/PdfFiles?PdfId=1"));
            StringAssert.StartsWith("%PDF", visitor.Page("/Content/PdfFiles/patient-guide.pdf"));
        }

        [Test]
        public void ReplacingAUrlChangesEveryPage()
        {
            StringAssert.Contains("name=\"a\"", visitor.Page("/Home/RepURL"));
            StringAssert.Contains("name=\"b\"", visitor.Page("/SubHome/RepURL"));

            // Anonymous POST and GET to RepUrl2 are redirected to login, and page 63's stored
            // SubContent still holds "laptop".
            StringAssert.Contains("/Account/Login?ReturnUrl=", Location(visitor.Post("/Home/RepUrl2", "a", "a laptop", "b", "a tablet")));
            StringAssert.Contains("/Account/Login?ReturnUrl=", Location(visitor.Get("/SubHome/RepUrl2?a=a+laptop&b=a+tablet")));
            StringAssert.Contains("A phone or a laptop.", SubContentOf(63));

            var admin = new SiteClient(loggedIn: true);
            StringAssert.Contains("A phone or a laptop.", visitor.Page("/Offices/63"));
            // The extra page has only a title, so the replacement runs over every page, including
            // one with no content.
            AdminPagesTest.WithPage(new Page { Title = "Empty Notice" }, emptyId =>
            {
                // Replacing "a laptop" with "a tablet" changes both the stored SubContent and the
                // rendered page; the SubHome call then swaps it back.
                Assert.AreEqual(HttpStatusCode.OK, admin.Post("/Home/RepUrl2", "a", "a laptop", "b", "a tablet").StatusCode);
                StringAssert.Contains("A phone or a tablet.", SubContentOf(63));
                StringAssert.Contains("A phone or a tablet.", visitor.Page("/Offices/63"));
                admin.Page("/SubHome/RepUrl2?a=a+tablet&b=a+laptop");
                StringAssert.Contains("A phone or a laptop.", SubContentOf(63));
                // Calls with an empty search value on both controllers; no result is checked.
                admin.Page("/Home/RepUrl2?a=&b=x");
                admin.Page("/SubHome/RepUrl2?a=&b=x");
            });
        }

        /// <summary>
        /// Reads SubContent straight from the database, so the check does not depend on how the
        /// page renders it.
        /// </summary>
        private static string SubContentOf(int pageId)
        {
            using (var db = new pbwebEnt())
            {
                return db.Pages.Find(pageId).SubContent;
            }
        }

        [Test]
        public void FeedPagesShowTheFeedAndReturnToIt()
        {
            using (var db = new pbwebEnt())
            {
                // The newest feed is the one with the highest Id; First throws if the table is
                // empty.
                var newest = db.Feeds.OrderByDescending(f => f.Id).First();
                StringAssert.Contains("<h1>" + newest.Title + "</h1>", visitor.Page("/Feed/Index"));
                StringAssert.Contains("/Feed/RetrieveImage/" + newest.Id, visitor.Page("/Feed"));
            }
            // These GETs only need to return a page; nothing in the content is asserted.
            foreach (var path in new[] { "/Feed/Details/1", "/Feed/Create", "/Feed/Edit/1", "/Feed/Delete/1" })
            {
                visitor.Page(path);
            }
            // Posting a title to create, edit or delete redirects back to /Feed.
            foreach (var path in new[] { "/Feed/Create", "/Feed/Edit/1", "/Feed/Delete/1" })
            {
                Assert.AreEqual("/Feed", Location(visitor.Post(path, "Title", "x")), path);
            }
        }

        [Test]
        public void AboutContactAndHomeTileAreServedByBothHomes()
        {
            foreach (var controller in new[] { "Home", "SubHome" })
            {
                StringAssert.Contains("Your application description page.", visitor.Page("/" + controller + "/About"));
                StringAssert.Contains("Your contact page.", visitor.Page("/" + controller + "/Contact"));
                // HomeTile returns a fragment for menu 20 with no <html> wrapper, so it can be
                // inserted into an existing page.
                var tile = visitor.Page("/" + controller + "/HomeTile?menu_type=1&menu_id=20");
                StringAssert.Contains("data-menu-id=\"20\"", tile);
                StringAssert.DoesNotContain("<html>", tile);
            }
        }

        [Test]
        public void ErrorPathsAnswerWithTheirStatus()
        {
            var admin = new SiteClient(loggedIn: true);
            // A missing id answers 400 and an id that does not exist answers 404, on both public
            // and admin routes.
            Assert.AreEqual(HttpStatusCode.BadRequest, visitor.Get("/Pages/Detail").StatusCode);
            Assert.AreEqual(HttpStatusCode.NotFound, visitor.Get("/Offices/99999").StatusCode);
            Assert.AreEqual(HttpStatusCode.NotFound, visitor.Get("/Content/PdfFiles/99999").StatusCode);
            Assert.AreEqual(HttpStatusCode.NotFound, visitor.Get("/SubHome/Index").StatusCode);
            Assert.AreEqual(HttpStatusCode.NotFound, visitor.Get("/SubHome/Index/99999").StatusCode);
            Assert.AreEqual(HttpStatusCode.BadRequest, admin.Get("/Modals/Edit").StatusCode);
            Assert.AreEqual(HttpStatusCode.NotFound, admin.Get("/Modals/Edit/99999").StatusCode);
            Assert.AreEqual(HttpStatusCode.BadRequest, admin.Get("/Menugroups/Delete").StatusCode);
            Assert.AreEqual(HttpStatusCode.NotFound, admin.Get("/Menugroups/Delete/99999").StatusCode);
            Assert.AreEqual(HttpStatusCode.NotFound, admin.Post("/Pages/Delete/99999").StatusCode);

            // Page 20 has no password set, yet verification still answers 200 with the error text
            // rather than an error status.
            var noPassword = visitor.Post("/Pages/VerifyPassword", "Id", "20", "Password", "x");
            Assert.AreEqual(HttpStatusCode.OK, noPassword.StatusCode);
            StringAssert.Contains("ERROR: Password is not Correct", Body(noPassword));
            Assert.AreEqual("{\"success\":false,\"message\":\"Error\"}", Body(admin.Post("/Menugroups/DeleteSecurityAccount", "account_id", "99999")));

            var editor = new SiteClient();
            // Logs in as the editor account; GetLevel2List then refuses it with a JSON "Not
            // Authorized" reply.
            editor.Post("/Account/Login", "username", "editor", "password", "editor");
            Assert.AreEqual("{\"success\":false,\"message\":\"Not Authorized\"}", Body(editor.Post("/Menugroups/GetLevel2List")));
        }

        /// <summary>
        /// Returns the text between the first &lt;ul class='bcrumbs'&gt; and the next &lt;/ul&gt;;
        /// the marker is 20 characters long, so for a marker at index 100 the crumbs start at 120.
        /// </summary>
        private static string Breadcrumbs(string page)
        {
            var start = page.IndexOf("<ul class='bcrumbs'>") + "<ul class='bcrumbs'>".Length;
            return page.Substring(start, page.IndexOf("</ul>", start) - start);
        }
    }
}
