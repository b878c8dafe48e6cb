/*
 * Row type of the Pdfs set: title, summary, creation time, publish flag, file name, image bytes,
 * navbar id, and an IsExternal and ExLink pair.
 */
using System;

namespace pagebuilder.Model
{
    public class Pdf
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public DateTime? Created { get; set; }
        public int? Publish { get; set; }
        public byte[] Img { get; set; }
        public string FileName { get; set; }
        public int? NavbarId { get; set; }
        public int? IsExternal { get; set; }
        public string ExLink { get; set; }
    }
}
