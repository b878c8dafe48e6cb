/*
 * Page-level business logic sits between callers and the page, external-link and PDF repositories.
 * It merges title searches across the three sources, builds and reads cached validation records,
 * and updates passwords for one page or a subtree. The password-prompt decision is the central
 * path. VerifyPageNeedsPasswordPrompt hands a page id and the caller's list of already validated
 * pages to ShouldBePagePrompted, which tries the cache, the parent, the children and the siblings
 * in turn and stops at the first match. Each check re-reads passwords through RetrievePassword, so
 * the answer follows the stored passwords and not only the cached values.
 */
using System.Collections.Generic;
using pagebuilder.Repositories;
using solnovex.DataTransferObject;
using System.Linq;
using pagebuilder.Model;

namespace solnovex.BusinessService
{
    public class PagesBusinessService
    {
        /// <summary>
        /// The three repositories are created once per service instance and shared by every method;
        /// none is injected.
        /// </summary>
        private readonly PagesRepository pagesRepository = new PagesRepository();
        private readonly ExtlinkRepository extLinkRepository = new ExtlinkRepository();
        private readonly PdfRepository pdfRepository = new PdfRepository();
        /// <summary>
        /// Queries each source with the same prefix and cap and maps each row to a QueriedPageVO
        /// tagged "Page", "ExtLinks" or "Pdfs". The lists are then joined with pages first, then
        /// links, then PDFs. The cap applies per source, so up to 150 results can come back, for
        /// example 50 pages, 50 links and 50 PDFs. The third VO field holds SubContent for pages
        /// but the link value for external links and PDFs.
        /// </summary>
        public List<QueriedPageVO> RetrievePagesViaTitleStartsWith(string pageTitleSearchTerm)
        {
            System.Console.WriteLine("In PagesBusinessService#RetrievePagesViaTitleSearch");
            const int limitMaxReturned = 50;
            List<Page> pages = pagesRepository.GetPageViaStartsWith(pageTitleSearchTerm, limitMaxReturned);
            List<QueriedPageVO> pageVOlist = pages.Select(pg => new QueriedPageVO(pg.Id, pg.Title, pg.SubContent, "Page"))
                .ToList();

            List<Extlink> extlinks = extLinkRepository.GetExtLinksViaStartsWith(pageTitleSearchTerm, limitMaxReturned);
            List<QueriedPageVO> extlinksVOlist = extlinks.Select(pg => new QueriedPageVO(pg.Id, pg.Title, pg.UrlLink, "ExtLinks"))
                .ToList();

            List<Pdf> pdfs = pdfRepository.GetPdfsViaStartsWith(pageTitleSearchTerm, limitMaxReturned);
            List<QueriedPageVO> pdfVOList = pdfs.Select(pg => new QueriedPageVO(pg.Id, pg.Title, pg.ExLink, "Pdfs"))
                .ToList();

            pageVOlist = pageVOlist.Concat(extlinksVOlist).Concat(pdfVOList).ToList();
            System.Console.WriteLine("Exiting PagesBusinessService#RetrievePagesViaTitleSearch");
            return pageVOlist;
        }
        
        /// <summary>
        /// Captures the page's current password and title alongside its id. A later
        /// AreSamePasswordAsCache call compares the stored password with this snapshot, so a
        /// password changed since then no longer matches.
        /// </summary>
        public PageValidationVO CreateCachedPageValidationVO(int pageId)
        {
            System.Console.WriteLine("In PagesBusinessService#CreateCachedPageValidationVO");
            var current_page = pagesRepository.RetrievePage(pageId);
            var validatedPageVO = new PageValidationVO(pageId, current_page.Password, current_page.Title);
            System.Console.WriteLine("Exiting PagesBusinessService#CreateCachedPageValidationVO");
            return validatedPageVO;
        }
        /// <summary>
        /// Falls back to a pair of empty strings when the id is null or no page is found, so
        /// callers always get a non-null VO.
        /// </summary>
        public PageMetadataVO GetPageMetaData(int? pageId)
        {
            System.Console.WriteLine("In PagesBusinessService#GetPageMetaData");
            var pageMetaData = new PageMetadataVO(string.Empty, string.Empty);
            if (pageId != null)
            {
                var page = RetrievePage(pageId);
                if (page != null)
                {
                    pageMetaData = new PageMetadataVO(page.MetaDescription, page.MetaKeywords);
                }
            }
            System.Console.WriteLine("Exiting PagesBusinessService#GetPageMetaData");
            return pageMetaData;
        }
        /// <summary>
        /// Returns true when the page needs a password prompt. validatedPages is the caller's list
        /// of pages already validated, in the shape built by CreateCachedPageValidationVO.
        /// </summary>
        public bool VerifyPageNeedsPasswordPrompt(
            int currentPageId, 
            List<PageValidationVO> validatedPages)
        {
            System.Console.WriteLine("In PagesBusinessService#VerifyPageNeedsPasswordPrompt");
            System.Console.WriteLine("Now checking if Page with pageId: " + currentPageId + " should be prompted");

            bool needsPasswordPrompt = ShouldBePagePrompted(currentPageId, validatedPages);

            System.Console.WriteLine("Exiting PagesBusinessService#VerifyPageNeedsPasswordPrompt");
            return needsPasswordPrompt;
        }
        /// <summary>
        /// Compares the two pages' stored passwords with string equality; the ids are passed
        /// straight to the repository, null included.
        /// </summary>
        public bool HaveSamePagePassWord(int? pageId, int? comparePageId)
        {
            System.Console.WriteLine("In PagesBusinessService#HaveSamePagePassWord");
            string pagePassword = RetrievePassword(pageId);
            string comparePagePassWord = RetrievePassword(comparePageId);
            System.Console.WriteLine("In PagesBusinessService#HaveSamePagePassWord");
            return pagePassword.Equals(comparePagePassWord);
        }
        
