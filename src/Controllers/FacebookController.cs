/*
 * Reads and rewrites the Summary text of the Authors row with Id 1, for an admin page that needs a
 * signed-in user. Index puts that text into ViewBag.FB, along with layout flags for the view. Save
 * and Update both overwrite it from the posted name, commit, then call Common.ReCache. They differ
 * only in the reply: Save redirects to Index, while Update returns the plain text OK.
 */
using System.Linq;
using System;
using System.Web.Mvc;
using pagebuilder.Model;
using pagebuilder.ViewModel;
using pagebuilder.Utils;

namespace pagebuilder.Controllers
{
    [ValidateInput(false), Authorize]
    public class FacebookController : CustomController
    {
        /// <summary>
        /// One context for each controller instance, shared by all three actions and released in
        /// Dispose.
        /// </summary>
        readonly pbwebEnt db = new pbwebEnt();

        public ActionResult Index()
        {
            ViewBag.PageEdit = true;
            ViewBag.Class = "admin";
            ViewBag.PixelActive = "active";
            ViewBag.List = false;
            ViewBag.Footer = false;
            ViewBag.Location = false;

            var fb = db.Authors.Where(s => s.Id == 1).FirstOrDefault();
            ViewBag.FB = fb.Summary;

            return View();
        }

        [HttpPost]
        public ActionResult Save(string name)
        {
            var fb = db.Authors.Where(s => s.Id == 1).FirstOrDefault();
            fb.Summary = name;
            db.SaveChanges();
            Common.ReCache();
            return Redirect("Index");
        }

        [HttpPost]
        public ActionResult Update(string name)
        {
            var fb = db.Authors.Where(s=>s.Id == 1).FirstOrDefault();
            fb.Summary = name;
            db.SaveChanges();
            Common.ReCache();
            return Content("OK");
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
