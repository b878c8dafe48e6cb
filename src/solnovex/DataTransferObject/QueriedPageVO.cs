/*
 * Read-only result of a page query, holding the page's id, title, content and type.
 */
namespace solnovex.DataTransferObject
{
    public class QueriedPageVO
    {
        private readonly int pageId;
        private readonly string pageTitle;
        private readonly string pageContent;
        private readonly string pageType;

        public QueriedPageVO(int pageId, string pageTitle, string pageContent, string pageType)
        {
            this.pageId = pageId;
            this.pageTitle = pageTitle; 
            // Null content becomes "", so PageContent is never null, while a null title or type is
            // stored as given.
            this.pageContent = pageContent == null ? "" : pageContent;
            this.pageType = pageType;
        }

        public int PageId { get => pageId;}
        public string PageTitle { get => pageTitle;}
        public string PageContent { get => pageContent;}
        public string PageType { get => pageType; }
    }
}