        public string RetrievePassword(int? pageId)
        {
            System.Console.WriteLine("In PagesBusinessService#RetrievePassword");
            System.Console.WriteLine("Now getting the password of Page with pageId: " + pageId);
            string password = pagesRepository.RetrievePagePassword(pageId);
            System.Console.WriteLine("Finished the password of Page with pageId: " + pageId);
            System.Console.WriteLine("Exiting PagesBusinessService#RetrievePassword");
            return password;
        }
        /// <summary>
        /// Passes a depth limit of five to the repository, the same limit MassChangePagePassword
        /// uses, so both work on the same set of ids.
        /// </summary>
        public List<int?> RetrieveCurrentPageAndChildrenPagesIds(int? pageId)
        {
            System.Console.WriteLine("In PagesBusinessService#RetrieveCurrentPageAndChildrenPagesIds");
            const int MaxLevelDeep = 5;
            List<int?> allAffectedPageIds = pagesRepository.GetCurrentPageAndDescendantPagesIds(pageId, MaxLevelDeep);
            System.Console.WriteLine("Exiting PagesBusinessService#RetrieveCurrentPageAndChildrenPagesIds");
            return allAffectedPageIds;
        }
        /// <summary>
        /// The null-conditional check returns false when the page is missing or has no password. A
        /// page without a password therefore never verifies, whatever the entry.
        /// </summary>
        public bool VerifyPagePassword(int? pageId, string passwordEntry)
        {
            System.Console.WriteLine("In PagesBusinessService#VerifyPagePassword");
            System.Console.WriteLine("Now verifying password for Page: " + pageId);
            var pg = RetrievePage(pageId);
            bool verified = pg?.Password != null && pg.Password.Equals(passwordEntry);
            System.Console.WriteLine("Finished verifying password");
            System.Console.WriteLine("Exiting PagesBusinessService#VerifyPagePassword");
            return verified;
        }
        public Page RetrievePage(int? pageId)
        {
            System.Console.WriteLine("In PagesBusinessService#RetrievePage");
            System.Console.WriteLine("Now retrieving page");
            Page page = pagesRepository.RetrievePage(pageId);
            System.Console.WriteLine("Finished retrieving page");
            System.Console.WriteLine("Exiting PagesBusinessService#RetrievePage");
            return page;
        }
        
        /// <summary>
        /// Changes only the given page; MassChangePagePassword also covers descendants.
        /// </summary>
        public void SinglePageChangePassword(int? pageId, string newPassword)
        {
            System.Console.WriteLine("In PagesBusinessService#SinglePageChangePassword");
            System.Console.WriteLine("Now changing password for single page");
            pagesRepository.ChangePagePassword(pageId, newPassword);
            System.Console.WriteLine("Finished changing password for single page");
            System.Console.WriteLine("In PagesBusinessService#SinglePageChangePassword");
        }

