/*
 * Serves the feed page and the image bytes stored with feed rows. Index loads the row with the
 * highest Id into a FeedViewModel and also hands that same row to the view through ViewBag.Feeds.
 * RetrieveImage streams the Img bytes of a chosen row, fetched through GetImageFromDataBase. All
 * reads go through one context per controller, released in Dispose.
 */
using System.Linq;
using System.Web.Mvc;
using pagebuilder.Model;
using pagebuilder.ViewModel;
using pagebuilder.Utils;

namespace pagebuilder.Controllers
{
    [ValidateInput(false), RoutePrefix("Feeds")]
    public class FeedController : Controller
    {
        // GET: Feed
        readonly pbwebEnt db = new pbwebEnt();

        public ActionResult Index()
        {
            // Sorting by Id descending makes the largest Id the current feed; with Ids 3, 7 and 5,
            // the row with Id 7 is shown. Take(1) followed by FirstOrDefault yields that same
            // single row.
            Feed f = db.Feeds.OrderByDescending(x => x.Id).Take(1).FirstOrDefault();
            FeedViewModel model = new FeedViewModel();
            model.Id = f.Id;
            model.Title = f.Title;
            model.Contents = f.Contents;
            model.TwitterUrl = f.TwitterUrl;
            model.HomeUrl = f.HomeUrl;
            model.ImageId = f.ImageId;
            model.Img = f.Img;
            // Runs the same newest-row query a second time and passes the entity itself to the
            // view, apart from the copied model fields.
            ViewBag.Feeds = db.Feeds.OrderByDescending(x => x.Id).FirstOrDefault();
            return View(model);
        }

        public ActionResult RetrieveImage(int id)
        {
            byte[] cover = GetImageFromDataBase(id);
            if (cover != null)
            {
                // The bytes are sent with the image/jpg content type whatever format they were
                // stored in.
                return File(cover, "image/jpg");
            }
            else
            {
                return null;
            }
        }

        public byte[] GetImageFromDataBase(int Id)
        {
            // Projects only the Img column, so the array comes back without the rest of the row.
            // FirstOrDefault gives null when no row has this Id, which is the case RetrieveImage
            // checks for.
            var q = from temp in db.Feeds where temp.Id == Id select temp.Img;
            byte[] cover = q.FirstOrDefault();
            return cover;
        }

        // GET: Feed/Details/5
        public ActionResult Details(int id)
        {
            return View();
        }

        // GET: Feed/Create
        public ActionResult Create()
        {
            return View();
        }

        // POST: Feed/Create
        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        // GET: Feed/Edit/5
        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: Feed/Edit/5
        [HttpPost]
        public ActionResult Edit(int id, FormCollection collection)
        {
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        // GET: Feed/Delete/5
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: Feed/Delete/5
        [HttpPost]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        /// <summary>
        /// disposing is true on an explicit Dispose, so the context is closed then. The base
        /// controller's own cleanup still runs afterwards.
        /// </summary>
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
