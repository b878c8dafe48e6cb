/*
 * Row type of the Feeds set: titled contents, two URLs, creation time, optional image, with a text
 * EnableFeed and a nullable numeric Enb.
 */
using System;

namespace pagebuilder.Model
{
    public class Feed
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Contents { get; set; }
        public string EnableFeed { get; set; }
        public string TwitterUrl { get; set; }
        public string HomeUrl { get; set; }
        public DateTime? Created { get; set; }
        public int? ImageId { get; set; }
        public byte[] Img { get; set; }
        public int? Enb { get; set; }
    }
}
