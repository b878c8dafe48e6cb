/*
 * Wraps forms authentication. Signing in issues an auth cookie for the username, and the current
 * user is resolved by loading the User row whose username matches the authenticated identity.
 */
using pagebuilder.Model;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace pagebuilder.Services
{
    public interface IAuthenticationService
    {
        void SignIn(User user, bool createPersistentCookie);
        void SignOut();

        User GetAuthenticatedUser();
    }

    public class AuthenticationService : IAuthenticationService
    {
        public void SignIn(User user, bool createPersistentCookie)
        {
            FormsAuthentication.SetAuthCookie(user.Username, createPersistentCookie);
        }

        public void SignOut()
        {
            FormsAuthentication.SignOut();
        }

        /// <summary>
        /// Returns null when the request has no authenticated identity. Otherwise it opens a fresh
        /// context for the call, disposes it after the lookup, and returns null if no row matches.
        /// </summary>
        public User GetAuthenticatedUser()
        {
            IIdentity identity = HttpContext.Current.User?.Identity;
            if (identity == null || !identity.IsAuthenticated)
            {
                return null;
            }

            using (var db = new pbwebEnt())
            {
                return db.Users.FirstOrDefault(user => user.Username == identity.Name);
            }
        }
    }
}
