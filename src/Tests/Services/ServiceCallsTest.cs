/*
 * Service and repository tests that run against the seeded database. They check that image uploads
 * land in new rows, that menu-tree and page-tree lookups follow ParentId down to a given depth,
 * when a cached page password spares a visitor the prompt, and how posted sub-content arrays
 * become enable-flagged triples and PageContent rows. Rows a test adds are removed again and the
 * Menugroups id sequence is reset, so fixed ids that other tests rely on stay valid.
 */
using NUnit.Framework;
using pagebuilder.Model;
using pagebuilder.Repositories;
using pagebuilder.Services;
using pagebuilder.ViewModel;
using solnovex.BusinessService;
using solnovex.DataTransferObject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;

namespace solnovex.Tests.Services
{
    public class ServiceCallsTest
    {
        /// <summary>
        /// Upload content served by PostedFile; each stored Img must equal these bytes exactly.
        /// </summary>
        private static readonly byte[] Picture = { 137, 80, 78, 71, 1, 2, 3 };

        [Test]
        public void UploadedImagesAreStoredWithANewRecord()
        {
            // Each UploadImageInDataBase is expected to return 1 and to create a row from the view
            // model, which is then found below by its unique name.
            Assert.AreEqual(1, new AuthorRepository().UploadImageInDataBase(new PostedFile(), new AuthorViewModel { FirstName = "Jane", LastName = "Upload" }));
            Assert.AreEqual(1, new ExtlinkRepository().UploadImageInDataBase(new PostedFile(), new ExtlinkViewModel { Title = "Uploaded Link", UrlLink = "/" }));
            Assert.AreEqual(1, new FeedRepository().UploadImageInDataBase(new PostedFile(), new FeedViewModel { Title = "Uploaded Feed" }));
            using (var db = new pbwebEnt())
            {
                CollectionAssert.AreEqual(Picture, db.Authors.Single(a => a.LastName == "Upload").Img);
                CollectionAssert.AreEqual(Picture, db.Extlinks.Single(e => e.Title == "Uploaded Link").Img);
                CollectionAssert.AreEqual(Picture, db.Feeds.Single(f => f.Title == "Uploaded Feed").Img);
            }
        }

        [Test]
        public void MenuTreeLookUpsFollowParentIds()
        {
            var service = new MenuGroupsBusinessService();
            var children = new[] { "Take advantage of PririDex's iSelectMD - Telemedicine, available 24 hours a day", "Virtual Visits FAQ" };
            // Menu group 67 and page 53 are expected to give the same two children in the same
            // order. An unknown page gives an empty list rather than an error.
            CollectionAssert.AreEqual(children, service.RetrieveChildMenuGroupsOfMenugroup(67).Select(m => m.Name));
            CollectionAssert.AreEqual(children, service.RetrieveChildMenuGroupsOfPage(53).Select(m => m.Name));
            CollectionAssert.IsEmpty(service.RetrieveChildMenuGroupsOfPage(99999));

            var repository = new MenugroupRepository();
            // Depth 1 stops at the direct children 68 and 69, and depth 2 adds the grandchild 75.
            CollectionAssert.AreEqual(new[] { 67, 68, 69 }, repository.GetCurrentMenuGroupAndDescendantMenuGroupIds(67, 1));
            CollectionAssert.AreEqual(new[] { 67, 68, 69, 75 }, repository.GetCurrentMenuGroupAndDescendantMenuGroupIds(67, 2));
            using (var db = new pbwebEnt())
            {
                // A temporary grandchild under 68 must appear ahead of 75 even though its new Id
                // is larger, so the result is not ordered by Id.
                var grandchild = db.Menugroups.Add(new Menugroup { Name = "Night Visits", PageId = 57, ParentId = 68, Type = 1 });
                db.SaveChanges();
                try
                {
                    CollectionAssert.AreEqual(new[] { 67, 68, 69, grandchild.Id, 75 }, repository.GetCurrentMenuGroupAndDescendantMenuGroupIds(67, 2));
                }
                finally
                {
                    db.Menugroups.Remove(grandchild);
                    db.SaveChanges();
                    // Resets the Menugroups sequence after the delete, so the removed Id is handed
                    // out again and later id predictions still hold.
                    Site.AdminPagesTest.RestartIds(db, "Menugroups");
                }
            }
        }

