/*
 * Sets the URL routes for the MVC site, leaving requests for .axd handlers out of routing.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace pagebuilder
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // Routes match in registration order, so these two come before Default; otherwise
            // Offices/5 would resolve to an Offices controller with action 5.
            routes.MapRoute("Offices", "Offices/{id}", new { controller = "Pages", action = "Detail" });
            routes.MapRoute("PdfFiles", "Content/PdfFiles/{PdfId}", new { controller = "Content", action = "PdfFiles" });
            routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }
    }
}
