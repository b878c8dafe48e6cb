/*
 * Looks up a PDF record by id and returns its virtual path under Content/PdfFiles as plain text,
 * or a 404 result when no record exists.
 */
using pagebuilder.Model;
using System;
using System.Web;
using System.Web.Mvc;

namespace pagebuilder.Controllers
{
    [RoutePrefix("Content")]
    public class ContentController : Controller
    {
        private readonly pbwebEnt db = new pbwebEnt();
        public ActionResult PdfFiles(string PdfId)
        {
            // A null id converts to 0, and non-numeric text throws a FormatException.
            int id = Convert.ToInt32(PdfId);
            Pdf pdf = db.Pdfs.Find(id);
            if (pdf == null)
            {
                return new HttpNotFoundResult();
            }
            return Content("~/Content/PdfFiles/" + pdf.FileName);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
