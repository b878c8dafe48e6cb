/*
 * Serves images, menu link lists and small text replies, and runs admin edits to stored pages and
 * menu groups. The `db` field is one shared data context that most lookups use, and the Dispose
 * override disposes it. Qlink, GetPdfLink and the read side of RepUrl2 open their own short-lived
 * contexts instead. GetModal first calls GetModalList to get a group's children, then calls
 * GetPageInfo, GetPdfInfo or GetExtInfo for each child and turns each record found into an HTML
 * list item. The actions that change data call Utils.Common.ReCache after saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using pagebuilder.Model;
using pagebuilder.ViewModel;
using solnovex.BusinessService;
using System.Data;
using System.IO;
using pagebuilder.Repositories;
using System.Web.Configuration;
using System.Xml.XPath;
using System.Security.Policy;
using System.Web.Caching;


namespace pagebuilder.Controllers
{
    public partial class SubHomeController : Controller
    {

        /// <summary>
        /// Lives as long as the controller instance and is released in Dispose(bool).
        /// </summary>
        readonly pbwebEnt db = new pbwebEnt();
        readonly PagesBusinessService pagesBusinessService = new PagesBusinessService();
        readonly MenuGroupsBusinessService menuGroupsBusinessService = new MenuGroupsBusinessService();
        readonly PagesRepository pagesRepository = new PagesRepository();
        //GET Slider Img


        public ActionResult RetrieveImage(int id)
        {
            // A missing row and a row whose Img is null both come back as null here, and the
            // action then returns null instead of a file.
            byte[] cover = GetImageFromDataBase(id);
            if (cover != null)
            {
                return File(cover, "image/jpg");
            }
            else
            {
                return null;
            }

        }
        //GET Slider Img
        public byte[] GetImageFromDataBase(Int32 Id)
        {
            // The query selects only the Img column, so the whole Extlink entity is not loaded;
            // FirstOrDefault yields null when no Id matches.
            var q = from temp in db.Extlinks where temp.Id == Id select temp.Img;
            byte[] cover = q.FirstOrDefault();
            return cover;
        }
        //GET MODAL Img
        public ActionResult ModalImages(int id)
        {
            // Works like RetrieveImage, but reads the Img column of the Modals table.
            byte[] cover = GetModalImageFromDataBase(id);
            if (cover != null)
            {
                return File(cover, "image/jpg");
            }
            else
            {
                return null;
            }

        }

        public byte[] GetModalImageFromDataBase(Int32 Id)
        {
            var q = from temp in db.Modals where temp.Id == Id select temp.Img;
            byte[] cover = q.FirstOrDefault();
            return cover;
        }


        [HttpGet]
        public JsonResult GetModal(int? id, string href)
        {
            try
            {
                // The children of menu group `id`, ordered by SortOrder, which fixes the order of
                // the list items returned.
                List<Menugroup> oModalList = GetModalList(id);
                List<string> newModalList = new List<string>();
                foreach (Menugroup modalItem in oModalList)
                {
                    //*** Menu navigation to page or homepage, pdf, ext ***//
                    int menuItem = modalItem.Type == null ? 0 : Convert.ToInt32(modalItem.Type);
                    int menuId = modalItem.Id;

                    switch (menuItem)
                    {
                        case 1:
                            {
                                //PAGE AND HOMEPAGE
                                Page oPage = GetPageInfo(modalItem.PageId);
                                // GetPageInfo returns null for a missing or unpublished page, so
                                // such children add nothing.
                                if (oPage != null)
                                {
                                    // `href` is a prefix: with href "/site/" and page 7, SubHome 1
                                    // gives "/site/SubHome/Index/7" and any other value gives
                                    // "/site/Offices/7".
                                    if (modalItem.SubHome == 1)
                                    {
                                        newModalList.Add("<li><a style='color: #0b5ca8; ' href='" + href + "SubHome/Index/" + oPage.Id + "'>" + oPage.Title + "</a></li>");
                                    }
                                    else
                                    {
                                        newModalList.Add("<li><a style='color: #0b5ca8; ' href='" + href + "Offices/" + oPage.Id + "'>" + oPage.Title + "</a></li>");
                                    }
                                }

                                break;

                            }
                        case 2:
                            {
                                //PDF
                                Pdf oPdf = GetPdfInfo(modalItem.PdfId);
                                if (oPdf != null)
                                {
                                    // The boolean IsExternal is written in its string form into
                                    // the data-external attribute, which the client side can read.
                                    newModalList.Add("<li><a style='color: #0b5ca8;' href='" + oPdf.ExLink + "' data-external='" + oPdf.IsExternal + "'><span>" + oPdf.Title + "</span></a></li>");
                                }
                                break;
                            }
                        case 3:
                            {
                                //EXT
                                Extlink oExt = GetExtInfo(modalItem.ExtlinkId);
                                if (oExt != null)
                                {
                                    newModalList.Add("<li><a style='color: #0b5ca8;' href='" + oExt.UrlLink + "' data-external='" + oExt.IsExternal + "'><span>" + oExt.Title + "</span></a></li>");
                                }
                                break;
                            }

                    }
                }
                // On success the reply is a JSON array of HTML strings; it is empty when the group
                // has no children that resolve.
                return Json(newModalList, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                // On any exception the reply is an object with success false, not an array, so
                // callers must handle both shapes.
                var error = "Error";
                return Json(new { success = false, message = error }, JsonRequestBehavior.AllowGet);
            }

        }

        //*** Look up function ***//
        public Page GetPageInfo(int? id)
        {
            // Only pages with Publish equal to 1 are returned.
            var result = db.Pages.Where(d => d.Id == id && d.Publish == 1).FirstOrDefault();
            return result;

        }
        public Extlink GetExtInfo(int? id)
        {
            // Unlike pages and PDFs, external links are not filtered on Publish.
            var result = db.Extlinks.Where(d => d.Id == id).FirstOrDefault();
            return result;
        }
        public Pdf GetPdfInfo(int? id)
        {
            var result = db.Pdfs.Where(d => d.Id == id && d.Publish == 1).FirstOrDefault();
            return result;
        }
        public List<Menugroup> GetModalList(int? id)
        {
            var result = db.Menugroups.Where(d => d.ParentId == id).OrderBy(x => x.SortOrder).ToList();
            return result;
        }



        [Authorize]
        public ContentResult Qlink(int id)
        {
            using (var db = new Model.pbwebEnt())
            {
                // Always changes the Enb value of the menu group with Id 1, setting it to the
                // argument; ReCache runs after the save so cached data picks up the change.
                var q = db.Menugroups.FirstOrDefault(s => s.Id == 1);
                q.Enb = id;
                db.SaveChanges();
            }
            Utils.Common.ReCache();
            var s1 = "true";
            return Content(s1);
        }

        public ContentResult GetPdfLink(int id)
        {
            var s1 = "";
            using (var db = new Model.pbwebEnt())
            {
                var q = db.Pdfs.FirstOrDefault(s => s.Id == id);
                // The null-conditional yields null content when no PDF has this id.
                s1 = q?.ExLink;
            }
            return Content(s1);
        }

        public ContentResult GetAllid(int id)
        {

            var menuid = "";

            // Each returned pair contributes its Value; zero values are skipped and each other
            // value gets a leading colon, so values 4, 0, 9 give ":4:9", and no values give an
            // empty string.
            var pages = pagesRepository.GetCurrentPageAndDescendantPagesIds(id, 5);
            foreach (var page in pages)
            {
                if (page.Value != 0)
                {
                    var subid = (Convert.ToString(page.Value));
                    menuid = menuid + ":" + subid;
                }
            }



            return Content(menuid);
        }

        public ActionResult RepURL()
        {

            return View();
        }


        [Authorize]
        public ActionResult RepUrl2(string a, string b)
        {
            using (var context = new pbwebEnt())
            {
                // Pages are read through `context`, but each change is written through the `db`
                // field and saved once per page.
                List<Page> pages = context.Pages.ToList();
                foreach (Page page in pages)
                {
                    var subContent = page.SubContent;
                    // An empty `a` skips every page, because String.Replace throws on an empty
                    // search string.
                    if (string.IsNullOrEmpty(subContent) || string.IsNullOrEmpty(a))
                    {
                        continue;
                    }
                    // If `b` is null, String.Replace removes every match of `a`.
                    subContent = subContent.Replace(a, b);
                    Page storedPage = db.Pages.FirstOrDefault(s => s.Id == page.Id);
                    storedPage.SubContent = subContent;
                    db.SaveChanges();
                }
            }

            // Runs after all pages are saved, so the cache is rebuilt once per request.
            Utils.Common.ReCache();
            return View("RepURL");
        }

        public ActionResult About()
        {
            ViewBag.Message = "Your application description page.";

            return View();
        }

        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }

        public PartialViewResult HomeTile(int menu_type, int menu_id)
        {
            return PartialView();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the shared field is disposed here, since the other contexts are disposed by
                // their using blocks.
                db.Dispose();
            }
            base.Dispose(disposing);
        }

    }

}
