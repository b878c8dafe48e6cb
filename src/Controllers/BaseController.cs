/*
 * Loads each line of Content/Version.txt into ViewBag.DataFile whenever a derived controller is
 * built, and offers helpers that evict output-cached pages. ClearParentMenu picks at most one page
 * from a menu group's links and passes it to RemoveOutputCacheItem, which turns it into a URL and
 * drops that URL from the output cache.
 */
using pagebuilder.Model;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

namespace pagebuilder.Controllers
{
    public class BaseController : Controller
    {
        public BaseController()
        {
            ViewBag.DataFile = GetVersions;
        }        
        protected List<string> GetVersions
        {
            get
            {
                string line;
                // The file is read again on every controller construction, and the true flag lets
                // the reader detect the encoding from a byte order mark.
                string path = Path.Combine(HttpRuntime.AppDomainAppPath, "Content/Version.txt");
                using System.IO.StreamReader file = new System.IO.StreamReader(path, true);
                List<string> vlist = new List<string>();
                while ((line = file.ReadLine()) != null)
                {
                    vlist.Add(line);
                }
                return vlist;
            }
        }

        protected void ClearParentMenu(Menugroup parentMenu)
        {
            var ModalId = parentMenu.ModalId == null ? 0 : parentMenu.ModalId;
            var ExtlinkId = parentMenu.ExtlinkId == null ? 0 : parentMenu.ExtlinkId;
            var PageId = parentMenu.PageId == null ? 0 : parentMenu.PageId;
            var SubHomeId = parentMenu.SubHomeMain == null ? 0 : parentMenu.SubHomeMain;
            // Branch order decides which single page is evicted: a top-level modal or external
            // link clears the home page, otherwise a page id wins over a sub-home id.
            if (parentMenu.SubHome == 0 && parentMenu.SubHomeMain == 0 && ModalId > 0)
            {
                RemoveOutputCacheItem("Index", "Home", null);
            }
            else if (parentMenu.SubHome == 0 && parentMenu.SubHomeMain == 0 && ExtlinkId > 0)
            {
                RemoveOutputCacheItem("Index", "Home", null);
            }
            else if (PageId > 0)
            {
                RemoveOutputCacheItem("Detail", "Pages", new { id = PageId });
            }
            else if (SubHomeId > 0)
            {
                RemoveOutputCacheItem("Index", "SubHome", new { id = SubHomeId });
            }
        }

        protected void RemoveOutputCacheItem(String method, String controller, Object routeValues)
        {
            // The eviction only takes effect when the routed URL matches the cached request path.
            String path = this.Url.Action(method, controller, routeValues);
            this.Response.RemoveOutputCacheItem(path);
        }
    }
}
