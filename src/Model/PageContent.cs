/*
 * Row type of the PageContents set: a titled, sortable, switchable sub-section linked to a page by
 * PageId.
 */
namespace pagebuilder.Model
{
    public class PageContent
    {
        public int Id { get; set; }
        public int? PageId { get; set; }
        public int? SortOrder { get; set; }
        public bool? Enable { get; set; }
        public string Title { get; set; }
        public string SubContent { get; set; }
    }
}
