/*
 * Saves external link entries with an uploaded image and looks them up by title text, using one
 * context per repository instance.
 */
using System.Collections.Generic;
using System.Linq;
using pagebuilder.Model;
using pagebuilder.ViewModel;
using System.Web;
using System.IO;

namespace pagebuilder.Repositories
{
    public class ExtlinkRepository
    {
        private readonly pbwebEnt db = new pbwebEnt();
        /// <summary>
        /// Copies the view model, including the image bytes it first sets on it, into a new
        /// Extlink. Returns 1 when exactly one row is saved, else 0.
        /// </summary>
        public int UploadImageInDataBase(HttpPostedFileBase file, ExtlinkViewModel ExtlinkViewModel)
        {
            ExtlinkViewModel.Img = ConvertToBytes(file);
            Extlink extlink = new Extlink()
            {
                Title = ExtlinkViewModel.Title,
                UrlLink = ExtlinkViewModel.UrlLink,
                Created = ExtlinkViewModel.Created,
                Author = ExtlinkViewModel.Author,
                ImageId = ExtlinkViewModel.ImageId,
                NavbarId = ExtlinkViewModel.NavbarId,
                Img = ExtlinkViewModel.Img,
                IsExternal = ExtlinkViewModel.IsExternal              
            };

            db.Extlinks.Add(extlink);
            int a = db.SaveChanges();
            if (a == 1)
            {
                return 1;
            }
            return 0;
        }

        //Untuk convert image menjadi byte
        public byte[] ConvertToBytes(HttpPostedFileBase image)
        {
            byte[] imageBytes = null;
            BinaryReader reader = new BinaryReader(image.InputStream);
            imageBytes = reader.ReadBytes(image.ContentLength);
            return imageBytes;
        }

        public List<Extlink> GetExtLinksViaStartsWith(string searchTerm, int numberOfPages = 0)
        {
            // Matches titles that contain the term anywhere, ignoring case, not only those that
            // start with it. Every match is loaded before any limit is applied.
            var extLinks = db.Extlinks.Where(pg => pg.Title.ToLower().Contains(searchTerm.ToLower())).ToList();

            // A numberOfPages above zero caps the list. For example, 12 matches with 5 keep the
            // first 5 in the order the query returned them, since no sort is applied. Zero or less
            // returns every match.
            if (extLinks.Count > 0 && numberOfPages > 0)
            {
                extLinks = extLinks.Take(numberOfPages).ToList();

            }

            return extLinks;
        }
    }

}
