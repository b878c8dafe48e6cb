/*
 * NUnit tests that check how PagesBusinessService changes passwords, verifies them and decides
 * whether to prompt, using fixed page ids such as 15, 44 and 53. Each test builds a real service
 * with no mocks, so results depend on whatever data the service reads and writes. NUnit runs only
 * the methods marked [Test]; the others are plain methods. The tests store passwords on shared
 * pages, so one test's writes can change what a later test sees.
 */
using NUnit.Framework;
using pagebuilder.Repositories;
using solnovex.BusinessService;
using solnovex.DataTransferObject;
using System.Collections.Generic;


namespace solnovex.Tests.BusinessService
{
    public class PagesBusinessServiceTest
    {
        /// <summary>
        /// Stores "first" on page 15, reads it back, then mass-changes the password to "1234". The
        /// final assert holds only if the two stored values differ.
        /// </summary>
        public void testCascadeChangePasswordAndVerification()
        {
            PagesBusinessService pgBS = new PagesBusinessService();
            pgBS.SinglePageChangePassword(15, "first");

            var pages = pgBS.RetrievePage(15);

            var password1 = pages.Password;

            //Act
            pgBS.MassChangePagePassword(15, "1234");
            var pages2 = pgBS.RetrievePage(15);
            Assert.False(password1.Equals(pages2.Password));

            
        }

        /// <summary>
        /// Sets "first" on page 53 and expects verification with a different string to fail.
        /// </summary>
        public void tessPasswordVerification()
        {
            PagesBusinessService pgbs = new PagesBusinessService();
            pgbs.MassChangePagePassword(53, "first");
            var isMatched = pgbs.VerifyPagePassword(53, "wrongpassword");
            Assert.False(isMatched);
            

        }

       [Test]
        public void massPasswordChange()
        {
            
            PagesBusinessService pbs = new PagesBusinessService();
            // Has no assertion, so it passes unless the call with an empty password throws.
            pbs.MassChangePagePassword(53, "");
        }

        public void testCheckCorrectPasswordProcessing()
        {
            
        }

        public void testGetParentPassword()
        {
            PagesBusinessService pbs = new PagesBusinessService();
            pbs.SinglePageChangePassword(15, "asfas");
        }

        [Test]

        public void testVerifyPagePromptingParentCacheToCurrent()
        {
            // The cache holds page 15 with a password other than the "abcd" just set on page 44.
            // The test expects that entry not to spare page 44 from a prompt.
            int parentPage = 15;
            int currentPage = 44;
            string corrPass = "abcd";

            List<PageValidationVO> cache = new List<PageValidationVO>();
            cache.Add(new PageValidationVO(parentPage, "12345678"));

            PagesBusinessService pagebs = new PagesBusinessService();
            pagebs.SinglePageChangePassword(currentPage, corrPass);
            bool isPromptable = pagebs.VerifyPageNeedsPasswordPrompt(currentPage, cache);
            Assert.True(isPromptable);
        }

        [Test]
        public void testVerifyPagePromptingChildrenCacheToCurrent()
        {
            // This is the reverse of the previous test: the cache holds page 44 and the prompt
            // check is made for page 15.
            int parentPage = 15;
            int currentPage = 44;
            string corrPass = "doesNotMatch";

            List<PageValidationVO> cache = new List<PageValidationVO>();
            cache.Add(new PageValidationVO(currentPage, "Cached Password Does not matter in this test"));

            PagesBusinessService pagebs = new PagesBusinessService();
            pagebs.SinglePageChangePassword(currentPage, corrPass);
            bool isPromptable = pagebs.VerifyPageNeedsPasswordPrompt(parentPage, cache);
            Assert.True(isPromptable);
        }


        [Test]
        public void testVerifyPagePromptingSiblingCache()
        {
            // The cache entry is for page 44 and the check is made for page 17, so the test
            // expects no carry-over between these two pages.
            int siblingPage = 17;
            int currentPage = 44;
            string corrPass = "doesNotMatch";

            List<PageValidationVO> cache = new List<PageValidationVO>();
            cache.Add(new PageValidationVO(currentPage, "Cached Password Does not matter in this test"));

            PagesBusinessService pagebs = new PagesBusinessService();
            pagebs.SinglePageChangePassword(currentPage, corrPass);
            bool isPromptable = pagebs.VerifyPageNeedsPasswordPrompt(siblingPage, cache);
            Assert.True(isPromptable);

        }
    }
}
