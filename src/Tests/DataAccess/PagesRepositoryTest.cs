/*
 * Tests PagesRepository lookups for pages, parents, siblings, children and passwords against fixed
 * ids and titles. It also tests the StartsWith searches on ExtlinkRepository and PdfRepository.
 * Only testRetrievePageWithTerm carries [Test], so NUnit runs only that one.
 */
using NUnit.Framework;
using pagebuilder.Model;
using pagebuilder.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace solnovex.Tests.DataAccess
{
    public class PagesRepositoryTest
    {
        public void testRetrievePage()
        {
            PagesRepository pageRepository = new pagebuilder.Repositories.PagesRepository();
            Page queriedPage = pageRepository.RetrievePage(12);

            // Checks only that page 12 is found.
            Assert.True(queriedPage != null);

            int queriedId = queriedPage.Id;


            Assert.True(true);
        }

        public void testUpdatePagePassword()
        {
            PagesRepository pageRepository = new PagesRepository();
            pageRepository.ChangePagePassword(86, "ewcssword");
            // Passes unless ChangePagePassword throws.
            Assert.True(true);
        }


        public void testGetMenuGroupIDOfPage()
        {
            int pageId = 53;
            int expectedMenugroupId = 67;

            PagesRepository pageRepository = new PagesRepository();

            // The result is a nullable int compared with 67, so a page with no menu group fails
            // the assert.
            Assert.AreEqual(expectedMenugroupId, pageRepository.GetMenuGroupIdOfPage(pageId));

        }

        public void testGetChildrenPageIds()
        {
            int pageId = 15;
            int expectedSubPageId = 17;
            PagesRepository pageRepository = new PagesRepository();

            // The ids are nullable ints; Contains(17) works because the int converts implicitly to
            // int?.
            List<int?> childrenIds = pageRepository.GetChildrenPageIds(pageId);

            Assert.True(childrenIds.Contains(expectedSubPageId));
        }


        public void testCheckIfPageIsDirectParent()
        {
            PagesRepository pageRepository = new PagesRepository();

            bool isParent = pageRepository.CheckIfPageIsParent(57, 53);

            Assert.True(isParent);
        }

        public void testCheckIfPageIsSibling()
        {
            PagesRepository pageRepository = new PagesRepository();

            bool isSibling = pageRepository.CheckIfPageIsSibling(17, 18);

            Assert.True(isSibling);
        }
        public void testGetParentPage()
        {
            PagesRepository pageRepository = new PagesRepository();

            int? parentId = pageRepository.GetParentPageId(62);

            // Expects 53 as the parent of page 62, while testNullParent expects page 15 to have no
            // parent.
            Assert.AreEqual(53, parentId);


        }

        public void testGetPagePassword()
        {


            string pass = new PagesRepository().RetrievePagePassword(44);

            // "abcd" is the value PagesBusinessServiceTest writes to page 44, so this result
            // depends on that test having run.
            Assert.AreEqual("abcd", pass);

        }



        public void testNullParent()
        {
            PagesRepository pageRepository = new PagesRepository();
            int? parentId = pageRepository.GetParentPageId(15);
            Assert.IsNull(parentId);

        }


        [Test]
        public void testRetrievePageWithTerm()
        {
            PagesRepository pageRepository = new PagesRepository();
            List<Page> pages = pageRepository.GetPageViaStartsWith("T", 0);
            Assert.True(pages.Any(pg => pg.Title == "Team"));
            Assert.True(pages.Any(pg => pg.Title == "Take advantage of PririDex's iSelectMD - Telemedicine, available 24 hours a day"));
            // The terms are lowercase and "portal" does not begin "Patient Portal", so these
            // asserts hold only if the search is not a case-sensitive match at the start of the
            // title.
            Assert.True(new ExtlinkRepository().GetExtLinksViaStartsWith("portal").Any(e => e.Title == "Patient Portal"));
            Assert.True(new PdfRepository().GetPdfsViaStartsWith("guide").Any(p => p.Title == "Patient Guide"));

        }

      
    }
}
