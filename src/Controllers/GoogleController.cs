/*
 * Reads and rewrites the Summary text of the Authors row with Id 2, for an admin page open only to
 * signed-in users. Index places that text into ViewBag.GA with layout flags for the view. Save
 * overwrites it from the posted name, commits with SaveChanges, calls Common.ReCache and redirects
 * back to Index.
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
    public class GoogleController : CustomController
    {
        readonly pbwebEnt db = new pbwebEnt();

        public ActionResult Index()
        {
            ViewBag.PageEdit = true;
            ViewBag.Class = "admin";
            ViewBag.GAActive = "active";
            ViewBag.List = false;
            ViewBag.Footer = false;
            ViewBag.Location = false;

            var ga = db.Authors.Where(s => s.Id == 2).FirstOrDefault();
            ViewBag.GA = ga.Summary;

            return View();
        }

        [HttpPost]
        public ActionResult Save(string name)
        {
            var ga = db.Authors.Where(s => s.Id == 2).FirstOrDefault();
            ga.Summary = name;
            db.SaveChanges();
            Common.ReCache();

            return Redirect("Index");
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
