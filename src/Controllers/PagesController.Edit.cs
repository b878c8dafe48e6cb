/*
 * Serves the admin edit form for a stored page. It loads the page through the controller's db
 * context, turns away missing or secured pages, sets ViewBag flags for the view, and rewrites
 * SubContent into text marked with _ONC_ and _TWC_ unless the page's menugroup has SubHome equal
 * to 1. The context lives as long as the controller instance and is released in Dispose.
 */
using pagebuilder.Model;
using pagebuilder.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;
using Unity;


namespace pagebuilder.Controllers
{
    [RoutePrefix("Pages")]
    [ValidateInput(false)]
    public partial class PagesController : CustomController
    {
        /// <summary>
        /// One entity context per controller instance; every query in Edit goes through it, and
        /// Dispose releases it.
        /// </summary>
        private readonly pbwebEnt db = new pbwebEnt();

        [Authorize]
        // GET: Pages/Edit/5
        public ActionResult Edit(int? id)
        {
            Page page = db.Pages.Find(id);

            // A page whose menuitems converts to 1 is redirected before the id and existence
            // checks below, so no edit view is built for it.
            if (page != null && Convert.ToInt16(page.menuitems) == 1)
            {
                return RedirectToAction("SecuredPage", "Menugroups");
            }

            ViewBag.PageEdit = true;
            ViewBag.Class = "admin";
            ViewBag.PagePanelActive = "active";
            ViewBag.Img = false;
            ViewBag.Footer = false;


            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            else
            {
                if (page == null)
                {
                    return HttpNotFound();
                }
                else
                {
                    if (page.Img != null)
                    {
                        ViewBag.Img = true;
                    }

                    if (page.ImgHome != null)
                    {
                        ViewBag.ImgHome = true;

                    }
                    // Only the first menugroup that points at this page is read; if there is none,
                    // Chk is null and the marker rewriting below still runs.
                    Menugroup menugroup = db.Menugroups.Where(p => p.PageId == id).FirstOrDefault();

                    // When SubHome is 1 the block below is skipped and ViewBag.Subcontent is left
                    // unset.
                    ViewBag.Chk = menugroup?.SubHome;
                    if (menugroup?.SubHome != 1)
                    {
                        List<string> subContentParts= new List<string>() ;
                        // A null SubContent becomes an empty string so the IndexOf and Replace
                        // calls below cannot fail on it.
                        page.SubContent = page.SubContent ?? "";
                        string storedSubContent = page.SubContent;

                        // The service's content blocks replace page.PageContents only when it
                        // returns at least one.
                        List<PageContent> pageContents = pageContentsService.GetPageContentByPageId(page.Id);
                        if (pageContents.Any())
                        {
                            page.PageContents = pageContents;
                        }

                        // Content that already holds _TWC_ is kept as it is; otherwise html tag
                        // pairs become markers, and a doubled _TWC_ left by adjacent closers is
                        // collapsed.
                        if (page.SubContent.IndexOf("_TWC_") < 0)
                        {
                            page.SubContent = page.SubContent.Replace(",<html>", "_ONC_").Replace("</html>", "_TWC_").Trim().Replace("_TWC__TWC_", "_TWC_");

                        }

                        // Title tags are tried only when the html pass produced no _TWC_ marker.
                        if(page.SubContent.IndexOf("_TWC_") < 0)
                        {
                            page.SubContent = page.SubContent.Replace(",<title>", "_ONC_").Replace("</title>", "_TWC_").Trim().Replace("_TWC__TWC_", "_TWC_");
                        }   

                        if (page.SubContent.IndexOf("_TWC_") > -1)
                        {
                            
                            ViewBag.Subcontent = page.SubContent;
                        }
                        else
                        {
                            // Fallback splits the original text on commas and alternates markers;
                            // "a,b,c" gives a+_ONC_, b+_TWC_, c+_ONC_, joined as
                            // "a_ONC_b_TWC_c_ONC_", and an empty string gives "_ONC_".
                            string[] splits = storedSubContent.Split(',');
                            int count = 0;
                            foreach (string split in splits)
                            {
                                count = count + 1;
                                if (count % 2 == 0)
                                { 
                                    subContentParts.Add(split.Trim()); subContentParts.Add("_TWC_"); }
                                else
                                {
                                    subContentParts.Add(split.Trim());
                                    subContentParts.Add("_ONC_");
                                }

                            }
                            ViewBag.Subcontent = String.Join("", subContentParts.ToArray());
                        }
                    }

                }
            }
            // Here page is non-null, because both failure cases returned earlier.
            PopulateMenuDropDownList(page.SidenavId);

            return View(page);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The context is disposed only when disposing is true, and the base controller
                // then does its own cleanup.
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