        [Test]
        public void PageAndDescendantIdsStopAtTheDepth()
        {
            var repository = new PagesRepository();
            // Depth 0 gives only the page, depth 5 reaches no further than 63, and an unknown page
            // returns just itself.
            CollectionAssert.AreEqual(new int?[] { 53 }, repository.GetCurrentPageAndDescendantPagesIds(53, 0));
            CollectionAssert.AreEqual(new int?[] { 53, 57, 62 }, repository.GetCurrentPageAndDescendantPagesIds(53, 1));
            CollectionAssert.AreEqual(new int?[] { 53, 57, 62, 63 }, repository.GetCurrentPageAndDescendantPagesIds(53, 5));
            CollectionAssert.AreEqual(new int?[] { 99999 }, repository.GetCurrentPageAndDescendantPagesIds(99999, 5));
        }

        [Test]
        public void PasswordPromptIsSkippedForTheCachedPageItsParentChildrenAndSiblings()
        {
            var repository = new PagesRepository();
            // Pages 15, 17 and 18 get the same password. The checks below treat 15 as the parent
            // of 17 and 18 as its sibling.
            foreach (var id in new[] { 15, 17, 18 })
            {
                repository.ChangePagePassword(id, "family");
            }
            var service = new PagesBusinessService();

            // A cached entry for the page itself passes only with the current password, while a
            // cached parent, child or sibling passes with any password. An empty cache prompts.
            Assert.IsFalse(service.VerifyPageNeedsPasswordPrompt(17, Cache(17, "family")));
            Assert.IsTrue(service.VerifyPageNeedsPasswordPrompt(17, Cache(17, "old password")));
            Assert.IsFalse(service.VerifyPageNeedsPasswordPrompt(17, Cache(15, "any")));
            Assert.IsFalse(service.VerifyPageNeedsPasswordPrompt(15, Cache(17, "any")));
            Assert.IsFalse(service.VerifyPageNeedsPasswordPrompt(17, Cache(18, "any")));
            Assert.IsTrue(service.VerifyPageNeedsPasswordPrompt(17, new List<PageValidationVO>()));

            // The comparison is case-sensitive, and an unknown page fails.
            Assert.IsTrue(service.VerifyPagePassword(17, "family"));
            Assert.IsFalse(service.VerifyPagePassword(17, "Family"));
            Assert.IsFalse(service.VerifyPagePassword(99999, "family"));
        }

        [Test]
        public void SubContentsArePairedWithTheirEnableFlags()
        {
            var service = new PageContentsService();
            var contents = new[] { "First", "<p>one</p>", "Second", "<p>two</p>", "Third", "<p>three</p>" };

            // The flat array alternates section title and text. With two flags for three sections,
            // the third section's flag comes out false.
            var edited = service.GetSubContents(contents, new[] { "false", "true" }, 15);
            CollectionAssert.AreEqual(new[] { false, true, false }, edited.Select(c => c.Item1));
            CollectionAssert.AreEqual(new[] { "First", "Second", "Third" }, edited.Select(c => c.Item2));
            CollectionAssert.AreEqual(new[] { "<p>one</p>", "<p>two</p>", "<p>three</p>" }, edited.Select(c => c.Item3));

            // With no flags only the first section is enabled; with null flags and a page id every
            // section is disabled.
            CollectionAssert.AreEqual(new[] { true, false, false }, service.GetSubContents(contents).Select(c => c.Item1));
            CollectionAssert.AreEqual(new[] { false, false, false }, service.GetSubContents(contents, null, 15).Select(c => c.Item1));

            // Each triple becomes a PageContent for page 15 whose SortOrder is its position, here
            // 0, 1 and 2. An empty list yields null, not an empty list.
            var pageContents = service.GetPageContents(15, edited);
            CollectionAssert.AreEqual(new int?[] { 0, 1, 2 }, pageContents.Select(c => c.SortOrder));
            Assert.IsTrue(pageContents.All(c => c.PageId == 15));
            CollectionAssert.AreEqual(new bool?[] { false, true, false }, pageContents.Select(c => c.Enable));
            Assert.IsNull(service.GetPageContents(15, new List<Tuple<bool, string, string>>()));
        }

        private static List<PageValidationVO> Cache(int pageId, string password)
        {
            return new List<PageValidationVO> { new PageValidationVO(pageId, password) };
        }

        /// <summary>
        /// Minimal upload stub that overrides only the stream and its length; each read of
        /// InputStream gets a fresh stream over Picture.
        /// </summary>
        private class PostedFile : HttpPostedFileBase
        {
            public override Stream InputStream => new MemoryStream(Picture);

            public override int ContentLength => Picture.Length;
        }
    }
}
