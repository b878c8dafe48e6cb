/*
 * An MVC controller whose Index action renders the first user from its data context, and which
 * releases that context when the controller is disposed.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using solnovex.BusinessService;
using pagebuilder.Repositories;
using pagebuilder.Model;

namespace pagebuilder.Controllers
{
    public class MaintenanceController : Controller
    {
        pbwebEnt db = new pbwebEnt();
        PagesBusinessService pagesBusinessService = new PagesBusinessService();
        PagesRepository pagesRepository = new PagesRepository();

        // GET: Maintenance
        public ActionResult Index()
        {
            // FirstOrDefault yields null when there are no users, so the view then gets a null
            // model.
            User user = db.Users.FirstOrDefault();
            return View(user);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The controller creates db itself, so it disposes it here.
                db.Dispose();
            }
            base.Dispose(disposing);
        }


    }
}
