/*
 * Starts the MVC application by registering global filters and routes, then a Unity container that
 * answers MVC's dependency lookups. After each request handler runs, a response that sets cookies
 * is kept from being served again from the output cache.
 */
using pagebuilder.Services;
using solnovex;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Unity;

namespace pagebuilder
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
            RouteConfig.RegisterRoutes(RouteTable.Routes);

            var container = new UnityContainer();
            container.RegisterType<IAuthenticationService, AuthenticationService>();
            // Unity throws on an unregistered interface or abstract type, so those give null and
            // MVC falls back to its built-in service; concrete types and registered interfaces
            // come from Unity.
            DependencyResolver.SetResolver(
                type => (type.IsInterface || type.IsAbstract) && !container.IsRegistered(type) ? null : container.Resolve(type),
                type => container.ResolveAll(type));
        }

        protected void Application_PostRequestHandlerExecute()
        {
            if (Response.Cookies.Count > 0)
            {
                // The callback marks any cached copy invalid, so a response carrying Set-Cookie is
                // regenerated instead of being replayed to later requests.
                Response.Cache.AddValidationCallback(RefuseCachedCookies, null);
            }
        }

        private static void RefuseCachedCookies(HttpContext context, object data, ref HttpValidationStatus status)
        {
            status = HttpValidationStatus.Invalid;
        }
    }
}
