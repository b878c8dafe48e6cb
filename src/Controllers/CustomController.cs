/*
 * A base MVC controller whose constructor fills ViewBag with site-wide values for every view. It
 * reads version lines from a text file, and loads the author, modal and external-link tables to
 * supply timings, meta text, a slide count, a favicon id and logo data. Its protected helpers let
 * subclasses evict cached output for the home, page or sub-home URL a menu group points to. The
 * database context lives as long as the controller and is released in Dispose.
 */
using pagebuilder.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace pagebuilder.Controllers
{
    public class CustomController : Controller
    {
        /// <summary>
        /// One context per controller instance, shared by the constructor queries and disposed in
        /// Dispose.
        /// </summary>
        private readonly pbwebEnt db = new pbwebEnt();
        protected List<string> GetVersions
        {
            get
            {
                string line;
                string appPath = Path.Combine(System.Web.HttpRuntime.AppDomainAppPath, "Content/Version.txt");
                List<string> VersionList = new List<string>();
                // The whole file is read again on each access, one list entry per line; the true
                // argument lets a byte order mark set the encoding.
                using (StreamReader reader = new StreamReader(appPath, true))
                {
                    while ((line = reader.ReadLine()) != null)
                    {
                        VersionList.Add(line);
                    }
                }
                return VersionList;
            }
        }
        public CustomController()
        {
            ViewBag.DataFile = this.GetVersions;


            // Each table is loaded in full once, so all later lookups filter these in-memory
            // lists.
            List<Author> Authors = db.Authors.ToList<Author>();
            List<Modal> Modals = db.Modals.ToList<Modal>();
            List<Extlink> Elink = db.Extlinks.ToList<Extlink>();

            ViewBag.FB = Authors.Where(s => s.Id == 1).FirstOrDefault<Author>().Summary;
            ViewBag.GA = Authors.Where(s => s.Id == 2).FirstOrDefault<Author>().Summary;

            // Maintext holds a whole number of seconds: "5" gives AniTimer 5000 (milliseconds) and
            // AniTimer2 5.
            ViewBag.AniTimer = (Convert.ToInt32(Modals.Where(s => s.Title == "Intro Timer").FirstOrDefault<Modal>().Maintext)) * 1000;
            ViewBag.AniTimer2 = (Convert.ToInt32(Modals.Where(s => s.Title == "Intro Timer").FirstOrDefault<Modal>().Maintext));
            ViewBag.IntroOnly = Modals.Where(s => s.Title == "Homepage Carousel").FirstOrDefault<Modal>().Maintext;
            // "2" gives FadeSec "2s" for CSS use and FadeSec2 the number 2.
            ViewBag.FadeSec = (Convert.ToInt32(Modals.Where(s => s.Title == "FadeSec").FirstOrDefault<Modal>().Maintext)).ToString() + "s";
            ViewBag.FadeSec2 = (Convert.ToInt32(Modals.Where(s => s.Title == "FadeSec").FirstOrDefault<Modal>().Maintext));

            // Keywords and description share one field split on '@': "a,b@Site text" gives Metakey
            // "a,b" and Metades "Site text".
            string metakey = Modals.Where(s => s.Title == "Homepage Contents").FirstOrDefault<Modal>().Maintext;
            string[] metadata = metakey.Split(new Char[] { '@' });
            ViewBag.Metakey = metadata[0];
            ViewBag.Metades = metadata[1];

            ViewBag.SlideMe = Convert.ToInt32(Authors.Where(s => s.FirstName == "Slide").FirstOrDefault<Author>().Summary);
            ViewBag.Favicon = Elink.FirstOrDefault<Extlink>(s => s.Title == "Favicon").Id;

            Extlink NewLogo = Elink.Where(s => s.Title == "Company Logo").FirstOrDefault<Extlink>();
            byte[] bytes = NewLogo.Img;
            // The image bytes become a data URI labelled as PNG, so views can inline the logo
            // without a separate request.
            string base64String = Convert.ToBase64String(bytes);
            ViewBag.NewCompanyLogo = string.Format("data:image/png;base64,{0}", base64String);
            ViewBag.LogoId = NewLogo.Id;
            ViewBag.LogoIcon = NewLogo.Icon;
            ViewBag.LogoTitle = NewLogo.Title;

            Extlink FLogo = Elink.Where(s => s.Title == "Footer Logo").FirstOrDefault<Extlink>();
            byte[] bytes2 = FLogo.Img;
            string base64String2 = Convert.ToBase64String(bytes2);
            ViewBag.NewFooterLogo = string.Format("data:image/png;base64,{0}", base64String2);
            ViewBag.fLogoId = FLogo.Id;
            ViewBag.fLogoIcon = FLogo.Icon;
            ViewBag.fLogoTitle = FLogo.Title;
        }
        protected void ClearParentMenu(Menugroup parentMenu)
        {
            // Null ids become 0, so the checks below treat a missing link as no link.
            int? modalId = parentMenu.ModalId ?? 0;
            int? extlinkId = parentMenu.ExtlinkId ?? 0;
            int? pageId = parentMenu.PageId ?? 0;
            int? subHomeMain = parentMenu.SubHomeMain ?? 0;
            // A modal or external link on a top-level menu (SubHome and SubHomeMain both 0) evicts
            // the home page; otherwise a page id evicts that page's detail URL.
            if (parentMenu.SubHome == 0 && parentMenu.SubHomeMain == 0 && modalId > 0) { RemoveOutputCacheItem("Index", "Home", null); }
            else if (parentMenu.SubHome == 0 && parentMenu.SubHomeMain == 0 && extlinkId > 0) { RemoveOutputCacheItem("Index", "Home", null); }
            else if (pageId > 0) { RemoveOutputCacheItem("Detail", "Pages", new { id = pageId }); }
            // Checked separately, so a sub-home page is evicted as well as any match above.
            if (subHomeMain > 0) { RemoveOutputCacheItem("Index", "SubHome", new { id = subHomeMain }); }
        }
        protected void RemoveOutputCacheItem(string method, string controller, object routeValues = null)
        {
            // The URL is built from routing so it matches the path under which the output cache
            // stored the response.
            var url = Url.Action(method, controller, routeValues);
            Response.RemoveOutputCacheItem(url);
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
