/*
 * Handles sign-in and sign-out. The POST Login looks for an active user whose stored username and
 * password equal the submitted values, passes a match to the injected authentication service, and
 * then redirects; LogOff asks the same service to sign out. The controller creates its own
 * pbwebEnt context and disposes of it together with itself.
 */
using pagebuilder.Model;
using pagebuilder.Services;
using System.Linq;
using System.Web.Mvc;

namespace pagebuilder.Controllers
{
    public class AccountController : CustomController
    {
        private readonly IAuthenticationService authenticationService;
        private readonly pbwebEnt db = new pbwebEnt();

        public AccountController(IAuthenticationService authenticationService)
        {
            this.authenticationService = authenticationService;
        }

        [HttpGet]
        public ActionResult Login(string returnUrl)
        {
            ViewBag.ReturnUrl = returnUrl;
            return View();
        }

        [HttpPost]
        public ActionResult Login(string username, string password, string returnUrl)
        {
            User user = null;
            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
            {
                // The lookup only runs when both fields are non-empty, and IsActive must equal 1,
                // so a disabled account gets the same failure message as a wrong password.
                user = db.Users.FirstOrDefault(u => u.Username == username && u.Password == password && u.IsActive == 1);
            }

            if (user == null)
            {
                ViewBag.ReturnUrl = returnUrl;
                ViewBag.Message = "The user name or password is not right.";
                return View();
            }

            authenticationService.SignIn(user, false);
            // Only a local returnUrl is followed; any other value, including null or empty, falls
            // back to the Menugroups index.
            if (Url.IsLocalUrl(returnUrl))
            {
                return Redirect(returnUrl);
            }
            return RedirectToAction("Index", "Menugroups");
        }

        public ActionResult LogOff()
        {
            authenticationService.SignOut();
            return RedirectToAction("Index", "Home");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
