/*
 * Pairs a page id with a cached password and an optional page title. The tests pass lists of these
 * to VerifyPageNeedsPasswordPrompt. All three fields are readonly.
 */
using System;

namespace solnovex.DataTransferObject
{
    public class PageValidationVO
    {
        private readonly int pageId;
        private readonly String cachedPassword;
        private readonly string pageTitle;

        public PageValidationVO(int pageId, string cachedPassword, string pageTitle)
        {
            this.pageId = pageId;
            this.cachedPassword = cachedPassword;
            this.pageTitle = pageTitle;
        }

        /// <summary>
        /// The two-argument form sets PageTitle to an empty string, never null.
        /// </summary>
        public PageValidationVO(int pageId, string cachedPassword) : this(pageId, cachedPassword,string.Empty) { }

        public int PageId { get => pageId; }
        public String CachedPassword { get => cachedPassword; }

        public string PageTitle { get => pageTitle; }
    }
}
