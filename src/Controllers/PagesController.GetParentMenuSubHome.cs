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

      List<string> val = new List<string>();

      int chk = 1;

      string name = page.Title;

      string avpagebreadcrumb = Convert.ToString(page.Id);

      bool check = true;

      string chk1 = "";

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
            chk1 = Request.QueryString["pageparent"];
            ParentId = Convert.ToInt32(chk1);

          }
          else
          {
            chk1 = topNavAns[0].PageId.ToString();
          }

          avpagebreadcrumb += "?pageparent=" + chk1;
         
        }
      }

      val.Insert(0, @"<li><a><strong>" + HttpUtility.HtmlEncode(page.Title) + "</strong></a>");

      if (chk1 != "")
      {
        int convs = Convert.ToInt32(chk1);

        var topNavAns = (from s in db.Menugroups
                         where s.PageId == convs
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
        var chk3 = topNavAns[0].Type;
        if (chk3 == 4)
        {

          var name2 = name1.Replace(" ", "_");
          val.Insert(0, "<li><a class='bmenus 5 modal-bread' href='#' id='" + topNavAns[0].PageId + "'>" + HttpUtility.HtmlEncode(name2) + "</a></li>");
        }
        else
        {
          val.Insert(0, "<li><a class='bmenus skip modal-bread' " + " href='" + HttpUtility.HtmlAttributeEncode(id) + "'>" + HttpUtility.HtmlEncode(name1) + "</a></li>");
        }
      }

      int ch = 0;

      while (ParentId > 0)
      {
        chk++;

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

        var chk3 = topNavAns[0].SubHome;

        if (chk3 == 1)
        {

          string urlPath = Request.Url.AbsoluteUri.ToString().Split(new[] { "/Offices" }, StringSplitOptions.None)[0];

          id = urlPath + "/SubHome/Index/" + topNavAns[0].PageId;

          ViewBag.chk2 = id;

        }
        if (name1 == "Homepage Tiles")
        {
          ch++;
        }

        if (ch == 1)
        {
          if (name1 != "Homepage Tiles")
          {
            if (topNavAns[0].Type == 4)
            {
              val.Insert(0, "<li><a class='bmenus 11 modal-bread' href='#' id='" + topNavAns[0].Id + "'>" + HttpUtility.HtmlEncode(name1) + "</a></li>");
            }
            else
            {
              val.Insert(0, "<li><a class='bmenus 1' " + "href='" + HttpUtility.HtmlAttributeEncode(id) + "'>" + HttpUtility.HtmlEncode(name1) + "</a></li>");
            }

          }

        }
        else if (ch == 2)
        {
          name1 = ConfigurationManager.AppSettings["CompanyName"];
          val.Insert(0, "<li><a class='bmenus 2' href='" + HttpUtility.HtmlAttributeEncode(id) + "'>" + name1 + "</a></li>");
        }
        else
        {
          val.Insert(0, "<li><a class='bmenus 3' " + "href='" + HttpUtility.HtmlAttributeEncode(id) + "'>" + HttpUtility.HtmlEncode(name1) + "</a></li>");
        }

        if(topNavAns[0].ParentId == null)
        {
          ParentId = 0;
        }

        if ( topNavAns[0].ParentId >0 )
        {
          ParentId = Convert.ToInt32(topNavAns[0].ParentId);
        }
        else
        {
          ParentId = 0;
        }
      }

      var breadcrumb = String.Join("", val);

      var strnewval = "<ul class='bcrumbs'>" + breadcrumb + "</ul>";
      ViewBag.PageBreadCrumbs = strnewval;
    }
  }
}