        /// <summary>
        /// Collects the page and its descendants, passing a depth limit of five to the repository,
        /// then updates every collected id in one repository call.
        /// </summary>
        public void MassChangePagePassword(int? pageId, string newPassword)
        {
            System.Console.WriteLine("In PagesBusinessService#MassChangePagePassword");
            System.Console.WriteLine("Now cascade changing password");
            const int MaxLevelDeep = 5;
            List<int?> allAffectedPageIds = pagesRepository.GetCurrentPageAndDescendantPagesIds(pageId, MaxLevelDeep);
            pagesRepository.MassChangePagePassword(allAffectedPageIds, newPassword);
            System.Console.WriteLine("Finished cascade changing password");
            System.Console.WriteLine("Exiting PagesBusinessService#MassChangePagePassword");
        }

        #region Helper methods
        /// <summary>
        /// The else-if chain runs the four checks in a fixed order and stops at the first true
        /// result, so later checks and their repository queries are skipped. The page is prompted
        /// only when all four fail.
        /// </summary>
        private bool ShouldBePagePrompted(int currentPageId, List<PageValidationVO> validatedPages)
        {
            bool yesForPrompt = true;
            if (AreSamePasswordAsCache(currentPageId, validatedPages))
            {
                yesForPrompt = false;
            }
            else if (AreSamePasswordAsParents(currentPageId, validatedPages))
            {
                yesForPrompt = false;
            }
            else if (AreSamePasswordAsChildren(currentPageId, validatedPages))
            {
                yesForPrompt = false;
            }
            else if (AreSamePasswordAsSiblings(currentPageId, validatedPages))
            {
                yesForPrompt = false;
            }
            return yesForPrompt;
        }
        /// <summary>
        /// SingleOrDefault throws if the list holds two entries for the same id, so callers must
        /// keep ids unique. A found entry's cached password is compared with the current stored
        /// one. For example, cached "abc" against stored "abc" skips the prompt, while stored "xyz"
        /// forces it.
        /// </summary>
        private bool AreSamePasswordAsCache(int currentPageId, 
            List<PageValidationVO> validatedPages)
        {
            bool isSamePass = false;
            var pageVO = validatedPages.Where(pv => pv.PageId == currentPageId)
                .SingleOrDefault();
            if (pageVO != null)
            {
                string cachedPassword = pageVO.CachedPassword;
                string passwordRetrieved = RetrievePassword(currentPageId);
                isSamePass = cachedPassword.Equals(passwordRetrieved);
            }
            
            return isSamePass;
        }
        /// <summary>
        /// Skips the prompt only when the parent appears in the validated list and shares the
        /// current page's stored password.
        /// </summary>
        private bool AreSamePasswordAsParents(int currentPageId, 
            List<PageValidationVO> validatedPages)
        {
            bool isSamePass = false;
            int? parentId = pagesRepository.GetParentPageId(currentPageId);
            var pageVO = validatedPages.Where(pv => pv.PageId == parentId)
                .SingleOrDefault();
            if (pageVO != null)
            {
                isSamePass = HaveSamePagePassWord(parentId, currentPageId);
            }
            return isSamePass;
        }
        /// <summary>
        /// Keeps only cached entries whose ids are direct children of this page, then returns true
        /// if any of them shares its password. Any stops at the first match, so later children are
        /// not queried.
        /// </summary>
        private bool AreSamePasswordAsChildren(int currentPageId, 
            List<PageValidationVO> validatedPages)
        {
            bool isSamePass = false;
            HashSet<int?> childrenPageIds = pagesRepository.GetChildrenPageIds(currentPageId).ToHashSet();
            List<PageValidationVO> childrenPageValidatedPages = validatedPages
                .Where(pv => childrenPageIds.Contains(pv.PageId))
                .ToList();

            if (childrenPageValidatedPages.Any())
            {
                isSamePass = childrenPageValidatedPages.Any(pv => HaveSamePagePassWord(currentPageId, pv.PageId));
            }
            return isSamePass;
        }
        /// <summary>
        /// A page with no parent returns false without querying siblings. Otherwise validated
        /// siblings are matched the same way as in the children check.
        /// </summary>
        private bool AreSamePasswordAsSiblings(int currentPageId, 
            List<PageValidationVO> validatedPages)
        {
            bool isSamePass = false;
            int? parentPageId = pagesRepository.GetParentPageId(currentPageId);
            if (parentPageId != null)
            {
                HashSet<int?> siblingPageIds = pagesRepository.GetSiblingPageIds(currentPageId).ToHashSet();
                List<PageValidationVO> siblingPageValidatedPages = validatedPages
                    .Where(pv => siblingPageIds.Contains(pv.PageId))
                    .ToList();
                
                isSamePass = siblingPageValidatedPages
                    .Any(pv => HaveSamePagePassWord(currentPageId, pv.PageId));
            }

            return isSamePass;
        }
        #endregion
    }
}
