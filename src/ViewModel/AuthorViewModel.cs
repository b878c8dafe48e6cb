/*
 * Author data for views: names, position, summary, biography, contact details, creation time and
 * image bytes, with no Id field.
 */
using System;

namespace pagebuilder.ViewModel
{
    public class AuthorViewModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Position { get; set; }
        public string Summary { get; set; }
        public string Biography { get; set; }
        public DateTime? Created { get; set; }
        public int? ImageId { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public byte[] Img { get; set; }
    }
}
