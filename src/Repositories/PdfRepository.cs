/*
 * Finds PDFs whose title contains the search term, ignoring case, through a context the repository
 * creates once and keeps; a positive numberOfPages keeps only that many of the loaded matches.
 */
using System.Collections.Generic;
using System.Linq;
using pagebuilder.Model;

namespace pagebuilder.Repositories
{
    public class PdfRepository
    {
        private readonly pbwebEnt db = new pbwebEnt();

        public List<Pdf> GetPdfsViaStartsWith(string searchTerm, int numberOfPages = 0)
        {
            var pdfs = db.Pdfs.Where(pdf => pdf.Title.ToLower().Contains(searchTerm.ToLower())).ToList();

            if (pdfs.Count > 0 && numberOfPages > 0)
            {
                pdfs = pdfs.Take(numberOfPages).ToList();
            }

            return pdfs;
        }
    }
}
