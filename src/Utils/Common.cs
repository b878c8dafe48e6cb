/*
 * Evicts ASP.NET output-cache entries for the home URLs and for three URLs per page id, so the
 * next request to each renders fresh.
 */
using pagebuilder.Model;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace pagebuilder.Utils
{
    public static class Common
    {
        public static void ReCache()
        {
            var paths = new List<string> { "~/", "~/Home", "~/Home/Index" };
            using (var db = new pbwebEnt())
            {
                foreach (int id in db.Pages.Select(pg => pg.Id).ToList())
                {
                    // For example, id 7 adds ~/Offices/7, ~/Pages/Detail/7 and ~/SubHome/Index/7.
                    paths.Add("~/Offices/" + id);
                    paths.Add("~/Pages/Detail/" + id);
                    paths.Add("~/SubHome/Index/" + id);
                }
            }

            foreach (var path in paths)
            {
                // RemoveOutputCacheItem needs a rooted path, so ~ is expanded against the
                // application root, e.g. ~/Home becomes /Home at the site root.
                HttpResponse.RemoveOutputCacheItem(VirtualPathUtility.ToAbsolute(path));
            }
        }
    }
}
