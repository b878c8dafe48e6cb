/*
 * Builds the breadcrumb trail for a page and stores it as an HTML list in ViewBag.PageBreadCrumbs.
 * It starts from the page's own title, optionally adds a parent page named in the "pageparent"
 * query string, then follows Menugroups rows upward through ParentId until no positive parent
 * remains. Each item is inserted at the front of the list, so the joined result reads from the top
 * ancestor down to the current page. Ancestors flagged as SubHome get a SubHome URL, which is also
 * written to ViewBag.chk2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using pagebuilder.Model;
using System.Configuration;

namespace pagebuilder.Controllers
{
  public partial class PagesController : CustomController
  {
    /*
     Get Parent Menu And Sub Home Menu 
     */
    public void GetParentMenuSubHome(int pageId)
    {
      var page = db.Pages.Find(pageId);

      // This is the starting ancestor id, used when no menu group points at this page or when
      // reading that group's ParentId throws.
      int ParentId = Convert.ToInt32(page.SidenavId);

      var topNav = (from s in db.Menugroups
                    where s.PageId == pageId
                    select new
                    {
                      s.Id,
                      s.Name,
                      s.ParentId,
                      s.IsParent,
                      s.Type,
                      s.PageId,
                      s.PdfId,
                      s.ExtlinkId,
                      s.ModalId
                    }).ToList();

      // When several groups reference the page, only the first one returned sets the starting
      // parent. A null ParentId converts to 0, which skips the upward walk.
      if (topNav.Count > 0)
      {
         
        try
        {
          ParentId = Convert.ToInt32(topNav[0].ParentId);
        }
        catch (Exception e)
        {
          System.Console.WriteLine(e.Message);
        }
      }

      List<string> breadcrumbItems = new List<string>();

      int level = 1;

      string name = page.Title;

      string avpagebreadcrumb = Convert.ToString(page.Id);

      bool check = true;

      string pageParentId = "";

      // This branch runs only when the request carries a non-empty "pageparent" value. Its number
      // replaces ParentId and becomes pageParentId, which the next block uses.
      if (!string.IsNullOrEmpty(Request.QueryString["pageparent"]))
      {
        if (check)
        {
          var topNavAns = (from s in db.Menugroups
                           where s.Id == ParentId
                           select new
                           {
                             s.Id,
                             s.Name,
                             s.ParentId,
                             s.IsParent,
                             s.Type,
                             s.PageId,
                             s.PdfId,
                             s.ExtlinkId,
                             s.ModalId
                           }).ToList();

          if (!string.IsNullOrEmpty(Request.QueryString["pageparent"]))
          {
            pageParentId = Request.QueryString["pageparent"];
            ParentId = Convert.ToInt32(pageParentId);

          }
          else
          {
            pageParentId = topNavAns[0].PageId.ToString();
          }

          avpagebreadcrumb += "?pageparent=" + pageParentId;
         
        }
      }

      // Because every later item is inserted at index 0, this current-page entry ends up last in
      // the trail.
      breadcrumbItems.Insert(0, @"<li><a><strong>" + HttpUtility.HtmlEncode(page.Title) + "</strong></a>");

      // This looks up the menu group for the page named in "pageparent", taking the first row. An
      // empty result makes the [0] index throw. That group's ParentId becomes the start of the
      // upward walk.
      if (pageParentId != "")
      {
        int parentPageId = Convert.ToInt32(pageParentId);

        var topNavAns = (from s in db.Menugroups
                         where s.PageId == parentPageId
                         select new
                         {
                           s.Id,
                           s.Name,
                           s.ParentId,
                           s.IsParent,
                           s.Type,
                           s.PageId,
                           s.PdfId,
                           s.ExtlinkId,
                           s.ModalId,
                           s.SubHome,
                           s.SubHomeMain
                         }).ToList();

        var name1 = topNavAns[0].Name;
        var id = Convert.ToString(topNavAns[0].PageId);
        ParentId = Convert.ToInt32(topNavAns[0].ParentId);
        var menuType = topNavAns[0].Type;
        // For type 4, the link opens a modal instead of navigating. Its id attribute carries the
        // page id, and spaces in the displayed name become underscores.
        if (menuType == 4)
        {

          var name2 = name1.Replace(" ", "_");
          breadcrumbItems.Insert(0, "<li><a class='bmenus 5 modal-bread' href='#' id='" + topNavAns[0].PageId + "'>" + HttpUtility.HtmlEncode(name2) + "</a></li>");
        }
        else
        {
          breadcrumbItems.Insert(0, "<li><a class='bmenus skip modal-bread' " + " href='" + HttpUtility.HtmlAttributeEncode(id) + "'>" + HttpUtility.HtmlEncode(name1) + "</a></li>");
        }
      }

      int homepageTilesCount = 0;

      // Each pass handles one ancestor group, looked up by Id, and then moves to that group's
      // parent.
      while (ParentId > 0)
      {
        level++;

        var topNavAns = (from s in db.Menugroups
                         where s.Id == ParentId
                         select new
                         {
                           s.Id,
                           s.Name,
                           s.ParentId,
                           s.IsParent,
                           s.Type,
                           s.PageId,
                           s.PdfId,
                           s.ExtlinkId,
                           s.ModalId,
                           s.SubHome,
                           s.SubHomeMain
                         }).ToList();

        var name1 = topNavAns[0].Name;

        var id = Convert.ToString(topNavAns[0].PageId);

        var subHome = topNavAns[0].SubHome;

        // The href becomes the part of the current absolute URL before "/Offices", followed by
        // "/SubHome/Index/{PageId}". Since the walk goes upward, ViewBag.chk2 ends up holding the
        // highest SubHome ancestor's URL.
        if (subHome == 1)
        {

          string urlPath = Request.Url.AbsoluteUri.Split(new[] { "/Offices" }, StringSplitOptions.None)[0];

          id = urlPath + "/SubHome/Index/" + topNavAns[0].PageId;

          ViewBag.chk2 = id;

        }
        if (name1 == "Homepage Tiles")
        {
          homepageTilesCount++;
        }

        // Tracing Leaf → A → "Homepage Tiles" → B: A is added with 'bmenus 3', the tiles group
        // itself is skipped, and B is added with 'bmenus 1'. A second tiles group shows the
        // CompanyName app setting as its label. Groups above that one fall back to 'bmenus 3'.
        if (homepageTilesCount == 1)
        {
          if (name1 != "Homepage Tiles")
          {
            if (topNavAns[0].Type == 4)
            {
              // Unlike the block above, this modal link uses the group's Id rather than its
              // PageId.
              breadcrumbItems.Insert(0, "<li><a class='bmenus 11 modal-bread' href='#' id='" + topNavAns[0].Id + "'>" + HttpUtility.HtmlEncode(name1) + "</a></li>");
            }
            else
            {
              breadcrumbItems.Insert(0, "<li><a class='bmenus 1' " + "href='" + HttpUtility.HtmlAttributeEncode(id) + "'>" + HttpUtility.HtmlEncode(name1) + "</a></li>");
            }

          }

        }
        else if (homepageTilesCount == 2)
        {
          name1 = ConfigurationManager.AppSettings["CompanyName"];
          breadcrumbItems.Insert(0, "<li><a class='bmenus 2' href='" + HttpUtility.HtmlAttributeEncode(id) + "'>" + name1 + "</a></li>");
        }
        else
        {
          breadcrumbItems.Insert(0, "<li><a class='bmenus 3' " + "href='" + HttpUtility.HtmlAttributeEncode(id) + "'>" + HttpUtility.HtmlEncode(name1) + "</a></li>");
        }

        if(topNavAns[0].ParentId == null)
        {
          ParentId = 0;
        }

        // Any null, zero or negative ParentId sets ParentId to 0, which ends the walk.
        if ( topNavAns[0].ParentId >0 )
        {
          ParentId = Convert.ToInt32(topNavAns[0].ParentId);
        }
        else
        {
          ParentId = 0;
        }
      }

      // The items are already in root-to-page order because each one was inserted at the front.
      var breadcrumb = String.Join("", breadcrumbItems);

      var breadcrumbHtml = "<ul class='bcrumbs'>" + breadcrumb + "</ul>";
      ViewBag.PageBreadCrumbs = breadcrumbHtml;
    }
  }
}
