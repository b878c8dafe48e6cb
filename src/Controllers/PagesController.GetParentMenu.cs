/*
 * Builds the breadcrumb trail for a page and stores it as an HTML list in ViewBag.PageBreadCrumbs.
 * It starts from the page's first linked menu group, or its side-nav id when it has none, and
 * follows ParentId links up through Menugroups. Each ancestor's list item is inserted at the
 * front, so the root ends up first. Afterwards the topmost crumb becomes a company-name link,
 * unless two or more "Homepage Tiles" ancestors were passed, in which case the Home crumbs are
 * removed instead.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Mvc;
using pagebuilder.Model;
using System.Data.Entity.Core.Objects;
using System.Dynamic;

namespace pagebuilder.Controllers
{
    public partial class PagesController : CustomController
    {
        #region right side menu link
        public void GetParentMenu(int pageId)
        {
            // Keeps everything before "/Offices" in the request URL, or the whole URL if that text
            // is absent; this is the target for Home links and SubHome paths.
            var baseUrl = Request.Url.AbsoluteUri.Split(new[] { "/Offices" }, StringSplitOptions.None)[0];
            var page = db.Pages.Find(pageId);
            // The side-nav id is the starting parent and is replaced by the first menu group's
            // ParentId when the page has one; a null value converts to 0 and produces no
            // ancestors.
            var ParentId = Convert.ToInt32(page.SidenavId);
            var Homemenugroups = db.Menugroups.Select(s => new { s.Id, s.Name, s.ParentId, s.IsParent, s.Type, s.PageId, s.PdfId, s.ExtlinkId, s.ModalId }).Where(s => s.PageId == pageId).ToList();
            if (Homemenugroups.Count > 0)
            {
                try
                {
                    // A failed conversion is only written to the console, and ParentId keeps the
                    // side-nav value.
                    ParentId = Convert.ToInt32(Homemenugroups[0].ParentId);
                }
                catch (Exception ex) { Console.WriteLine(ex.Message); }
            }

            List<string> linkArray = new List<string>();
            int index = 1;
            var title = page.Title;
            var pageID = Convert.ToString(page.Id);
            var type = Homemenugroups.Count > 0 ? Convert.ToInt16(Homemenugroups[0].Type) : (short)0;
            var isLink = true;
            if (title == "Homepage Tiles")
            {
                title = "Home";
                pageID = baseUrl;
                isLink = false;
            }
            if (title == "Homepage Blocks")
            {
                title = "Home";
                pageID = baseUrl;
                isLink = false;
            }
            if (title.IndexOf("Homepage") > -1)
            {
                title = "Home";
                pageID = baseUrl;
                isLink = false;
            }
            if (title == "Departments")
            {
                title = "Departments";
                pageID = "/departments";
                isLink = false;
            }
            if (type == 4)
            {
                pageID = "#";
                isLink = false;
            }
            var modalpath = "";

            // The current page is the last crumb and has no href; it is encoded from the stored
            // title.
            linkArray.Insert(0, "<li><a>" + HttpUtility.HtmlEncode(page.Title) + "</a></li>");
            if (modalpath != "")
            {
                var modalId = Convert.ToInt32(modalpath);

                var Modalmenugroups = db.Menugroups.Select(s => new { s.Id, s.Name, s.ParentId, s.IsParent, s.Type, s.PageId, s.PdfId, s.ExtlinkId, s.ModalId }).Where(s => s.PageId == modalId).ToList();

                var modaltitle = Modalmenugroups[0].Name;
                var modalPageID = Convert.ToString(Modalmenugroups[0].PageId);
                ParentId = Convert.ToInt32(Modalmenugroups[0].ParentId);
                linkArray.Insert(0, "<li><a class='bmenus' href='" + HttpUtility.HtmlAttributeEncode(modalPageID) + "'>" + HttpUtility.HtmlEncode(modaltitle) + "</a></li>");
            }
            var homepageTilesCount = 0;
            // Walks one ancestor per pass and inserts it at index 0. For example, a page under
            // group 5 whose parent is group 3 (parent null) produces [3, 5, page] before the final
            // adjustment.
            while (ParentId > 0)
            {
                index += 1;
                var menugroups = db.Menugroups.Select(s => new { s.Id, s.Name, s.ParentId, s.IsParent, s.Type, s.PageId, s.PdfId, s.ExtlinkId, s.ModalId, s.SubHome }).Where(s => s.Id == ParentId).ToList();

                var parentName = menugroups[0].Name;
                var parentPageID = Convert.ToString(menugroups[0].PageId);
                var subhome = menugroups[0].SubHome;
                int check = 1;

                // SubHome groups link to the SubHome controller for their page, unless a later
                // rule replaces the href.
                if (subhome == check)
                {
                    parentPageID = String.Format("{0}/SubHome/Index/{1}", baseUrl, menugroups[0].PageId);

                }
                // Counts "Homepage Tiles" ancestors before the rename below hides the name; the
                // count decides the final trimming.
                if (parentName == "Homepage Tiles")
                {
                    homepageTilesCount += 1;
                }
                if (parentName == "Homepage Tiles")
                {
                    parentName = "Home";
                    parentPageID = baseUrl;


                }
                if (parentName == "Homepage Blocks")
                {
                    parentName = "Home";
                    parentPageID = baseUrl;
                }
                // Any name containing "Homepage" is shown as Home, which also covers the two exact
                // matches above.
                if (parentName.IndexOf("Homepage") > -1)
                {
                    parentName = "Home";
                    parentPageID = baseUrl;
                }
                if (parentName == "Departments")
                {
                    parentName = "Departments";
                    parentPageID = "/departments";
                }
                // Type 4 groups always get '#' as href, which overrides the Home, Departments and
                // SubHome targets set above.
                if (Convert.ToInt32(menugroups[0].Type) == 4)
                {
                    parentPageID = "#";
                }
                if (Convert.ToInt32(menugroups[0].Type) == 4)
                {
                    // Below two tile ancestors, type 4 crumbs carry the group Id as an element id.
                    // The IsParent flag chooses between the 'bmenus 14' class and the 'bmenus 12
                    // modal-bread' classes.
                    if (homepageTilesCount < 2)
                    {
                        if (Convert.ToInt32(menugroups[0].IsParent) == 1)
                        {
                            linkArray.Insert(0, @"<li><a class='bmenus 14' href='#' id='" + Convert.ToInt32(menugroups[0].Id) + @"'>" + HttpUtility.HtmlEncode(parentName) + @"</a></li>");
                        }
                        else
                        {
                            linkArray.Insert(0, @"<li><a class='bmenus 12 modal-bread' href='#' id='" + Convert.ToInt32(menugroups[0].Id) + @"'>" + HttpUtility.HtmlEncode(parentName) + @"</a></li>");
                        }

                    }
                    else
                    {
                        // Otherwise the crumb shows the configured company name and links to
                        // parentPageID, which is '#' for type 4.
                        parentName = ConfigurationManager.AppSettings["CompanyName"];
                        linkArray.Insert(0, @"<li><a class='bmenus 2' href='" + HttpUtility.HtmlAttributeEncode(parentPageID) + @"'>" + parentName + @"</a></li>");
                    }
                }
                else
                {
                    linkArray.Insert(0, @"<li><a class='bmenus 13' href='" + HttpUtility.HtmlAttributeEncode(parentPageID) + @"'>" + HttpUtility.HtmlEncode(parentName) + @"</a></li>");
                }
                // A null or non-positive parent ends the loop.
                if (menugroups[0].ParentId != null)
                {
                    if (Convert.ToInt32(menugroups[0].ParentId) > 0)
                    {
                        ParentId = Convert.ToInt32(menugroups[0].ParentId);
                    }
                    else
                        ParentId = 0;
                }
                else
                {
                    ParentId = 0;
                }
            }

            // With two or more tile ancestors, every item whose text starts with "Home" is
            // removed, and no company crumb is added.
            if (homepageTilesCount >= 2)
            {
                linkArray.RemoveAll(u => u.Contains(">Home"));

            }
            else
            {

                // Drops the first item and puts a company-name link to "/" in its place. With no
                // ancestors, the item dropped is the current page itself.
                linkArray.RemoveAt(0);
                var compname = ConfigurationManager.AppSettings["CompanyName"];
                linkArray.Insert(0, @"<li><a class='bmenus 2' href='/'>" + compname + @"</a></li>");
            }

            var txt = string.Join("", linkArray);

            // Items are joined without separators inside one 'bcrumbs' list, with the root first.
            string crumbHtml = "<ul class='bcrumbs'>" + txt + "</ul>";


            ViewBag.PageBreadCrumbs = crumbHtml;

        }
        #endregion

    }
}
