/*
 * View model for one menu group entry: name, parent link, type, sort order and enabled flag, with
 * nullable ids for the page, external link, PDF or modal it may point to.
 */
namespace pagebuilder.ViewModel
{
    public class MenugroupViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? PageId { get; set; }
        public int? ParentId { get; set; }
        public int? IsParent { get; set; }
        public int? Type { get; set; }
        public int? ExtlinkId { get; set; }
        public int? PdfId { get; set; }
        public int? ModalId { get; set; }
        public int? SortOrder { get; set; }
        public int? Enb { get; set; }
        public int SubHome { get; set; }
        public int? SubHomeMain { get; set; }
        /// <summary>
        /// Each nested model is created up front, so its properties can be read or set without a
        /// null check.
        /// </summary>
        public PageModel PageModel { get; set; } = new PageModel();
        public PdfModel PdfModel { get; set; } = new PdfModel();
        public ExtLinkModel ExtLinkModel { get; set; } = new ExtLinkModel();
        public ModalModel ModalModel { get; set; } = new ModalModel();
        public FeedViewModel FeedModel { get; set; } = new FeedViewModel();
    }
}
