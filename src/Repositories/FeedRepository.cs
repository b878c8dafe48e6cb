/*
 * Creates a feed entry from form data and an uploaded image, storing the file's raw bytes on the
 * Feed row.
 */
using pagebuilder.Model;
using pagebuilder.ViewModel;
using System.Web;
using System.IO;

namespace pagebuilder.Repositories
{
    public class FeedRepository
    {
        private readonly pbwebEnt db = new pbwebEnt();
        /// <summary>
        /// Sets the view model's Img from the file before copying it. Returns 1 only if SaveChanges
        /// writes exactly one row, otherwise 0.
        /// </summary>
        public int UploadImageInDataBase(HttpPostedFileBase file, FeedViewModel FeedViewModel)
        {
            FeedViewModel.Img = ConvertToBytes(file);
            Feed feed = new Feed()
            {
                Title = FeedViewModel.Title,
                Contents = FeedViewModel.Contents,
                TwitterUrl = FeedViewModel.TwitterUrl,
                HomeUrl = FeedViewModel.HomeUrl,
                Created = FeedViewModel.Created,
                Img = FeedViewModel.Img
            };
            db.Feeds.Add(feed);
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
            // Loads the whole upload into memory, sized by its declared ContentLength.
            BinaryReader reader = new BinaryReader(image.InputStream);
            imageBytes = reader.ReadBytes(image.ContentLength);
            return imageBytes;
        }
    }

}
