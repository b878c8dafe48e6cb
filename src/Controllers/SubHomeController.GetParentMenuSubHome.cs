/*
 * Builds a breadcrumb trail of HTML list items for a page and stores it in
 * ViewBag.PageBreadCrumbs, reading Pages and Menugroups from the controller's db context. The
 * current page's title is added first. The method then climbs the menu-group tree through
 * ParentId, inserting each ancestor at the front so the finished list reads from root to page.
 * Each ancestor's link form depends on its name, its Type and PageId, and on whether a "Homepage
 * Tiles" group has been passed. Request.Url must be set, and nothing is written to ViewBag when
 * the id matches no page.
 */
using pagebuilder.Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace pagebuilder.Controllers
{
    public partial class SubHomeController : Controller
    {
        public void GetParentMenuSubHome(int? pageId)
        {
            // Everything before "/SubHome/Index" in the URL is the site base used for Offices
            // links; if that marker is absent, Split returns the whole URI.
            string baseUrl = Request.Url.AbsoluteUri.Split(new string[] { "/SubHome/Index" }, StringSplitOptions.None)[0];

            var page = db.Pages.Find(pageId);
            if (page == null) return;
            // SidenavId is the starting group; a menu group linked directly to this page replaces
            // it with that group's own ParentId below.
            var parentId = Convert.ToInt32(page.SidenavId);


            var pageMenugroups = db.Menugroups.Select(s => new { s.Id, s.Name, s.ParentId, s.IsParent,s.Type,s.PageId,s.PdfId,s.ExtlinkId,s.ModalId})
                .Where(s => s.PageId == pageId)
                .ToList();
            if (pageMenugroups.Count > 0)
            {
                try
                {
                    // Only the first matching group counts; a conversion failure is written to the
                    // console and the SidenavId value is kept.
                    parentId = Convert.ToInt32(pageMenugroups[0].ParentId);
                }
                catch (Exception e)
                {

                    Console.WriteLine(e.Message);
                }
            }
            List<string> breadcrumbItems = new List<string>();
            int breadcrumbLevel = 1;
            string SubHomeName = page.Title;
            var pageid = Convert.ToString(page.Id);
            var isactive = true;
            string parenthomeurl = "";
            // Items are always inserted at index 0, so this entry ends up last in the trail.
            breadcrumbItems.Insert(0, "<li><a><strong>" + HttpUtility.HtmlEncode(page.Title) + "</strong></a>");
            if (parenthomeurl != "")
            {
                int parentpageid = Convert.ToInt32(parenthomeurl);
                var parentMenugroups = db.Menugroups.Select(s => new { s.Id, s.Name, s.ParentId, s.IsParent, s.Type, s.PageId, s.PdfId, s.ExtlinkId, s.ModalId ,s.SubHome, s.SubHomeMain})
                .Where(s => s.PageId == parentpageid)
                .ToList();
                if (parentMenugroups.Count > 0)
                {
                    var name = parentMenugroups[0].Name;
                    var pgeid = Convert.ToString(parentMenugroups[0].PageId);
                    parentId = Convert.ToInt32(parentMenugroups[0].ParentId);
                    // "Departments" gets a placeholder '#' link carrying the group id, a Type 4
                    // group gets a modal-bread link, and any other group links to its Offices
                    // page.
                    if (name == "Departments")
                    {
                        isactive = false;
                        breadcrumbItems.Insert(0, "<li><a class='bmenus 7' href='#' id='" + parentMenugroups[0].Id + "'>" + HttpUtility.HtmlEncode(name) + "</a></li>");

                    }
                    else if (parentMenugroups[0].Type == 4)
                    {
                        breadcrumbItems.Insert(0, "<li><a class='bmenus 55 modal-bread' href='#' id='" + parentMenugroups[0].Id + "'>" + HttpUtility.HtmlEncode(name) + "</a></li>");
                    }

                    else
                    {

                        breadcrumbItems.Insert(0, "<li><a class='bmenus 1' href='" + HttpUtility.HtmlEncode(baseUrl + "/Offices/" + pgeid) + "'>" + HttpUtility.HtmlEncode(name) + "</a></li>");
                    }
                }

            }


            int homepageTilesCount = 0;
            // Each pass handles one ancestor. Example: page "Forms" whose group has ParentId 12;
            // group 12 "Permits" (PageId 40, ParentId 5) becomes an Offices/40 link, then group 5
            // "Homepage Tiles" (ParentId null) becomes the company-name link and ends the loop,
            // giving Company, Permits, Forms.
            while (parentId > 0)
            {
                breadcrumbLevel++;
                // If no group has this Id, indexing [0] below throws ArgumentOutOfRangeException.
                var parentMenugroups = db.Menugroups.Select(s => new { s.Id, s.Name, s.ParentId, s.IsParent, s.Type, s.PageId, s.PdfId, s.ExtlinkId, s.ModalId,s.SubHome,s.SubHomeMain})
                            .Where(s => s.Id == parentId).ToList();

                string ParentMenuName = parentMenugroups[0].Name;
                var pagegid = Convert.ToString(parentMenugroups[0].PageId);
                int grptype = Convert.ToInt32(parentMenugroups[0].Type);
                int id = Convert.ToInt32(parentMenugroups[0].Id);
                var submenu = parentMenugroups[0].SubHome == 1;
                // Assigned before the increment, so after the loop it holds the count as it stood
                // at the start of the last pass.
                ViewBag.chk2 = homepageTilesCount;
                if (ParentMenuName == "Homepage Tiles")
                {
                    homepageTilesCount += 1;
                }
                // Once exactly one "Homepage Tiles" group has been seen, that group and the
                // ancestors above it link by their raw PageId; a second one raises the count to 2
                // and sends them back to the branch below.
                if (homepageTilesCount == 1)
                {
                    if (ParentMenuName != "Homepage Tiles")
                    {
                        if (parentMenugroups[0].ParentId == null|| parentId==0)
                        {
                            breadcrumbItems.Insert(0, "<li><a class='bmenus 2' href='" + HttpUtility.HtmlEncode(pagegid) + "'>" + HttpUtility.HtmlEncode(ParentMenuName) + "</a></li>");
                        }
                        else
                        {
                            breadcrumbItems.Insert(0, "<li><a class='bmenus 3' href='" + HttpUtility.HtmlEncode(pagegid) + "'>" + HttpUtility.HtmlEncode(ParentMenuName) + "</a></li>");
                        }
                    }
                    else
                    {
                        // The tiles group itself stands for the site home, linking to the URL
                        // before "/SubHome" and labelled with the CompanyName app setting.
                        var url = Request.Url.AbsoluteUri.Split(new string[] { "/SubHome" }, StringSplitOptions.None)[0];
                        pagegid = url;
                        ParentMenuName = ConfigurationManager.AppSettings["CompanyName"];
                        breadcrumbItems.Insert(0, "<li><a class='bmenus 4' href='" + HttpUtility.HtmlEncode(pagegid) + "'>" + HttpUtility.HtmlEncode(ParentMenuName) + "</a></li>");
                    }
                }
                else
                {
                    // Tests the current page's title, not the ancestor's name, so on a page titled
                    // "Departments" every ancestor below the tiles group becomes a modal link.
                    if (SubHomeName.Trim() == "Departments" || grptype == 4)
                    {
                        isactive = false;
                        var ParentMenuName2 = ParentMenuName.Replace(" ", "_");
                        breadcrumbItems.Insert(0, "<li><a class='bmenus 5 modal-bread' href='#' id='" + id + "'>" + HttpUtility.HtmlEncode(ParentMenuName) + "</a></li>");
                    }
                    else
                    {
                        var cond2 = db.Menugroups.Where(s => s.Name == ParentMenuName && s.SubHome == 0).FirstOrDefault();
                        if (cond2?.SubHome > 0)
                        {
                            if (cond2.SubHome.ToString() == null)
                            {
                                breadcrumbItems.Insert(0, "<li><a class='bmenus 6' href='" + HttpUtility.HtmlEncode(pagegid) + "'>" + HttpUtility.HtmlEncode(ParentMenuName) + "</a></li>");
                            }
                        }
                        else
                        {
                            // A PageId of 0 links to /departments; the empty string from a null
                            // PageId throws FormatException, and a value above 32767 throws
                            // OverflowException.
                            if (Convert.ToInt16(pagegid) == 0)
                            {
                                isactive = false;
                                breadcrumbItems.Insert(0, "<li><a class='bmenus 5' href='/departments'>" + HttpUtility.HtmlEncode(ParentMenuName) + "</a></li>");
                            }
                            else
                            {
                                breadcrumbItems.Insert(0, "<li><a class='bmenus 9' href='" + HttpUtility.HtmlEncode(baseUrl + "/Offices/" + pagegid) + "'>" + HttpUtility.HtmlEncode(ParentMenuName) + "</a></li>");
                            }
                        }
                        

                    }
                }

                // A null ParentId also fails the > 0 test, so null and non-positive values both
                // set parentId to 0 and end the loop.
                if (parentMenugroups[0].ParentId == null)
                {
                    parentId = 0;
                }
                if (parentMenugroups[0].ParentId > 0)
                {
                    parentId = Convert.ToInt32(parentMenugroups[0].ParentId);

                }
                else
                {
                    parentId = 0;
                }
            }

            string breadcrumb = String.Join("", breadcrumbItems);
            // Items are joined with no separator inside a single list with class bcrumbs.
            string breadcrumbHtml = "<ul class='bcrumbs'>" + breadcrumb + "</ul>";

            ViewBag.PageBreadCrumbs = breadcrumbHtml;
        }
    }
}
