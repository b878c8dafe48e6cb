/*
 * Row type of the Pages set in pbwebEnt: title, summary, main text, meta description and keywords,
 * page URL and icon, two image byte arrays, and nullable flags and ids for publishing, author,
 * image, navbar and side navigation. Its ordered sub-sections are kept as separate PageContent
 * rows.
 */
using System;
using System.Collections.Generic;

namespace pagebuilder.Model
{
    public class Page
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public int? ShowSum { get; set; }
        public string Maintext { get; set; }
        public DateTime? Created { get; set; }
        public string MetaDescription { get; set; }
        public string MetaKeywords { get; set; }
        public int? Publish { get; set; }
        public int? AuthorId { get; set; }
        public int? ImageId { get; set; }
        public int? NavbarId { get; set; }
        public int? SidenavId { get; set; }
        public byte[] Img { get; set; }
        public byte[] ImgHome { get; set; }
        public string Icon { get; set; }
        public string PageUrl { get; set; }
        public string SubContent { get; set; }
        public string menuitems { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// The property is not virtual, so EF6 never lazy-loads it; it holds rows only when a query
        /// includes them or they are already tracked, and is otherwise null.
        /// </summary>
        public ICollection<PageContent> PageContents { get; set; }
    }
}
