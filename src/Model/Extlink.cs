/*
 * Row type of the Extlinks set in pbwebEnt: a link with title, URL, creation time, author, image
 * bytes and styling fields, plus nullable image, navbar and menu group ids.
 */
using System;

namespace pagebuilder.Model
{
    public class Extlink
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string UrlLink { get; set; }
        public DateTime? Created { get; set; }
        public string Author { get; set; }
        public int? ImageId { get; set; }
        public int? NavbarId { get; set; }
        public byte[] Img { get; set; }
        public int? IsExternal { get; set; }
        public string Icon { get; set; }
        public string Color { get; set; }
        public int? Alignment { get; set; }
        public string BannerColor { get; set; }
        public int? ImagePercentage { get; set; }
        public int? MenugroupId { get; set; }
    }
}
