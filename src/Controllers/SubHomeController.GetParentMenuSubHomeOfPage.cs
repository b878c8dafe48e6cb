/*
 * Builds an HTML breadcrumb trail for a page and stores it in ViewBag.PageBreadCrumbs. The
 * starting parent is the page's SidenavId, replaced by the ParentId of the first menu group linked
 * to the page. When a pageparent query value is present, it is replaced again by the parent of the
 * menu group whose PageId equals that value. The code then walks up the menu-group tree through
 * ParentId, prepending one link per level until a group has no positive parent, so the finished
 * list reads from the root down to the page.
 */
using pagebuilder.Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.UI;

namespace pagebuilder.Controllers
{
    public partial class SubHomeController : Controller
    {
        public void GetParentMenuSubHomeOfPage(int? pageId)
        {
            // pageId must match a page, because Find returns null otherwise and the next line
            // reads from the result.
            var page = db.Pages.Find(pageId);

            int ParentId = Convert.ToInt32(page.SidenavId);

            var menuGroups = db.Menugroups.Select(s => new {
                s.Id,
                s.Name,
                s.ParentId,
                s.IsParent,
                s.Type,
                s.PageId,
                s.PdfId,
                s.ExtlinkId,
                s.ModalId
            }).Where(s => s.PageId == pageId).ToList();

            if (menuGroups.Count>0)
            {
                try
                {
                    ParentId = Convert.ToInt32(menuGroups[0].ParentId);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            List<string> breadcrumbItems = new List<string>();

            int breadcrumblevel = 1;
            var title = page.Title;
            string url = Convert.ToString(page.Id);
            bool isTrue = true;
            var menugroupid = "";
            // pageparent must be numeric, since Convert.ToInt32 parses it below and is not
            // guarded.
            if (!string.IsNullOrEmpty(Request.QueryString["pageparent"]))
            {

                if (isTrue == true)
                {
                    var menuGroupsNew = db.Menugroups.Select(s => new { s.Id, s.Name, s.ParentId, s.IsParent, s.Type, s.PageId, s.PdfId, s.ExtlinkId, s.ModalId }).Where(s => s.Id == ParentId).ToList();

                    if (!string.IsNullOrEmpty(Request.QueryString["pageparent"]))
                    {
                        menugroupid = Request.QueryString["pageparent"];
                        ParentId = Convert.ToInt32(menugroupid);
                    }
                    else
                    {
                        menugroupid = menuGroupsNew[0].PageId.ToString();
                    }
                    url = url + "?pageparent=" + menugroupid;

                }



            }

            breadcrumbItems.Insert(0, ("<li><a><strong>" + HttpUtility.HtmlEncode(page.Title) + "</strong></a>"));

            if (menugroupid != "")
            {
                int menuGroupsId = Convert.ToInt32(menugroupid);

                var pageParentMenugroups = db.Menugroups.Select(s => new { s.Id, s.Name, s.ParentId, s.IsParent, s.Type, s.PageId, s.PdfId, s.ExtlinkId, s.ModalId, s.SubHome, s.SubHomeMain }).Where(s => s.PageId == menuGroupsId).ToList();


                // The first menu group pointing at the pageparent page supplies the middle link,
                // with that page id as its href. Its ParentId replaces the value taken from the
                // query, so the walk starts above it. At least one such group must exist.
                var menuGroupsName = pageParentMenugroups[0].Name;
                var menuGroupsID = Convert.ToString(pageParentMenugroups[0].PageId);
                ParentId = Convert.ToInt32(pageParentMenugroups[0].ParentId);
                breadcrumbItems.Insert(0, ("<li><a class='bmenus' href='" + HttpUtility.HtmlEncode(menuGroupsID) + "'>" + HttpUtility.HtmlEncode(menuGroupsName) + "</a></li>"));

            }

            int homepageTilesCount = 0;

            // Each level is inserted at index 0, so ancestors end up before their children. A
            // group with SubHome 1 links to the part of the current absolute URL before /Offices,
            // followed by /SubHome/Index/ and its PageId; other levels link to the bare PageId.
            while (ParentId > 0)
            {

                breadcrumblevel = breadcrumblevel + 1;
                var parentMenugroups = db.Menugroups.Select(s => new { s.Id, s.Name, s.ParentId, s.IsParent, s.Type, s.PageId, s.PdfId, s.ExtlinkId, s.ModalId, s.SubHome, s.SubHomeMain }).Where(s => s.Id == ParentId).ToList();

                var menuGroupsName1 = parentMenugroups[0].Name;
                var menuGroupsID1 = Convert.ToString(parentMenugroups[0].PageId);

                if (parentMenugroups[0].SubHome == 1)
                {
                    var hosturl = Request.Url.AbsoluteUri.Split(new string[] { "/Offices" }, StringSplitOptions.None)[0];
                    menuGroupsID1 = (hosturl + "/SubHome/Index/" + parentMenugroups[0].PageId);

                    ViewBag.chk2 = menuGroupsID1;
                }

                // Homepage Tiles groups are counted as they are met. Before the first one, items
                // get class bmenus 3. After the first, they get bmenus 1, and that first group
                // itself is left out. From the second on, the label becomes the CompanyName app
                // setting with class bmenus 2. After a third, items get bmenus 3 again.
                if (menuGroupsName1 == "Homepage Tiles") { homepageTilesCount = homepageTilesCount + 1; }

                if (homepageTilesCount == 1)
                {
                    if (menuGroupsName1 != "Homepage Tiles")
                    {
                        breadcrumbItems.Insert(0, ("<li><a class='bmenus 1' href='" + HttpUtility.HtmlEncode(menuGroupsID1) + "'>" + HttpUtility.HtmlEncode(menuGroupsName1) + "</a></li>"));
                    }

                }
                else if (homepageTilesCount == 2)
                {
                    menuGroupsName1= ConfigurationManager.AppSettings["CompanyName"];
                    breadcrumbItems.Insert(0, ("<li><a class='bmenus 2' href='" + HttpUtility.HtmlEncode(menuGroupsID1) + "'>" + HttpUtility.HtmlEncode(menuGroupsName1) + "</a></li>"));
                }
                else
                {
                    breadcrumbItems.Insert(0, ("<li><a class='bmenus 3' href='" + HttpUtility.HtmlEncode(menuGroupsID1) + "'>" + HttpUtility.HtmlEncode(menuGroupsName1) + "</a></li>"));
                }


                // The loop stops once a group's ParentId is null, zero or negative.
                if (parentMenugroups[0].ParentId == null)
                {
                    ParentId = 0;
                }
                if (parentMenugroups[0].ParentId > 0)
                {
                    ParentId = Convert.ToInt32(parentMenugroups[0].ParentId);
                }
                else
                {
                    ParentId = 0;
                }

            }



            var itemStrings = string.Join("", breadcrumbItems);

            string breadcrumbHtml = "<ul class='bcrumbs'>" + itemStrings + "</ul>";

            ViewBag.PageBreadCrumbs = (breadcrumbHtml);
        }

    }
}
