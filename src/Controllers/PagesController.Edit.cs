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
        private readonly pbwebEnt db = new pbwebEnt();

        [Authorize]
        // GET: Pages/Edit/5
        public ActionResult Edit(int? id)
        {
            Page page = db.Pages.Find(id);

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
                    Menugroup menugroup = db.Menugroups.Where(p => p.PageId == id).FirstOrDefault();

                    ViewBag.Chk = menugroup?.SubHome;
                    if (menugroup?.SubHome != 1)
                    {
                        List<string> li= new List<string>() ;
                        page.SubContent = page.SubContent ?? "";
                        string defaut = page.SubContent.ToString();

                        List<PageContent> cList = pageContentsService.GetPageConntentByPageId(page.Id);
                        if (cList.Any())
                        {
                            page.PageContents = cList;
                        }

                        if (page.SubContent.IndexOf("_TWC_") < 0)
                        {
                            page.SubContent = page.SubContent.Replace(",<html>", "_ONC_").Replace("</html>", "_TWC_").Trim().Replace("_TWC__TWC_", "_TWC_");

                        }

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
                            string[] splits = defaut.Split(',');
                            int count = 0;
                            foreach (string split in splits)
                            {
                                count = count + 1;
                                if (count % 2 == 0)
                                { 
                                    li.Add(split.Trim()); li.Add("_TWC_"); }
                                else
                                {
                                    li.Add(split.Trim());
                                    li.Add("_ONC_");
                                }

                            }
                            ViewBag.Subcontent = String.Join("", li.ToArray());
                        }
                    }

                }
            }
            PopulateMenuDropDownList(page.SidenavId);

            return View(page);
        }
    }
}
