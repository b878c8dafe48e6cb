/*
 * Stores a new author with a photo: the uploaded file is read into bytes, copied with the form
 * fields onto an Author entity, and saved through a context held for the repository's lifetime.
 */
using pagebuilder.Model;
using pagebuilder.ViewModel;
using System.Web;
using System.IO;

namespace pagebuilder.Repositories
{
    public class AuthorRepository
    {
        private readonly pbwebEnt db = new pbwebEnt();
        /// <summary>
        /// The file's bytes are also written back onto the passed view model. Returns 1 only when
        /// SaveChanges reports exactly one written row, otherwise 0. A null file fails inside
        /// ConvertToBytes.
        /// </summary>
        public int UploadImageInDataBase(HttpPostedFileBase file, AuthorViewModel AuthorViewModel)
        {
            AuthorViewModel.Img = ConvertToBytes(file);
            Author aut = new Author()
            {
                FirstName = AuthorViewModel.FirstName,
                LastName = AuthorViewModel.LastName,
                Position = AuthorViewModel.Position,
                Summary = AuthorViewModel.Summary,
                Biography = AuthorViewModel.Biography,
                Created = AuthorViewModel.Created,
                ImageId = AuthorViewModel.ImageId,
                Email = AuthorViewModel.Email,
                Phone = AuthorViewModel.Phone,
                Img = AuthorViewModel.Img
               };

            db.Authors.Add(aut);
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
            // Reads up to ContentLength bytes from the upload stream; fewer come back if the
            // stream ends early.
            BinaryReader reader = new BinaryReader(image.InputStream);
            imageBytes = reader.ReadBytes(image.ContentLength);
            return imageBytes;
        }
    }

}
