/*
 * Backs an administration screen for site content. The GET Index action reads whole tables (menu
 * groups, pages, PDFs, links, modals, feeds, users) into memory and passes filtered lists to the
 * view through ViewBag and ViewData. The POST Index action branches on a numeric menutype to
 * create or edit menu-group rows together with the page, PDF, link or modal row each one points
 * to. Many smaller endpoints, answering with plain text, JSON or a redirect, reorder menu rows,
 * edit carousel, feed and meta text, switch maintenance mode, manage user accounts and toggle page
 * locks. All actions share one Entity Framework context held in a field; only Sort2 talks to
 * PostgreSQL directly through Npgsql, and most writers then clear output-cache entries or call
 * Utils.Common.ReCache.
 */
using pagebuilder.Model;
using pagebuilder.Services;
using pagebuilder.Utils;
using pagebuilder.ViewModel;
using solnovex.BusinessService;
using solnovex.Utils;
using System;
using System.Collections.Generic;
using System.Configuration;
using Npgsql;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace pagebuilder.Controllers
{
    /// <summary>
    /// ValidateInput(false) turns off ASP.NET request validation for every action, so form values
    /// holding HTML markup, such as page and modal text, reach the actions. Authorize on the class
    /// means every action needs an authenticated user.
    /// </summary>
    [RoutePrefix("Menugroups"), ValidateInput(false)]
    [Authorize]
    public class MenugroupsController : CustomController
    {
        /// <summary>
        /// Supplied through the constructor. Its only use is in GetCurrentUser, which every access
        /// check and per-user setting in this controller goes through.
        /// </summary>
        private readonly IAuthenticationService _authenticationService;
        /// <summary>
        /// The business services are created directly here rather than injected. They are used only
        /// by the "Add Page To Menu" branch of the POST Index action, to find a parent's page id
        /// and to store page sub-contents.
        /// </summary>
        readonly MenuGroupsBusinessService menuGroupsBusinessService = new MenuGroupsBusinessService();
        readonly PagesBusinessService pagesBusinessService = new PagesBusinessService();
        readonly PageContentsService pageContentsService = new PageContentsService(); 
        /// <summary>
        /// One context serves all actions of this controller instance. Entities loaded by one query
        /// are tracked and saved by the later SaveChanges calls in the same action. Dispose
        /// releases it.
        /// </summary>
        readonly pbwebEnt db = new pbwebEnt();

        public MenugroupsController(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;
        }

        /// <summary>
        /// Returns whatever the authentication service reports for the current request. It may be
        /// null, which HasFullAccess checks for, but callers that read .Id directly do not.
        /// </summary>
        protected User GetCurrentUser
        {
            get
            {
                return _authenticationService.GetAuthenticatedUser();
            }
        }

        /// <summary>
        /// Grants admin rights only when both Area1 and Restriction1 are the exact string "Full
        /// Access". Example: Area1 "Full Access" with Restriction1 "None" returns false. A null
        /// user also returns false.
        /// </summary>
        private bool HasFullAccess()
        {
            var user = GetCurrentUser;
            return user != null && user.Area1 == "Full Access" && user.Restriction1 == "Full Access";
        }

        /// <summary>
        /// Builds the admin page. Each table is read in full with ToList, and all filtering,
        /// ordering and joining afterwards runs in memory over those lists. ViewBag flags such as
        /// PageEdit, Class and MenugroupPanelActive steer the shared layout.
        /// </summary>
        public ActionResult Index()
        {
            ViewBag.PageEdit = true;
            ViewBag.Class = "admin";
            ViewBag.MenugroupPanelActive = "active";
            ViewBag.List = false;
            ViewBag.Footer = false;
            ViewBag.Location = false;
            // Raises the timeout for commands on this context to 600 seconds, because the
            // following queries load entire tables.
            db.Database.CommandTimeout = 600;
            var _Pdf = db.Pdfs.ToList();
            var _ExtLink = db.Extlinks.ToList();
            var _Modal = db.Modals.ToList();
            var _MenuGroup = db.Menugroups.ToList();
            var _Users = db.Users.ToList();
            var _MenuFeeds = db.Feeds.ToList();
            var _Page = db.Pages.ToList();

            // Pdfs holds every PDF row. _PdfItems keeps only rows with a FileName, meaning
            // uploaded files, so rows with only an external link are left out of that list.
            var Pdfs = _Pdf.Select(item => new PdfViewModel { Id = item.Id, Title = item.Title, FileName = item.FileName, IsExternal = item.IsExternal, ExLink = item.ExLink }).ToList();
            var _PdfItems = Pdfs.Where(x => x.FileName != null).Select(item => new PdfViewModel { Id = item.Id, Title = item.Title, FileName = item.FileName, IsExternal = item.IsExternal, ExLink = item.ExLink }).ToList();
            var _ExtLinkItems = _ExtLink.Select(item => new ExtlinkViewModel { Id = item.Id, UrlLink = item.UrlLink, IsExternal = item.IsExternal }).ToList();

            var _ModalItems = _Modal.Select(item => new ModalViewModel{ Id = item.Id, Title = item.Title, Summary = item.Summary, Maintext  = item.Maintext, NavbarId = item.NavbarId, Img = item.Img }).ToList();

            // Only users with IsActive equal to 1 are listed. Other values, including 0, hide the
            // account from ActiveUsers.
            var _Users_Temp = _Users.Where(s => s.IsActive == 1).Select(user => new UserViewModel
            {
                Id = user.Id,
                Username = user.Username,
                Password = user.Password,
                IsActive = user.IsActive,
                Area1= user.Area1,
                Area2=user.Area2,
                Restriction1=user.Restriction1,
                Restriction2=user.Restriction2
            }).ToList();
           
            // Every menu group, sorted by SortOrder, becomes the source for the parent lists below
            // and for the per-parent child lists placed in ViewData.
            var Items = _MenuGroup.OrderBy(d => d.SortOrder).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                IsParent = item.IsParent,
                ParentId = item.ParentId,
                Name = item.Name,
                PageId = item.PageId,
                ExtlinkId = item.ExtlinkId,
                ModalId = item.ModalId,
                PdfId = item.PdfId,
                Type = item.Type,
                SubHome = item.SubHome,
                SortOrder = item.SortOrder,
                Enb = item.Enb
            }).ToList();

            // Quick links are top-level groups (IsParent 1) that are not sub-home groups (SubHome
            // 0).
            var _menuQuickLinks = Items.Where(s => (s.IsParent == 1) && (s.SubHome == 0)).ToList();
            // The two OR branches reduce to IsParent 1 with SubHome either 0 or 1. A parent with
            // any other SubHome value is not included.
            var _menuParent = Items.Where(s => ((s.IsParent == 1) && (s.SubHome == 1)) || ((s.IsParent == 1) && (s.SubHome == 0))).ToList();
            ViewBag.Menuparent2sec = _menuParent;

            // Footer rows are matched by the literal name "Footer", so renaming that group changes
            // what this finds.
            var _menufooter = _MenuGroup.Where(s => s.Name == "Footer").Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                Type = item.Type,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                ModalId = item.ModalId,
            }).ToList();


            // Needs at least one menu group named "Footer". With none, FirstOrDefault returns null
            // and reading Id throws before the view is built. With several, the first one returned
            // supplies the parent id.
            var FooterParentId = _menufooter.FirstOrDefault().Id;

            // Children of the footer group, ordered by SortOrder so the view shows them in the
            // order set by the Sort actions.
            var _menuitems = _MenuGroup.Where(s => s.ParentId == FooterParentId).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                Type = item.Type,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                ModalId = item.ModalId,
                SortOrder = item.SortOrder
            }).OrderBy(s => s.SortOrder).ToList();


             // Homepage carousel modals are split by id and by whether they belong to a menu
             // group. Unattached ones with Id below 20 go to IntroText, unattached ones above 20
             // go to AniIntro, and attached ones go to AniIntro3. An unattached carousel modal
             // with Id exactly 20 lands in none of the three lists.
             var _MenuIntro = _Modal.Where(s => s.Title == "Homepage Carousel" && s.Id < 20 && s.MenugroupId == null).Select(item => new ModalViewModel{ Id = item.Id, Title = item.Title, Summary = item.Summary, Google = item.Google, Maintext = item.Maintext, NavbarId = item.NavbarId, Img = item.Img, Icon = item.Icon, MenugroupId = item.MenugroupId }).ToList();
            ViewBag.IntroText = _MenuIntro;

            var _MenuIntro1 = _Modal.Where(s => s.Title == "Homepage Carousel" && s.Id > 20  && s.MenugroupId == null).Select(item => new ModalViewModel{ Id = item.Id, Title = item.Title, Summary = item.Summary, Maintext = item.Maintext, Google = item.Google, NavbarId = item.NavbarId, Img = item.Img, Icon = item.Icon, MenugroupId = item.MenugroupId }).ToList();
            ViewBag.AniIntro = _MenuIntro1;


            // SaveAniSubPage creates these attached carousel entries by setting MenugroupId, while
            // SaveAni creates unattached ones.
            var _MenuIntro2 = _Modal.Where(s => s.Title == "Homepage Carousel"  && s.MenugroupId != null).Select(item => new ModalViewModel{ Id = item.Id, Title = item.Title, Summary = item.Summary, Maintext = item.Maintext, Google = item.Google, NavbarId = item.NavbarId, Img = item.Img, Icon = item.Icon, MenugroupId = item.MenugroupId }).ToList();
            ViewBag.AniIntro3 = _MenuIntro2;
                
                // Feeds are chosen by the EnableFeed text. Rows with "Twitter" go to ViewBag.Feeds
                // and rows with "Home" go to ViewBag.Feeds2, matching the two branches that
                // Add_Feed updates.
                var _MenufeedT = _MenuFeeds.Where(s => s.EnableFeed == "Twitter").Select(item => new FeedViewModel
                {
                    Id = item.Id,
                    Title = item.Title,
                    Contents = item.Contents,
                    EnableFeed = item.EnableFeed,
                    TwitterUrl = item.TwitterUrl,
                    HomeUrl = item.HomeUrl,
                    Created = item.Created,
                    ImageId = item.ImageId,
                    Img = item.Img,
                    Enb = item.Enb
                }).ToList();
                ViewBag.Feeds = _MenufeedT;

               var _MenufeedT2 = _MenuFeeds.Where(s => s.EnableFeed == "Home").Select(item => new FeedViewModel
               {
                   Id = item.Id,
                   Title = item.Title,
                   Contents = item.Contents,
                   EnableFeed = item.EnableFeed,
                   TwitterUrl = item.TwitterUrl,
                   HomeUrl = item.HomeUrl,
                   Created = item.Created,
                   ImageId = item.ImageId,
                   Img = item.Img,
                   Enb = item.Enb
               }).ToList();
            ViewBag.Feeds2 = _MenufeedT2;
            

             // Location modals are found by the title "Locations". ViewBag.Location is set true
             // below when at least one exists.
             var _MenuLocations = _Modal.Where(s => s.Title == "Locations").Select(item => new ModalViewModel{ Id = item.Id, Title = item.Title, Summary = item.Summary, Hours = item.Hours, Phone = item.Phone, Email = item.Email, Google = item.Google, Maintext = item.Maintext, NavbarId = item.NavbarId, Img = item.Img, Icon = item.Icon }).ToList();

            // The largest existing ids plus one are handed to the view as the next ids. Example:
            // if the largest page id is 41, ViewBag.PageId becomes 42. Each of these tables needs
            // at least one row for Max to return a value.
            var PageMax = _Page.Max(item => item.Id);
            var PdfMax = _Pdf.Max(item => item.Id);
            var ExtLinkMax = _ExtLink.Max(item => item.Id);
            var ModalMax =  _Modal.Max(item => item.Id);

            // Needs an Extlink titled "Favicon". Without one, _Favicon is null and reading Id
            // throws.
            var _Favicon = _ExtLink.Where(s => s.Title == "Favicon").FirstOrDefault();
            ViewBag.Favicon = _Favicon.Id;
            ViewBag.PageId = PageMax + 1;
            ViewBag.PdfId = PdfMax + 1;
            ViewBag.ElinkId = ExtLinkMax + 1;
            ViewBag.ModalId = ModalMax + 1;

            // The inner join keeps pages referenced by at least one menu group's PageId. A page
            // referenced by two menu groups appears twice in the drop-down.
            var wordsPages = _Page.Join(_MenuGroup, p => p.Id, mg => mg.PageId, (p, mg) => p);

            ViewBag.Pages = new SelectList(wordsPages.OrderBy(p => p.Title).ToList(), "Id", "Title");
            ViewBag.MenuParent = _menuQuickLinks;
            ViewBag.PdfItemLists = Pdfs;
            ViewBag.PdfItemListsWithFileName = _PdfItems;
            ViewBag.ExLinkItemLists = _ExtLinkItems;
            ViewBag.ModalItemLists = _ModalItems;
            ViewBag.ModalItems = _ModalItems;
            ViewBag.MenuFooter = _menufooter;
            ViewBag.MenuFooterItems = _menuitems;
            ViewBag.ModalIntro = _MenuIntro;
            ViewBag.ModalLocation = _MenuLocations;
            ViewBag.ActiveUsers = _Users_Temp;

            // Overwrites the false set at the top once location modals exist.
            ViewBag.Location = _MenuLocations.Count() > 0 ? true : false;

            // Stores each group's children under the group's id as a string key, sorted by
            // SortOrder, so the view can look up children by parent id. Example: group 5 with
            // children 9 (SortOrder 2) and 7 (SortOrder 1) gives ViewData["5"] = [7, 9].
            foreach (var menu in Items)
            {
                var currentMenugroupId = menu.Id;
                var key = menu.Id.ToString();
                var menugroups = Items.Where(mg => mg.ParentId == currentMenugroupId).OrderBy(mg => mg.SortOrder).ToList();
                ViewData[key] = menugroups;
            }

            // Pages whose menuitems is "1" or "0" are those with locking enabled, matching the
            // states LockContent, UnLockContent and CheckPage use. Pages with null menuitems are
            // left out.
            var _Page2 = _Page.Where(s => s.menuitems == "1" || s.menuitems == "0").Select(item => new PageViewModel
            {
                Id = item.Id,
                menuitems = item.menuitems
            }).ToList();

            ViewBag.Pagelock = _Page2;

            if (_menuQuickLinks != null)
            {
                // Loads the signed-in user's maintenance-mode text and access fields into
                // ViewData. The current user must exist in the loaded Users list, otherwise _User
                // is null and the next line throws.
                var _User = _Users.FirstOrDefault(i => i.Id == GetCurrentUser.Id);
                ViewData["maintenanceModeTitle"]     = _User.MaintenanceModeTitle;
                ViewData["maintenanceModeMessage"]   = _User.MaintenanceModeMessage;
                ViewData["maintenanceModeBgColor"]   = _User.MaintenanceModeBgColor;
                ViewData["isOnMaintenanceMode"]      = _User.IsOnMaintenanceMode;
                ViewData["Restriction1"]             = _User.Restriction1;
                ViewData["Restriction2"]             = _User.Restriction2;
                ViewData["Area1"]                    = _User.Area1;
                ViewData["Area2"]                    = _User.Area2;
                return View();
            }

            return null;
        }

        #region Other Method
        /// <summary>
        /// Handles every add, rename and edit form of the admin page. Form fields are read first,
        /// and any uploaded image or PDF is stored. The switch on menutype then adds entities to
        /// the context, one SaveChanges after the switch writes them, and case 40 continues with a
        /// long seeding sequence. Output cache is cleared by parent, and the action redirects back
        /// to Index.
        /// </summary>
        [Route("Index")]
        [HttpPost]
        [ActionName("Index")]
        public ActionResult Index(MenugroupViewModel model, int? menutype, List<string> menugroups, string menucollapse)
        {
            ViewBag.PageEdit = true;
            ViewBag.Class = "admin";
            ViewBag.MenugroupPanelActive = "active";

            int PageListId = 0;
            int PdfId = 0;
            int ElinkId = 0;
            int ModalId = 0;

            // Convert.ToInt32 turns a missing (null) field into 0, but an empty string throws a
            // FormatException. That is why the optional id fields below are checked against ""
            // before converting.
            int PageId = Convert.ToInt32(System.Web.HttpContext.Current.Request.Form["PageId"]);
            int menuid = Convert.ToInt32(System.Web.HttpContext.Current.Request.Form["menuid"]);
            int parentId = Convert.ToInt32(System.Web.HttpContext.Current.Request.Form["menuparent"]);
            string menucollapse2 = System.Web.HttpContext.Current.Request.Form["menucollapseid"];
            int ExLink = Convert.ToInt32(System.Web.HttpContext.Current.Request.Form["ExLink"]);
            string MetaKeywords = "";
            string MetaDescription = "";
            HttpPostedFileBase Img = Request.Files["fileImg"];
            HttpPostedFileBase file = Request.Files["filePdf"];

            // The parent row is read before any change. Cases 2 and 6 copy its SubHomeMain, and
            // the cache clearing at the end depends on it. Null when menuparent is missing or
            // matches no row.
            var _MenuParent = db.Menugroups.Where(s => s.Id == parentId).FirstOrDefault();

            // Clears the posted main text, so pages created by cases 3 and 6 start with a null
            // Maintext.
            model.PageModel.Maintext = null;

            if (System.Web.HttpContext.Current.Request.Form["PageListId"] != "")
            {
                PageListId = Convert.ToInt32(System.Web.HttpContext.Current.Request.Form["PageListId"]);
            }

            // The posted PdfId value itself is never parsed. Its presence only makes PdfId the
            // current largest Pdfs id. Cases 4 and 7 overwrite it after saving their new PDF.
            if (System.Web.HttpContext.Current.Request.Form["PdfId"] != "")
            {
                var pdfMax = db.Pdfs.Max(item => item.Id);
                PdfId = pdfMax;
              
            }
            if (System.Web.HttpContext.Current.Request.Form["ElinkId"] != "")
            {
                ElinkId = Convert.ToInt32(System.Web.HttpContext.Current.Request.Form["ElinkId"]);
            }

            if (System.Web.HttpContext.Current.Request.Form["ModalId"] != "")
            {
                ModalId = Convert.ToInt32(System.Web.HttpContext.Current.Request.Form["ModalId"]);
            }

            // One uploaded image is copied into the page, PDF and link submodels, so whichever
            // branch runs can use it. Without an upload, all three are cleared to null.
            if (Img != null)
            {
                model.PageModel.Img = ConvertToBytes(Img);
                model.PdfModel.Img = ConvertToBytes(Img);
                model.ExtLinkModel.Img = ConvertToBytes(Img);
            }

            else
            {
                model.PageModel.Img = null;
                model.PdfModel.Img = null;
                model.ExtLinkModel.Img = null;
            }

            // Stores the uploaded PDF under ~/Content/PdfFiles. HttpPostedFile.SaveAs overwrites a
            // file of the same name. Spaces become hyphens and Path.GetFileName drops any
            // client-side folder part, so "Annual Report.pdf" is saved as "Annual-Report.pdf".
            if (file != null)
            {
                var fileName = System.Text.RegularExpressions.Regex.Replace(file.FileName, @" ", "-");
                var filename = Path.GetFileName(fileName);
                var path = Path.Combine(System.Web.HttpContext.Current.Server.MapPath("~/Content/PdfFiles/"), filename);
                file.SaveAs(path);

                // A link pointing into the PdfFiles folder gets the same space-to-hyphen change,
                // so it keeps matching the stored file name.
                if (model.PdfModel.ExLink.Contains("/Content/PdfFiles/"))
                {
                    model.PdfModel.ExLink = System.Text.RegularExpressions.Regex.Replace(model.PdfModel.ExLink, @" ", "-");
                }

                model.PdfModel.FileName = filename;
            }
            else
            {
                model.PdfModel.FileName = null;
            }

            // menutype picks the operation. Cases 1, 3, 4, 5, 25 and 28 create top-level groups
            // (IsParent 1). Cases 2, 6, 7, 8, 26, 27, 31, 32 and 40 create children of the posted
            // parent. Cases 15, 18, 21 and 24 rename, and case 30 edits modal text. Type is 1 for
            // pages, 2 for PDFs, 3 for links and 4 for modals.
            switch (menutype)
            {
                #region Add Empty Menugroup
                // An empty top-level group. Its PageId is the selected PageListId, which stays 0
                // when none was chosen.
                case 1:
                    var menugroups1 = new Menugroup()
                    {
                        Name = model.Name,
                        IsParent = 1,
                        Type = 1,
                        PageId = PageListId,
                    };
                    db.Menugroups.Add(menugroups1);
                    break;
                #endregion

                #region Create a Page
                // Copies the page selected in PageListId into a new page with a fresh Created
                // time, placed under the sidenav menuid. Find returns null for an unknown id, and
                // the copy then throws.
                case 2:
                    var _PageEntity = db.Pages.Find(PageListId);
                    var PageEntity = new PageModel
                    {
                        Title = _PageEntity.Title,
                        Summary = _PageEntity.Summary,
                        Maintext = _PageEntity.Maintext,
                        Created = DateTime.Now,
                        MetaDescription = _PageEntity.MetaDescription,
                        MetaKeywords = _PageEntity.MetaKeywords,
                        Publish = _PageEntity.Publish,
                        AuthorId = _PageEntity.AuthorId,
                        ImageId = _PageEntity.ImageId,
                        NavbarId = _PageEntity.NavbarId,
                        SidenavId = menuid,
                        Img = _PageEntity.Img,
                        SubContent = _PageEntity.SubContent,
                        PageUrl = _PageEntity.PageUrl,
                        menuitems = _PageEntity.menuitems
                    };

                    // Saved at once so EF fills in the generated PageEntity.Id. The child menu
                    // group built next needs that id as its PageId.
                    db.Pages.Add(PageEntity);
                    db.SaveChanges();
                    db.Entry(PageEntity).GetDatabaseValues();

                    var MenugroupsPage = new Menugroup()
                    {
                        Name = model.Name,
                        IsParent = 0,
                        ParentId = parentId,
                        Type = 1,
                        Enb = 1,
                        PageId = PageEntity.Id,
                        SubHomeMain = _MenuParent.SubHomeMain,
                    };
                    db.Menugroups.Add(MenugroupsPage);
                    break;
                #endregion

                #region Create a page
                // The menu group takes its PageId from the form's PageId field, not from pageAdd,
                // because pageAdd has no id until the shared SaveChanges after the switch. Enb
                // follows the Publish flag.
                case 3:
                    var pageAdd = new PageModel
                    {
                        Title = model.PageModel.Title,
                        Summary = model.PageModel.Summary,
                        Maintext = model.PageModel.Maintext,
                        Created = model.PageModel.Created,
                        MetaDescription = model.PageModel.MetaDescription,
                        MetaKeywords = model.PageModel.MetaKeywords,
                        Publish = model.PageModel.Publish,
                        AuthorId = model.PageModel.AuthorId,
                        ImageId = model.PageModel.ImageId,
                        NavbarId = model.PageModel.NavbarId,
                        SidenavId = menuid,
                        Img = model.PageModel.Img,
                        SubContent = Request["subcontent"],
                        PageUrl = model.PageModel.PageUrl,
                        menuitems = model.PageModel.menuitems
                    };

                    var MenuAdd = new Menugroup
                    {
                        Name = model.PageModel.Title,
                        IsParent = 1,
                        Type = 1,
                        PageId = PageId,
                        Enb = Convert.ToInt32(model.PageModel.Publish),
                    };
                    db.Menugroups.Add(MenuAdd);

                    db.Pages.Add(pageAdd);
                    break;
                #endregion

                #region Create a PDF
                // Saved early so the new PDF gets an id before the menu group that refers to it is
                // built.
                case 4:
                    var pdfAdd = new PdfModel
                    {
                        Title = model.PdfModel.Title,
                        Summary = model.PdfModel.Summary,
                        Created = model.PdfModel.Created,
                        Img = model.PdfModel.Img,
                        FileName = model.PdfModel.FileName,
                        IsExternal = model.PdfModel.IsExternal,
                        ExLink = model.PdfModel.ExLink
                    };
                    db.Pdfs.Add(pdfAdd);
                    db.SaveChanges();
                    // Takes the largest Pdfs id as the new record's id. This holds only while ids
                    // increase with each insert and no other insert happens in between.
                    var PdfId1 = db.Pdfs.Max(item => item.Id);
                    PdfId = PdfId1;

                    var MenuGroupsPdfChildren = new Menugroup
                    {
                        Name = model.PdfModel.Title,
                        IsParent = 1,
                        Type = 2,
                        PdfId = PdfId
                    };
                    db.Menugroups.Add(MenuGroupsPdfChildren);
                    break;
                #endregion

                #region Create a Link
                // A top-level link group. ExtlinkId comes from the posted ElinkId, and LinkFileImg
                // must be present in the request because ConvertToBytes reads from the file it is
                // given.
                case 5:
                    var linkAdd = new ExtLinkModel
                    {
                        Title = model.ExtLinkModel.Title,
                        UrlLink = model.ExtLinkModel.UrlLink,
                        Created = model.ExtLinkModel.Created,
                        Img = ConvertToBytes(Request.Files["LinkFileImg"]),
                        IsExternal = model.ExtLinkModel.IsExternal
                    };
                    var MenugroupAdd = new Menugroup
                    {
                        Name = model.ExtLinkModel.Title,
                        IsParent = 1,
                        Type = 3,
                        ExtlinkId = ElinkId,
                    };
                    db.Menugroups.Add(MenugroupAdd);
                    db.Extlinks.Add(linkAdd);
                    break;
                #endregion

                #region Add Page To Menu 
                // Adds a page as a child of parentId, picks its meta keywords and description, and
                // stores its sub-contents through PageContentsService.
                case 6:
                    int? _entityPageId = 0;

                    // Parent 2 takes its meta data from the "Homepage Contents" modal. Its
                    // Maintext holds keywords and description joined by '@', as written by
                    // UpdateAllMeta and case 30. Example: "news,events@Latest updates" gives
                    // keywords "news,events" and description "Latest updates". A Maintext without
                    // '@' makes index 1 throw.
                    if (parentId == 2)
                    {
                        _entityPageId = 2;

                        var entityContentModal = db.Modals.Where(s => s.Title.Equals("Homepage Contents")).FirstOrDefault();
                        var maintextEntity1 = entityContentModal.Maintext;
                        var MaintextContents1 = maintextEntity1.Split('@');
                        MetaKeywords = MaintextContents1[0];
                        MetaDescription = MaintextContents1[1];
                    }
                    else
                    {
                        var _menuGroupEntity = db.Menugroups.Where(s => s.Id == parentId).FirstOrDefault();

                        // Under a parent named "Homepage Tiles", neither branch assigns meta data,
                        // so the page keeps the empty strings set at the top. For other parents,
                        // the posted values are combined with the parent page's stored meta data
                        // through ValueOfOrElse.
                        if (_menuGroupEntity.Name != "Homepage Tiles")
                        {
                            _entityPageId = menuGroupsBusinessService.RetrievePageId(parentId);

                            var pageMetaData = pagesBusinessService.GetPageMetaData(_entityPageId);

                            MetaKeywords = model.PageModel.MetaKeywords.ValueOfOrElse(pageMetaData.MetaKeywords);
                            MetaDescription = model.PageModel.MetaDescription.ValueOfOrElse(pageMetaData.MetaDescription);
                        }
                    }

                    var pageView2 = new PageModel
                    {
                        Title = model.PageModel.Title,
                        Summary = model.PageModel.Summary,
                        Maintext = model.PageModel.Maintext,
                        Created = model.PageModel.Created,
                        MetaDescription = MetaDescription,
                        MetaKeywords = MetaKeywords,
                        Publish = model.PageModel.Publish,
                        AuthorId = model.PageModel.AuthorId,
                        ImageId = model.PageModel.ImageId,
                        NavbarId = model.PageModel.NavbarId,
                        SidenavId = menuid,
                        Img = model.PageModel.Img,
                        SubContent = Request["subcontent"],
                        PageUrl = model.PageModel.PageUrl,
                        menuitems = model.PageModel.menuitems,
                        ShowSum = 1
                    };

                    // The menu group uses the form's PageId field, and its SubHomeMain is copied
                    // from the parent, so a missing parent row throws here.
                    var MenugroupPdfView = new Menugroup
                    {
                        Name = model.PageModel.Title,
                        IsParent = 0,
                        ParentId = parentId,
                        Type = 1,
                        PageId = PageId,
                        Enb = Convert.ToInt32(model.PageModel.Publish),
                        SubHomeMain = _MenuParent.SubHomeMain
                    };
                    db.Menugroups.Add(MenugroupPdfView);

                    db.Pages.Add(pageView2);
                    

                    // All "subcontent" form values are read as an array, so repeated fields each
                    // become a content entry.
                    var subcontentsFromWebPage = System.Web.HttpContext.Current.Request.Form.GetValues("subcontent");

                    var subcontents = pageContentsService.GetSubContents(subcontentsFromWebPage);
                    var latestHomePage = pageContentsService.GetPageLatestId();
                    var latestHomePageRec = db.Pages.Find(latestHomePage);
                    // pageView2 has not been saved yet at this point, since SaveChanges runs after
                    // the switch. The content rows are keyed to one more than the id of the page
                    // that GetPageLatestId points to. Example: if that page's id is 120, the
                    // contents are saved with PageId 121.
                    int pageId = latestHomePageRec.Id + 1;

                    var pageContentsRec = pageContentsService.GetPageContents(pageId, subcontents);

                    pageContentsService.SavePageContent(pageContentsRec);
                    break;
                #endregion

                #region Add Link to Menu
                // A child link. PageId 0 and Enb 1 mark it as a link that shows at once. NavbarId
                // on the link records the sidenav menuid.
                case 8:
                    var linkAdd2 = new ExtLinkModel
                    {
                        Title = model.ExtLinkModel.Title,
                        UrlLink = model.ExtLinkModel.UrlLink,
                        Created = model.ExtLinkModel.Created,
                        Img = ConvertToBytes(Request.Files["LinkFileImg"]),
                        Icon = model.ExtLinkModel.Icon,
                        IsExternal = model.ExtLinkModel.IsExternal,
                        NavbarId = menuid
                    };
                    var MenugroupLinkAdd2 = new Menugroup
                    {
                        Name = model.ExtLinkModel.Title,
                        IsParent = 0,
                        ParentId = parentId,
                        Type = 3,
                        ExtlinkId = ElinkId,
                        Enb = 1,
                        PageId = 0
                    };
                    db.Menugroups.Add(MenugroupLinkAdd2);
                    db.Extlinks.Add(linkAdd2);
                    break;
                #endregion

                #region Add PDF to Menu
                // A child PDF. The UploadFile field must be present, since its ContentLength is
                // read. With an empty upload, FileName falls back to the posted model value.
                // Publish is set to 1.
                case 7:
                    var PdfFileToSave = Request.Files["UploadFile"];
                    string FilePath = "";

                    // The file name is cleaned the same way as in the earlier upload: spaces
                    // become hyphens and the directory part is dropped. It is then stored under
                    // ~/Content/PdfFiles.
                    if (PdfFileToSave.ContentLength > 0)
                    {
                        FilePath = Path.GetFileName(System.Text.RegularExpressions.Regex.Replace(PdfFileToSave.FileName, @" ", "-"));

                        var filename2 = Path.GetFileName(FilePath);
                        var path2 = Path.Combine(System.Web.HttpContext.Current.Server.MapPath("~/Content/PdfFiles/"), FilePath);
                        PdfFileToSave.SaveAs(path2);
                    }

                    if (model.PdfModel.ExLink.Contains("/Content/PdfFiles/"))
                    {
                        model.PdfModel.ExLink = System.Text.RegularExpressions.Regex.Replace(model.PdfModel.ExLink, @" ", "-");
                    }

                    var pdfAdd2 = new PdfModel
                    {
                        Title = model.PdfModel.Title,
                        Summary = model.PdfModel.Summary,
                        Created = model.PdfModel.Created,
                        Img = ConvertToBytes(Request.Files["LinkFileImg"]),
                        FileName = PdfFileToSave.ContentLength > 0 ? FilePath : model.PdfModel.FileName,
                        IsExternal = model.PdfModel.IsExternal,
                        NavbarId = menuid,
                        ExLink = model.PdfModel.ExLink,
                        Publish = 1
                    };

                    db.Pdfs.Add(pdfAdd2);
                    // Saved before the menu group is built, so the largest id read next can be
                    // used as the group's PdfId.
                    db.SaveChanges();
                    var PdfId2 = db.Pdfs.Max(s => s.Id);
                    PdfId = PdfId2;

                    var MenuGroupsPdf = new Menugroup
                    {
                        Name = model.PdfModel.Title,
                        IsParent = 0,
                        ParentId = parentId,
                        Type = 2,
                        PageId = 0,
                        Enb = 1,
                        PdfId = PdfId
                    };
                    db.Menugroups.Add(MenuGroupsPdf);
                    break;
                #endregion

                #region Rename Menugroup
                // A rename posts the new name as "menuname". TryUpdateModel, restricted to the
                // Name property, then binds any form field called "Name" over that value. If no
                // such field is posted, the menuname value stays.
                case 15:
                case 18:
                case 21:
                    var menuToRename = db.Menugroups.Find(menuid);
                    menuToRename.Name = Request["menuname"];
                    TryUpdateModel(menuToRename, "", new string[] { "Name" });
                    db.Entry(menuToRename).State = System.Data.Entity.EntityState.Modified;
                    break;

                // Same rename, except the entity is marked Modified only when model binding
                // succeeds.
                case 24:
                    var menuToRename24 = db.Menugroups.Find(menuid);
                    menuToRename24.Name = Request["menuname"];
                    if (TryUpdateModel(menuToRename24, "", new string[] { "Name" }))
                    {
                        db.Entry(menuToRename24).State = System.Data.Entity.EntityState.Modified;
                    }
                    break;
                #endregion

                #region Create a Modal
                // A top-level modal group. Cases 25 and 28 differ only in which form field
                // supplies Maintext (ModalPanelContentSingle or ModalPanelContent). The group's
                // ModalId comes from the posted ModalId, because the new modal has no id yet.
                case 25:
                    var modalFileImg25 = Request.Files["ModalFileImg"];
                    var modalAdd25 = new ModalModel
                    {
                        Title = model.ModalModel.Title,
                        Summary = model.ModalModel.Summary,
                        Maintext = Request["ModalPanelContentSingle"],
                        NavbarId = menuid,
                        Img = ConvertToBytes(modalFileImg25)
                    };
                    var menugroupModal25 = new Menugroup
                    {
                        Name = model.ModalModel.Title,
                        IsParent = 1,
                        Type = 4,
                        ModalId = ModalId
                    };
                    db.Menugroups.Add(menugroupModal25);
                    db.Modals.Add(modalAdd25);
                    break;

                case 28:
                    var modalFileImg28 = Request.Files["ModalFileImg"];
                    var modalAdd28 = new ModalModel
                    {
                        Title = model.ModalModel.Title,
                        Summary = model.ModalModel.Summary,
                        Maintext = Request["ModalPanelContent"],
                        NavbarId = menuid,
                        Img = ConvertToBytes(modalFileImg28)
                    };
                    var menugroupModal28 = new Menugroup
                    {
                        Name = model.ModalModel.Title,
                        IsParent = 1,
                        Type = 4,
                        ModalId = ModalId
                    };
                    db.Menugroups.Add(menugroupModal28);
                    db.Modals.Add(modalAdd28);
                    break;
                #endregion

                #region Add Modal to Menu
                // A child modal with Enb 1 and SubHome 0. Adding the modal before the group has no
                // effect on the result, since both are written by the shared SaveChanges.
                case 26:
                    var modalFileImg26 = Request.Files["ModalFileImg"];
                    var modalAdd26 = new ModalModel
                    {
                        Title = model.ModalModel.Title,
                        Summary = model.ModalModel.Summary,
                        Maintext = Request["ModalPanelContentSingle"],
                        Icon = model.ModalModel.Icon,
                        NavbarId = menuid,
                        Img = ConvertToBytes(modalFileImg26)
                    };
                    db.Modals.Add(modalAdd26);
                    var menugroupModal26 = new Menugroup
                    {
                        Name = model.ModalModel.Title,
                        IsParent = 0,
                        ParentId = parentId,
                        Type = 4,
                        Enb = 1,
                        ModalId = ModalId,
                        SubHome = 0
                    };
                    db.Menugroups.Add(menugroupModal26);
                    break;

                // Like case 26, but the text comes from ModalPanelContent and Enb and SubHome are
                // not set.
                case 27:
                    var modalFileImg27 = Request.Files["ModalFileImg"];
                    var modalAdd27 = new ModalModel
                    {
                        Title = model.ModalModel.Title,
                        Summary = model.ModalModel.Summary,
                        Maintext = Request["ModalPanelContent"],
                        Icon = model.ModalModel.Icon,
                        NavbarId = menuid,
                        Img = ConvertToBytes(modalFileImg27)
                    };
                    var menugroupModal27 = new Menugroup
                    {
                        Name = model.ModalModel.Title,
                        IsParent = 0,
                        ParentId = parentId,
                        Type = 4,
                        ModalId = ModalId
                    };
                    db.Menugroups.Add(menugroupModal27);
                    db.Modals.Add(modalAdd27);
                    break;
                #endregion

                #region Edit Modal Text
                // Rewrites a modal's text in the keyword@description shape that case 6 splits.
                // subcontent3 becomes the part before '@' and subcontent1 the part after.
                case 30:
                    var modalToEdit = db.Modals.Find(Convert.ToInt32(Request["ModalModel.Id"]));
                    modalToEdit.Maintext = Request["subcontent3"] + "@" + Request["subcontent1"];
                    modalToEdit.Google = Request["subcontent2"];
                    TryUpdateModel(modalToEdit, "", new string[] { "Maintext" });
                    db.Entry(modalToEdit).State = System.Data.Entity.EntityState.Modified;
                    // Saved here already, so the shared SaveChanges after the switch finds nothing
                    // left from this case.
                    db.SaveChanges();
                    break;
                #endregion

                #region Add Location
                // A location entry under parentId. The posted ModalId is used both as the new
                // modal's NavbarId and as the group's ModalId. Index lists modals titled
                // "Locations" in ViewBag.ModalLocation.
                case 31:
                    var locationModal = new ModalModel
                    {
                        Title = Request["LocationTitle"],
                        Google = Request["LocationGoogle"],
                        Hours = Request["LocationHours"],
                        Maintext = Request["LocationNotes"],
                        Email = Request["LocationEmail"],
                        NavbarId = ModalId,
                        Img = null
                    };
                    var locationMenugroup = new Menugroup
                    {
                        Name = Request["LocationTitle"],
                        IsParent = 0,
                        Type = 4,
                        ParentId = parentId,
                        ModalId = ModalId
                    };
                    db.Menugroups.Add(locationMenugroup);
                    db.Modals.Add(locationModal);
                    break;

                // Same as case 31 with a phone number added, read from the form field named
                // "ConcactPhone" as spelled.
                case 32:
                    var contactModal = new ModalModel
                    {
                        Title = Request["LocationTitle"],
                        Google = Request["LocationGoogle"],
                        Hours = Request["LocationHours"],
                        Phone = Request["ConcactPhone"],
                        Maintext = Request["LocationNotes"],
                        Email = Request["LocationEmail"],
                        NavbarId = ModalId,
                        Img = null
                    };
                    var contactMenugroup = new Menugroup
                    {
                        Name = Request["LocationTitle"],
                        IsParent = 0,
                        Type = 4,
                        ParentId = parentId,
                        ModalId = ModalId
                    };
                    db.Menugroups.Add(contactMenugroup);
                    db.Modals.Add(contactModal);
                    break;
                #endregion

                #region Add Sub Home Page
                // Creates a sub-home page and its group with SubHome 1. SubHomeMain is set to the
                // posted PageId. The block after the SaveChanges below then builds that sub-home's
                // child groups, modals and links.
                case 40:
                    var subHomePage = new PageModel
                    {
                        Title = model.PageModel.Title,
                        SubContent = "",
                        Created = model.PageModel.Created,
                        Publish = model.PageModel.Publish,
                        ImageId = model.PageModel.ImageId,
                        SidenavId = menuid,
                        Img = model.PageModel.Img
                    };
                    db.Pages.Add(subHomePage);
                    var subHomeMenugroup = new Menugroup
                    {
                        Name = model.PageModel.Title,
                        IsParent = 0,
                        ParentId = parentId,
                        Type = 1,
                        PageId = PageId,
                        SubHome = 1,
                        Enb = Convert.ToInt32(model.PageModel.Publish),
                        SubHomeMain = PageId
                    };
                    db.Menugroups.Add(subHomeMenugroup);
                    break;
                #endregion

                // Any other menutype, including a missing one, adds an empty top-level group that
                // points at the posted PageId.
                default:
                    var menugroupDefault = new Menugroup
                    {
                        Name = model.Name,
                        IsParent = 1,
                        Type = 1,
                        PageId = PageId
                    };
                    db.Menugroups.Add(menugroupDefault);
                    break;
            }
            // Writes everything the chosen case added. Cases 2, 4, 7 and 30 have already saved
            // part of their work.
            var result = db.SaveChanges();

            // Seeds a new sub-home. Each step inserts a row, saves it, and reads the largest id in
            // the table as that row's id, so the steps must run in this order. Assuming ids rise
            // by one: new group 300 gets Quick Links 301, Homepage Tiles 302 and Header 303;
            // Company Logo 304 under 303; Footer Logo, Favicon and Quick Links Logo under 304;
            // Hero Image, Header Icons and Homepage Intro under 303; Home Logo under Header Icons;
            // Footer under 300 with Locations, Contacts and Emails under it.
            if (menutype == 40)
            {
                // The largest menu group id right after the save is taken to be the group case 40
                // just added. lastMenuParentId, Maxmenuid1 and _MenuParentOrg all refer to that
                // same row.
                var lastMenuParentId = db.Menugroups.Max(item => item.Id);
                var _lastMenuParent = db.Menugroups.OrderByDescending(item => item.Id).FirstOrDefault();
                int Maxmenuid1 = _lastMenuParent.Id;
                // Holds the PageId stored on that group, which case 40 set from the form. It is
                // written into the MenugroupId of each link copied below.
                int? lastPageId4 = _lastMenuParent.PageId;
                var _MenuParentOrg = db.Menugroups.Where(s => s.Id == lastMenuParentId).FirstOrDefault();

                // NavbarId 1 is fixed. MenugroupId ties the modal to the new sub-home group.
                var quickLinksModal = new Modal { Title = "Quick Links", NavbarId = 1, MenugroupId = Maxmenuid1 };

                db.Modals.Add(quickLinksModal);
                result = db.SaveChanges();

                var Maxmodalid1 = db.Modals.Max(item => item.Id);

                var quickLinksMenugroup = new Menugroup
                {
                    IsParent = 1,
                    Name = "Quick Links",
                    ParentId = lastMenuParentId,
                    Type = 4,
                    PageId = 0,
                    SortOrder = 1,
                    ModalId = Maxmodalid1,
                    Enb = 1,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(quickLinksMenugroup);
                result = db.SaveChanges();

                var homepageTilesModal = new Modal { Title = "Homepage Tiles", NavbarId = 1, MenugroupId = Maxmenuid1 };
                db.Modals.Add(homepageTilesModal);
                result = db.SaveChanges();

                var Maxmodalid4 = db.Modals.Max(item => item.Id);

                var homepageTilesMenugroup = new Menugroup
                {
                    IsParent = 1,
                    Name = "Homepage Tiles",
                    ParentId = lastMenuParentId,
                    Type = 4,
                    PageId = 0,
                    SortOrder = 2,
                    ModalId = Maxmodalid4,
                    Enb = 1,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(homepageTilesMenugroup);
                result = db.SaveChanges();

                // Header reuses the Homepage Tiles modal id (Maxmodalid4) rather than creating its
                // own modal.
                var MenuHeader1 = new Menugroup
                {
                    IsParent = 1,
                    Name = "Header",
                    ParentId = lastMenuParentId,
                    Type = 4,
                    PageId = 0,
                    SortOrder = 3,
                    ModalId = Maxmodalid4,
                    Enb = 1,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(MenuHeader1);
                result = db.SaveChanges();

                // Right after saving Header, this largest id is Header's id, and the logo, hero
                // image, Header Icons and intro entries below hang under it.
                var lastMenuParentId1 = db.Menugroups.Max(s => s.Id);
                // The new Company Logo link copies its image from the Extlinks row with id 999.
                // That row must exist, and the later Home Logo reuses the same image.
                var _ExtLinklogo = db.Extlinks.Where(s => s.Id == 999).FirstOrDefault();

                var extlogo1 = new ExtLinkModel
                {
                    Title = "Company Logo",
                    UrlLink = "/",
                    NavbarId = lastMenuParentId1,
                    Alignment = 2,
                    IsExternal = 0 ,
                    Img = _ExtLinklogo.Img,
                    MenugroupId = lastPageId4,
                    ImagePercentage = 100
                };

                db.Extlinks.Add(extlogo1);
                result = db.SaveChanges();

                var Maxextlinkid1 = db.Extlinks.Max(item => item.Id);

                var companyLogoMenugroup = new Menugroup
                {
                    IsParent = 0,
                    Name = "Company Logo",
                    ParentId = lastMenuParentId1,
                    Type = 3,
                    PageId = 0,
                    ExtlinkId = Maxextlinkid1,
                    SortOrder = 1,
                    Enb = 1,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(companyLogoMenugroup);
                result = db.SaveChanges();




                // Right after saving Company Logo, this largest id is that group's id. Footer
                // Logo, Favicon and Quick Links Logo are placed under it.
                var lastMenuParentId2 = db.Menugroups.Max(item => item.Id);
                // The earliest row with each title serves as the source for the copy. Take(1)
                // followed by FirstOrDefault returns that row, or null when the title is missing,
                // in which case reading Img throws.
                var _ExtLinkfoot = db.Extlinks.Where(s => s.Title == "Footer Logo").OrderBy(d => d.Id).Take(1).FirstOrDefault();

                var extlogo2 = new ExtLinkModel
                {
                    Title = "Footer Logo",
                    UrlLink = "/",
                    Img = _ExtLinkfoot.Img,
                    ImagePercentage = 100,
                    MenugroupId = lastPageId4,
                    BannerColor = _ExtLinkfoot.BannerColor
                };

                db.Extlinks.Add(extlogo2);
                result = db.SaveChanges();

                var Maxextlinkid2 = db.Extlinks.Max(s => s.Id);

                var footerLogoMenugroup = new Menugroup
                {
                    IsParent = 0,
                    Name = "Footer Logo",
                    ParentId = lastMenuParentId2,
                    Type = 3,
                    ExtlinkId = Maxextlinkid2,
                    SortOrder = 1,
                    Enb = 1,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(footerLogoMenugroup);
                result = db.SaveChanges();


                var _ExtLinkicon = db.Extlinks.Where(s => s.Title == "Favicon").OrderBy(d => d.Id).Take(1).FirstOrDefault();

                var extlogo3 = new ExtLinkModel
                {
                    Title = "Favicon",
                    UrlLink = "/",
                    MenugroupId = lastPageId4,
                    Img = _ExtLinkicon.Img
                };

                db.Extlinks.Add(extlogo3);
                result = db.SaveChanges();

                var Maxextlinkid3 = db.Extlinks.Max(s => s.Id);

                var faviconMenugroup = new Menugroup
                {
                    IsParent = 0,
                    Name = "Favicon",
                    ParentId = lastMenuParentId2,
                    Type = 3,
                    ExtlinkId = Maxextlinkid3,
                    SortOrder = 2,
                    Enb = 1,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(faviconMenugroup);
                result = db.SaveChanges();

                var _ExtLinkQuickLinks = db.Extlinks.Where(s => s.Title == "Quick Links Logo").OrderBy(d => d.Id).Take(1).FirstOrDefault();

                var extlogo4 = new ExtLinkModel
                {
                    Title = "Quick Links Logo",
                    UrlLink = "/",
                    ImagePercentage = _ExtLinkQuickLinks.ImagePercentage,
                    MenugroupId = lastPageId4,
                    Img = _ExtLinkQuickLinks.Img
                };

                db.Extlinks.Add(extlogo4);
                result = db.SaveChanges();

                var Maxextlinkid4 = db.Extlinks.Max(s => s.Id);

                var quickLinksLogoMenugroup = new Menugroup
                {
                    IsParent = 0,
                    Name = "Quick Links Logo",
                    ParentId = lastMenuParentId2,
                    Type = 3,
                    ExtlinkId = Maxextlinkid4,
                    SortOrder = 3,
                    Enb = 1,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(quickLinksLogoMenugroup);
                result = db.SaveChanges();



                // The Hero Image link copies its image from the Extlinks row with id 888, which
                // must exist.
                var _ExtLinkHero = db.Extlinks.Where(s => s.Id == 888).FirstOrDefault();

                var extlogo5 = new ExtLinkModel
                {
                    Title = "Hero Image",
                    UrlLink = "/",
                    NavbarId = lastMenuParentId1,
                    Alignment=2, 
                    IsExternal =1,
                    Img = _ExtLinkHero.Img,
                    MenugroupId = lastPageId4,
                    ImagePercentage = 100
                };

                db.Extlinks.Add(extlogo5);
                result = db.SaveChanges();

                var Maxextlinkid5 = db.Extlinks.Max(s => s.Id);

                var heroImageMenugroup = new Menugroup
                {
                    IsParent = 0,
                    Name = "Hero Image",
                    ParentId = lastMenuParentId1,
                    Type = 3,
                    PageId = 0,
                    ExtlinkId = Maxextlinkid5,
                    SortOrder = 2,
                    Enb = 1,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(heroImageMenugroup);
                result = db.SaveChanges();


                var MenuHeaderIcons = new Menugroup
                {
                    IsParent = 0,
                    Name = "Header Icons",
                    ParentId = lastMenuParentId1,
                    Type = 4,
                    PageId = 0,
                    SortOrder = 3,
                    Enb = 1,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(MenuHeaderIcons);
                result = db.SaveChanges();

                // The largest id after saving Header Icons is Header Icons itself, so Home Logo
                // becomes its child with SortOrder 0.
                var _Maxmenuid = db.Menugroups.Max(item => item.Id);
                

                var extlogoHome = new ExtLinkModel
                {
                    Title = "Home Logo",
                    UrlLink = "/",
                    NavbarId = _Maxmenuid,
                    Alignment = 2,
                    IsExternal = 0,
                    MenugroupId = lastPageId4,
                    Img = _ExtLinklogo.Img
                };

                db.Extlinks.Add(extlogoHome);
                result = db.SaveChanges();

                var MaxextlinkidHome = db.Extlinks.Max(item => item.Id);

                var homeLogoMenugroup = new Menugroup
                {
                    IsParent = 0,
                    Name = "Home Logo",
                    ParentId = _Maxmenuid,
                    Type = 3,
                    PageId = 0,
                    ExtlinkId = MaxextlinkidHome,
                    SortOrder = 0,
                    Enb = 1,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(homeLogoMenugroup);
                result = db.SaveChanges();

                // The new carousel entry takes its Google value from the modal with id 18. Its
                // Maintext follows the '@'-joined format the carousel actions use.
                var modalHomeIntro = db.Modals.Where(s => s.Id == 18).FirstOrDefault();

                var Modal2Home = new Modal { Title = "Homepage Carousel", NavbarId = lastMenuParentId1, MenugroupId = Maxmenuid1, Google = modalHomeIntro.Google, Maintext = "new entry@new entry text"};
                db.Modals.Add(Modal2Home);
                result = db.SaveChanges();

                var MaxmodalidHome = db.Modals.Max(item => item.Id);

                var HomeGroupMenuHomeIntro = new Menugroup
                {
                    IsParent = 0,
                    Name = "Homepage Intro",
                    ParentId = lastMenuParentId1,
                    Type = 4,
                    PageId = 0,
                    SortOrder = 4,
                    ModalId = MaxmodalidHome,
                    Enb = 1,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(HomeGroupMenuHomeIntro);
                result = db.SaveChanges();


                // Footer sits directly under the new sub-home group (lastMenuParentId) and reuses
                // the Homepage Tiles modal id.
                var MenuFooter = new Menugroup
                {
                    IsParent = 1,
                    Name = "Footer",
                    ParentId = lastMenuParentId,
                    Type = 4,
                    PageId = 0,
                    SortOrder = 4,
                    ModalId = Maxmodalid4,
                    Enb = 1,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(MenuFooter);
                result = db.SaveChanges();


                // The id of the Footer group just saved. The Locations, Contacts and Emails modals
                // and groups below hang under it.
                var lastmenuFooterId = db.Menugroups.Max(item => item.Id);

                var ModalLocation = new Modal { Title = "Locations", NavbarId = lastmenuFooterId };
                db.Modals.Add(ModalLocation);
                result = db.SaveChanges();

                var MaxmodalidFooter = db.Modals.Max(item => item.Id);

                // SubHome here is set to the posted PageId instead of 0 or 1. Index's parent lists
                // only pick up groups with SubHome 0 or 1, and these rows are not parents anyway.
                var MenuFooterLocation = new Menugroup
                {
                    IsParent = 0,
                    Name = "Locations",
                    ParentId = lastmenuFooterId,
                    Type = 4,
                    PageId = 0,
                    SortOrder = 1,
                    ModalId = MaxmodalidFooter,
                    Enb = 1,
                    SubHome = PageId,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(MenuFooterLocation);
                result = db.SaveChanges();


                var Modal2 = new Modal { Title = "Contacts", NavbarId = lastmenuFooterId };
                db.Modals.Add(Modal2);
                result = db.SaveChanges();

                MaxmodalidFooter = db.Modals.Max(item => item.Id);

                var MenuFooterContacts = new Menugroup
                {
                    IsParent = 0,
                    Name = "Contacts",
                    ParentId = lastmenuFooterId,
                    Type = 4,
                    PageId = 0,
                    SortOrder = 2,
                    ModalId = MaxmodalidFooter,
                    Enb = 1,
                    SubHome = PageId,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(MenuFooterContacts);
                result = db.SaveChanges();

                // The new Emails modal copies its Email from the earliest "Emails" modal, which
                // must exist.
                var _ModalEmailFav = db.Modals.Where(s => s.Title == "Emails").OrderBy(d => d.Id).Take(1).FirstOrDefault();
                var Modal3 = new Modal { Title = "Emails", NavbarId = lastmenuFooterId, Email = _ModalEmailFav.Email };
                db.Modals.Add(Modal3);
                result = db.SaveChanges();

                MaxmodalidFooter = db.Modals.Max(item => item.Id);

                var MenuFooterMail = new Menugroup
                {
                    IsParent = 0,
                    Name = "Emails",
                    ParentId = lastmenuFooterId,
                    Type = 4,
                    PageId = 0,
                    SortOrder = 3,
                    ModalId = MaxmodalidFooter,
                    Enb = 1,
                    SubHome = PageId,
                    SubHomeMain = _MenuParentOrg.SubHomeMain
                };

                db.Menugroups.Add(MenuFooterMail);
                result = db.SaveChanges();
            }





            // Clears the cached output the change affects, based on the parent read before the
            // switch. A parent with a page clears that page's Detail view. A parent with a modal
            // and no sub-home clears the home page, and a sub-home parent clears its SubHome
            // Index. With no parent found, the home page is cleared.
            if (_MenuParent != null)
            {
                if (_MenuParent.PageId > 0)
                {
                    RemoveOutputCacheItem("Detail", "Pages", new { id = _MenuParent.PageId });
                }
                else
                {
                    // ?? 0 turns a null ModalId or SubHomeMain into 0, so the comparisons below
                    // treat null as absent.
                    var _ModalId = _MenuParent.ModalId ?? 0;
                    var _SubHomeMain = _MenuParent.SubHomeMain ?? 0;
                    if (_MenuParent.SubHome == 0 && (_MenuParent.SubHomeMain == 0 || _MenuParent.SubHomeMain == null) && _ModalId > 0)
                    {
                        RemoveOutputCacheItem("Index", "Home");
                    }
                    else if (_MenuParent.PageId > 0)
                    {
                        RemoveOutputCacheItem("Detail", "Pages", new { id = _MenuParent.PageId });
                    }
                    else if (_SubHomeMain > 0)
                    {
                        RemoveOutputCacheItem("Index", "SubHome", new { id = _SubHomeMain });
                    }
                }
            }
            else
            {
                RemoveOutputCacheItem("Index", "Home");
            }

            // A missing menucollapseid field is null, which is not equal to "", so it takes the
            // first branch and redirects with a null collapsed value.
            if (menucollapse2 != "")
            {
                return RedirectToAction("Index", new { collapsed = menucollapse2 });
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        /// <summary>
        /// Returns the text of a virtual path under ~/Upload/Pdf built from the stored FileName,
        /// not the file's bytes. A non-numeric PdfId makes Convert.ToInt32 throw, while a missing
        /// one becomes id 0.
        /// </summary>
        public ActionResult PdfFiles(string PdfId)
        {
            var id = Convert.ToInt32(PdfId);
            Pdf pdf = db.Pdfs.Find(id);
            if (pdf == null)
            {
                return new HttpNotFoundResult();
            }
            return Content("~/Upload/Pdf/" + pdf.FileName);
        }

        /// <summary>
        /// Fills ViewBag.PageLists with all pages ordered by title, using Id as the value and Title
        /// as the text. selectedPage, when given, is preselected.
        /// </summary>
        private void PopulatePagesDropDownList(object selectedPage = null)
        {
            var _pagesQuery = db.Pages.OrderBy(p => p.Title);
            ViewBag.PageLists = new SelectList(_pagesQuery, "Id", "Title", selectedPage);
        }
        /// <summary>
        /// Reads ContentLength bytes from the upload's stream. The image passed in must not be
        /// null, so callers that pass Request.Files[...] directly need that field in the request.
        /// </summary>
        public byte[] ConvertToBytes(HttpPostedFileBase image)
        {
            byte[] imageBytes = null;
            BinaryReader reader = new BinaryReader(image.InputStream);
            imageBytes = reader.ReadBytes(image.ContentLength);
            return imageBytes;
        }

        /// <summary>
        /// Serves a link's stored image as image/jpg. When the row or its image is missing, it
        /// returns null, which MVC answers with an empty response.
        /// </summary>
        public ActionResult LinkImages(int id)
        {
            byte[] data = GetLinkImageFromDataBase(id);
            if (data != null)
            {
                return File(data, "image/jpg");
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Projects only the Img column, so the other link columns are not loaded. Returns null
        /// when no row has this id.
        /// </summary>
        public byte[] GetLinkImageFromDataBase(int Id)
        {
            var dataImages = db.Extlinks.Where(temp => temp.Id == Id).Select(temp => temp.Img);
            var dataImage = dataImages.FirstOrDefault();

            return dataImage;

        }

        // GET: Menugroups/Delete/5
        public ActionResult Delete(int? id)
        {
            // A null id is answered with 400, and an id with no row with 404, before the
            // confirmation view is shown.
            if (id == null)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
            }
            Menugroup lMenugroup = db.Menugroups.Find(id);
            if (lMenugroup == null)
            {
                return HttpNotFound();
            }
            return View(lMenugroup);
        }

        // POST: Menugroups/Delete/5
        [HttpPost, ActionName("Delete")]
        public ActionResult DeletePost(int id, string menucollapse)
        {
            
            // Id 0 is refused with 400. The id comes from the route or form, so it cannot be null
            // here.
            if (id == 0)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
            }
           

            Menugroup Menugroup = db.Menugroups.Find(id);
            if (Menugroup == null)
            {
                return HttpNotFound();
            }

            // A linked PDF row is deleted and saved on its own first. Any exception from that save
            // is swallowed, as the existing comment notes, and the menu delete carries on.
            if (Menugroup.PdfId != null && Menugroup.PdfId != 0)
            {
                var pdf = db.Pdfs.Find(Menugroup.PdfId);
                if (pdf != null)
                    try
                    {
                        db.Pdfs.Remove(pdf);
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        //Just to catch the database foreign key error.
                    }
            };

            // Only groups whose ParentId equals id are removed, so deeper descendants are not
            // touched. The group itself and the PageContents rows for its PageId go in the same
            // save.
            db.Menugroups.RemoveRange(db.Menugroups.Where(c => c.ParentId == id));
            db.Menugroups.RemoveRange(db.Menugroups.Where(c => c.Id == id));
            db.PageContents.RemoveRange(db.PageContents.Where(c => c.PageId == Menugroup.PageId));
            
            db.SaveChanges();

            // The Menugroup entity is still in memory after deletion, so its ParentId can be used
            // to pass the parent row to ClearParentMenu.
            var iMenugroup = db.Menugroups.FirstOrDefault(m => m.Id == Menugroup.ParentId);
            if (iMenugroup != null) ClearParentMenu(iMenugroup);

            return RedirectToAction("Index", new { collapsed = menucollapse });
        }

        /// <summary>
        /// Only full-access users may delete accounts, and anyone else gets 403. The id comes from
        /// the idToDelete field. int.Parse throws when that field is missing or not a number.
        /// </summary>
        [HttpPost, ActionName("DeleteUser")]
        public ActionResult DeleteUser()
        {
            if (!HasFullAccess())
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.Forbidden);
            }
            int id = int.Parse(Request["idToDelete"]);

            if (id == 0)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
            }


            // An id with no matching user gives null from Find, and Remove then throws.
            User user = db.Users.Find(id);
            db.Users.Remove(user);
            db.SaveChanges();
            return RedirectToAction("Index", "Menugroups");
        }
        #endregion

        #region Look it up
        /// <summary>
        /// Moves a group and sets its sort position with one UPDATE on the PostgreSQL table,
        /// without EF. It always answers "true", even when no row matched.
        /// </summary>
        public ContentResult Sort2(string id, string sortid, string pd)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["pbwebEnt"].ConnectionString;

            using (NpgsqlConnection conn = new NpgsqlConnection(connectionString))
            {
                conn.Open();

                // The ::int casts let PostgreSQL convert the string parameters, so a non-numeric
                // value fails on the server. Example: sortid "3", pd "12", id "40" sets row 40 to
                // SortOrder 3 under parent 12.
                string sqlQuery = "UPDATE dbo.\"Menugroups\" SET \"SortOrder\"=@pid::int, \"ParentId\"=@pd::int WHERE \"Id\"=@id::int";

                NpgsqlCommand sqlCommand = new NpgsqlCommand(sqlQuery, conn);
                sqlCommand.Parameters.AddWithValue("@pid", sortid);
                sqlCommand.Parameters.AddWithValue("@pd", pd);
                // A null id is sent as DBNull. Comparing Id to NULL matches no row, so the update
                // changes nothing.
                sqlCommand.Parameters.AddWithValue("@id", (object)id ?? DBNull.Value);

                sqlCommand.ExecuteNonQuery();

                conn.Close();
            }
            return Content("true");
        }


        /// <summary>
        /// The EF form of the move. Besides SortOrder and ParentId, the group takes over the new
        /// parent's SubHomeMain, so a group moved into a sub-home belongs to it. An unknown pd or
        /// id throws, since both lookups may return null.
        /// </summary>
        public ContentResult Sort(int id, int sortid, int pd)
        {
            var iMenugroup = db.Menugroups.Where(m => m.Id == pd).FirstOrDefault();
            var _Menugroup = db.Menugroups.Where(s => s.Id == id).FirstOrDefault();
            _Menugroup.SortOrder = sortid;
            _Menugroup.ParentId = pd;
            _Menugroup.SubHomeMain = iMenugroup.SubHomeMain;
            db.Entry(_Menugroup).State = System.Data.Entity.EntityState.Modified;
            db.SaveChanges();

            return Content("true");
        }

        /// <summary>
        /// Sets Enb on the menu group with id 1 to the given value, using a separate short-lived
        /// context. It then clears the home page cache.
        /// </summary>
        public ContentResult Qlink(int id)
        {

            using (var context = new pbwebEnt())
            {
                var _qlinks = context.Menugroups.Where(s => s.Id == 1).FirstOrDefault();
                _qlinks.Enb = id;
                context.SaveChanges();
            }

            RemoveOutputCacheItem("Index", "Home");
            return Content("true");
        }

        /// <summary>
        /// Adds an unattached carousel entry. a and b are joined with '@' into Maintext, and c goes
        /// to Google. The response body is the new modal id that EF sets after SaveChanges.
        /// </summary>
        public ContentResult SaveAni(string a, string b, string c)
        {
            var _mid = "";
            var _Text = a + "@" + b;
            var Modal2 = new ModalModel { Title = "Homepage Carousel", Maintext = _Text, Google = c };
            db.Modals.Add(Modal2);
            db.SaveChanges();

            db.Entry(Modal2).GetDatabaseValues();
            _mid = Modal2.Id.ToString();

            RemoveOutputCacheItem("Index", "Home");
            return Content(_mid);
        }

        /// <summary>
        /// Same as SaveAni, but the entry is tied to menu group mgid, so Index lists it under
        /// AniIntro3. mgid must match a row, because its ParentId is read and passed to
        /// ClearParentMenu.
        /// </summary>
        public ContentResult SaveAniSubPage(string a, string b, string c, int mgid)
        {
            var _mid = "";
            var _Text = a + "@" + b;
            var Modal2 = new ModalModel { Title = "Homepage Carousel", Maintext = _Text, Google = c, MenugroupId  = mgid };
            db.Modals.Add(Modal2);
            db.SaveChanges();

            db.Entry(Modal2).GetDatabaseValues();
            _mid = Modal2.Id.ToString();

            var menuGroup = db.Menugroups.FirstOrDefault(m => m.Id == mgid);
            var parentMenuGroup = db.Menugroups.FirstOrDefault(m => m.Id == menuGroup.ParentId);
            if (parentMenuGroup != null) ClearParentMenu(parentMenuGroup);
            return Content(_mid);
        }

        /// <summary>
        /// Rewrites a carousel entry's text and Google value, trimming both. First throws when no
        /// modal has this id, and a null c makes Trim throw.
        /// </summary>
        public ContentResult UpdateTextAni(string a, string b, int id, string c)
        {
            var _Text = a + "@" + b;
            var _Ani = db.Modals.Where(s => s.Id == id).First();
            _Ani.Maintext = _Text.Trim();
            _Ani.Google = c.Trim();
            db.Entry(_Ani).State = System.Data.Entity.EntityState.Modified;
            db.SaveChanges();

            // An entry tied to a menu group clears the cache through the group whose PageId equals
            // that menu group's SubHomeMain, meaning the page that shows the carousel. An
            // unattached entry clears the home page.
            if (_Ani.MenugroupId.HasValue)
            {
                var menuGroup = db.Menugroups.FirstOrDefault(m => m.Id == _Ani.MenugroupId);
                if (menuGroup.SubHomeMain.HasValue)
                {
                    var parentMenuGroup = db.Menugroups.FirstOrDefault(m => m.PageId == menuGroup.SubHomeMain); //Get Menu group of page that has the modal
                    if (parentMenuGroup != null) ClearParentMenu(parentMenuGroup);
                }
            }
            else
            {
                RemoveOutputCacheItem("Index", "Home");
            }

            return Content("OK");
        }

        /// <summary>
        /// The cache is cleared before the modal is removed, because the removed row's MenugroupId
        /// decides which page to clear. An unknown id gives null and throws on HasValue.
        /// </summary>
        public ContentResult TrashAni(int id)
        {
            var _Ani = db.Modals.Where(s => s.Id == id).FirstOrDefault();
            if (_Ani.MenugroupId.HasValue)
            {
                var menuGroup = db.Menugroups.FirstOrDefault(m => m.Id == _Ani.MenugroupId);
                if (menuGroup.SubHomeMain.HasValue)
                {
                    //Get menugroup of the page that has the modal
                    var parentMenuGroup = db.Menugroups.FirstOrDefault(m => m.PageId == menuGroup.SubHomeMain);
                    if (parentMenuGroup != null) ClearParentMenu(parentMenuGroup);
                }
            }
            else
            {
                RemoveOutputCacheItem("Index", "Home");
            }
            db.Modals.Remove(_Ani);
            db.SaveChanges();
            return Content("OK");
        }

        /// <summary>
        /// Stores the number in the Maintext of the modal titled "Intro Timer". Example: id 5
        /// stores "5". UpdateFadeSec does the same for the modal titled "FadeSec".
        /// </summary>
        public ActionResult UpdateAni(int id)
        {
            var AniMax = db.Modals.Where(s => s.Title.Equals("Intro Timer")).FirstOrDefault();

            AniMax.Maintext = id.ToString();
            db.SaveChanges();

            RemoveOutputCacheItem("Index", "Home");

            return Content("OK");
        }

        public ActionResult UpdateFadeSec(int id)
        {
            var AniMax = db.Modals.Where(s => s.Title.Equals("FadeSec")).FirstOrDefault();

            AniMax.Maintext = id.ToString();
            db.SaveChanges();
            RemoveOutputCacheItem("Index", "Home");

            return Content("OK");
        }

        /// <summary>
        /// Writes keywords a and description b to the "Homepage Contents" modal as "a@b", the
        /// format case 6 splits. It then overwrites both meta fields on every page, saved in a
        /// second call, and calls ReCache.
        /// </summary>
        public ActionResult UpdateAllMeta(string a, string b)
        {
            var metaData = db.Modals.Where(s => s.Title.Equals("Homepage Contents")).FirstOrDefault();
            metaData.Maintext = a + "@" + b;
            db.SaveChanges();


            foreach (Page page in db.Pages.ToList())
            {
                page.MetaKeywords = a;
                page.MetaDescription = b;
            }

            db.SaveChanges();
            Utils.Common.ReCache();

            return Content("OK");
        }

        /// <summary>
        /// Stores the text in the Summary of the Authors row whose FirstName is "Slide". That row
        /// must exist.
        /// </summary>
        public ActionResult UpSlide(string a)
        {
            var slide = db.Authors.Where(s => s.FirstName.Equals("Slide")).FirstOrDefault();

            slide.Summary = a;
            db.SaveChanges();
            RemoveOutputCacheItem("Index", "Home");

            return Content("OK");
        }

        /// <summary>
        /// Puts GetVersions into ViewBag.File and renders the ReleaseNotes partial view.
        /// </summary>
        public ActionResult ReleaseNotes()
        {
            ViewBag.File = GetVersions;

            return PartialView("ReleaseNotes");
        }
        #endregion

        #region temp release notes 
        /// <summary>
        /// Returns the raw text of ~/Content/Version.txt. Any read failure, such as a missing file,
        /// returns the exception message as the response body instead.
        /// </summary>
        [HttpGet]
        public ActionResult ShowFile()
        {
            string path = Server.MapPath(Url.Content("~/Content/Version.txt"));

            string contents = string.Empty;
            try
            {
                using (StreamReader sr = new StreamReader(path))
                {
                    contents = sr.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content(contents);
        }

        #endregion temp release notes

        #region Maintenance Mode
        /// <summary>
        /// Switches maintenance mode for the signed-in user's own record only and calls ReCache.
        /// Any failure, including a missing user, returns success false with a generic message.
        /// </summary>
        public JsonResult SetMaintenanceModeState(bool isOnState)
        {
            try
            {
                var status = isOnState ? "ON" : "OFF";
                int userId = GetCurrentUser.Id;
                var currentUser = db.Users.Where(i => i.Id == userId).FirstOrDefault();
                currentUser.IsOnMaintenanceMode = isOnState;
                db.Entry(currentUser).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
                Utils.Common.ReCache();

                return Json(new { success = true, message = "Maintenance mode switched " + status, status = status }, JsonRequestBehavior.AllowGet);
            }

            catch (Exception)
            {
                return Json(new { success = false, message = "Something went wrong. Please try again later." }, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult UpdateMaintenanceModeDetails(MaintenanceModeViewModel model, HttpPostedFileBase maintenanceModeBgImage)
        {
            try
            {
                // Starts as an empty array so that no upload, or an empty upload, keeps the stored
                // background image through the Length check below.
                var bgImage = new byte[0];

                if (maintenanceModeBgImage != null)
                {
                    bgImage = ConvertToBytes(maintenanceModeBgImage);
                }

                int userId = GetCurrentUser.Id;
                var currentUser = db.Users.Where(i => i.Id == userId).FirstOrDefault();
                currentUser.MaintenanceModeTitle = model.Title;
                currentUser.MaintenanceModeMessage = model.Message;
                currentUser.MaintenanceModeBgColor = model.BgColor;
                currentUser.MaintenanceModeBackgroundImage = bgImage.Length > 0 ? bgImage : currentUser.MaintenanceModeBackgroundImage;
                db.Entry(currentUser).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();

                return Json(new { success = true, message = "Saved." }, JsonRequestBehavior.AllowGet);
            }
            catch(Exception ex)
            {
                return Json(new { success = false, message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region Ajax Request Feeds
        /// <summary>
        /// Updates one of the two feed rows. Enb 0 switches off the first feed row found. Otherwise
        /// the EnableFeed value selects the "Home" or "Twitter" row. Any exception, including a
        /// null EnableFeed, redirects without ReCache.
        /// </summary>
        [HttpPost]
        public ActionResult Add_Feed(MenugroupViewModel model, HttpPostedFileBase Img)
        {
            try
            {
                byte[] imageBytes = null;

                if (model.FeedModel.Enb == 0)
                {
                    var editFeed1 = db.Feeds.FirstOrDefault();
                    editFeed1.Enb = 0;
                    db.SaveChanges();

                }
                else
                {
                    if (model.FeedModel.EnableFeed.Equals("Home"))
                    {
                        var editFeed1 = db.Feeds.Where(s => s.EnableFeed.Equals("Home")).FirstOrDefault();
                        // Only Enb 1 updates the Home feed's content. Any other non-zero Enb just
                        // switches the feed off.
                        if (model.FeedModel.Enb == 1)
                        {
                            editFeed1.Title = model.FeedModel.Title;
                            editFeed1.Contents = model.FeedModel.Contents;
                            editFeed1.EnableFeed = model.FeedModel.EnableFeed;
                            editFeed1.HomeUrl = model.FeedModel.HomeUrl;
                            if (Img != null)
                            {
                                var file = Request.Files["Img"];
                                editFeed1.Img = ConvertToBytes(file);
                            }

                            editFeed1.Enb = 1;
                        }
                        else
                        {
                            editFeed1.Enb = 0;
                        }

                        var result = db.SaveChanges();

                        // Redirects early only when the save reports exactly one changed row. With
                        // zero changes, control falls through to the Twitter check, which fails
                        // for "Home", and ends at the final ReCache and redirect.
                        if(result == 1)
                        {
                            Utils.Common.ReCache();
                            return RedirectToAction("Index", "Menugroups");
                        }
                    }
                    if (model.FeedModel.EnableFeed.Equals("Twitter"))
                    {

                        var editFeed2 = db.Feeds.Where(s => s.EnableFeed.Equals("Twitter")).FirstOrDefault();
                        editFeed2.Title = model.FeedModel.Title;
                        editFeed2.Contents = model.FeedModel.Contents;
                        string _tempTwitterLink = model.FeedModel.TwitterUrl;
                        // HtmlDecode turns entities back into characters. Example: "a=1&amp;b=2"
                        // becomes "a=1&b=2".
                        editFeed2.TwitterUrl = HttpUtility.HtmlDecode(_tempTwitterLink);   
                        editFeed2.HomeUrl = model.FeedModel.HomeUrl;
                        editFeed2.ImageId = model.FeedModel.ImageId;
                        if (Img != null)
                        {
                            imageBytes = ConvertToBytes(Img);
                        }
                        // Without a new upload, imageBytes stays null and the stored image is
                        // kept.
                        editFeed2.Img = imageBytes ?? editFeed2.Img;
                        editFeed2.Enb = model.FeedModel.Enb;
                        var result = db.SaveChanges();

                        if (result == 1)
                        {
                            Utils.Common.ReCache();
                            return RedirectToAction("Index", "Menugroups");
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return RedirectToAction("Index", "Menugroups");
            }

            Utils.Common.ReCache();
            return RedirectToAction("Index", "Menugroups");
        }



        /// <summary>
        /// Lists the children of the menu group with id 2, for full-access users only. The query is
        /// deferred and runs when the JSON result is serialized.
        /// </summary>
        [Authorize]
        [HttpPost]
        public JsonResult GetLevel2List()
        {
            try
            {
                int user_id = GetCurrentUser.Id;
                var user = db.Users.Where(x => x.Id == user_id).FirstOrDefault();

                if (user.Area1 == "Full Access" && user.Restriction1 == "Full Access")
                {
                    var x = db.Menugroups.Where(m => m.ParentId == 2).AsQueryable();
                    var result = new
                    {
                        success = true,
                        data = x
                    };

                    return Json(result);
                }
                else
                {
                    var message = "Not Authorized";
                    return Json(new { success = false, message = message });
                }

            }
            catch (Exception)
            {
                var message = "Error";
                return Json(new { success = false, message = message });
            }
        }

        [Authorize]
        [HttpPost]
        public JsonResult GetLevel3List()
        {
            // The parent id comes from the parent_id form field. A missing field becomes 0, which
            // lists groups whose ParentId is 0.
            int id = Convert.ToInt32(System.Web.HttpContext.Current.Request.Form["parent_id"]);

            try
            {
                int user_id = GetCurrentUser.Id;
                var user = db.Users.Where(x => x.Id == user_id).FirstOrDefault();

                if (user.Area1 == "Full Access" && user.Restriction1 == "Full Access")
                {
                    var x = db.Menugroups.Where(m => m.ParentId == id).AsQueryable();
                    var result = new
                    {
                        success = true,
                        data = x
                    };

                    return Json(result);
                }
                else
                {
                    var message = "Not Authorized";
                    return Json(new { success = false, message = message });
                }

            }
            catch (Exception)
            {
                var message = "Error";
                return Json(new { success = false, message = message });
            }
        }

        /// <summary>
        /// Returns every user except those with both Area1 and Restriction1 set to "Full Access".
        /// The Except is part of the query sent to the database.
        /// </summary>
        [HttpPost]
        public JsonResult GetSecurityList()
        {
            try
            {
                int user_id = GetCurrentUser.Id;
                var user = db.Users.Where(x => x.Id == user_id).FirstOrDefault(); 

                if (user.Area1 == "Full Access" && user.Restriction1 == "Full Access")
                {
                    var x = db.Users.AsQueryable();

                    var y = db.Users.Where(u => u.Area1.Equals("Full Access") && u.Restriction1.Equals("Full Access")).AsQueryable();
                    x = x.Except(y);

                    var result = new
                    {
                        success = true,
                        data = x
                    };

                    return Json(result);
                }
                else
                {
                    var message = "Not Authorized";
                    return Json(new { success = false, message = message });
                }

            }
            catch (Exception)
            {
                var message = "Error";
                return Json(new { success = false, message = message });
            }
        }

        /// <summary>
        /// Returns one user chosen by the account_id form field. A missing or unmatched id yields
        /// success true with null data.
        /// </summary>
        [HttpPost]
        public JsonResult GetAccount()
        {
            if (!HasFullAccess())
            {
                return Json(new { success = false, message = "Not Authorized" });
            }
            try
            {
                int id = Convert.ToInt32(System.Web.HttpContext.Current.Request.Form["account_id"]);
                var x = db.Users.Where(u => u.Id == id).FirstOrDefault();
                var result = new { success = true, data = x };

                return Json(result);
            }
            catch (Exception)
            {
                var message = "Error";
                return Json(new { success = false, message = message });
            }
        }

        [HttpPost]
        public JsonResult DeleteSecurityAccount()
        {
            if (!HasFullAccess())
            {
                return Json(new { success = false, message = "Not Authorized" });
            }
            int id = Convert.ToInt32(System.Web.HttpContext.Current.Request.Form["account_id"]);
            try
            {
                var user = db.Users.Where(x => x.Id == id).FirstOrDefault();

                // The user was loaded by this context and is already tracked, so Attach changes
                // nothing. A null user makes Attach throw, which returns "Error".
                db.Users.Attach(user);
                db.Users.Remove(user);
                db.SaveChanges();
                var result = new { success = true, data = "Account Deleted Successfully" };
                Utils.Common.ReCache();
                return Json(result);
            }
            catch (Exception)
            {
                var message = "Error";
                return Json(new { success = false, message = message });
            }
        }

        /// <summary>
        /// Updates the account found by username. A non-empty password is expected to be base64 AES
        /// ciphertext and is decrypted before storing. A missing password field is null, not "", so
        /// it is also passed to decryption and fails there.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateSecurityAccount()
        {
            if (!HasFullAccess())
            {
                return Json(new { success = false, message = "Not Authorized" });
            }
            string username = System.Web.HttpContext.Current.Request.Form["username"];
            string password = System.Web.HttpContext.Current.Request.Form["password"];
            string area1 = System.Web.HttpContext.Current.Request.Form["area1"];
            string restriction1 = System.Web.HttpContext.Current.Request.Form["restriction1"];
            string area2 = System.Web.HttpContext.Current.Request.Form["area2"];
            string restriction2 = System.Web.HttpContext.Current.Request.Form["restriction2"];

            try
            {
                var user = db.Users.Where(x => x.Username.Equals(username)).FirstOrDefault();
                if(password != "")
                {
                    user.Password = DecryptStringAES(password);
                }
                user.Area1 = area1;
                user.Restriction1 = restriction1;
                // The second area and restriction are taken from the form only when restriction1
                // is "None". Any other value forces both to "Full Access". Example: restriction1
                // "Editor" stores Area2 "Full Access".
                if (restriction1 == "None")
                {
                    user.Area2 = area2;
                    user.Restriction2 = restriction2;
                }
                else
                {
                    user.Area2 = "Full Access";
                    user.Restriction2 = "Full Access";
                }
                db.SaveChanges();
                var result = new { success = true, data = "Account Updated Successfully" };
                Utils.Common.ReCache();
                return Json(result);
            }
            catch (Exception)
            {
                var message = "Error";
                return Json(new { success = false, message = message });
            }
        }

        /// <summary>
        /// Creates an account unless the username already exists. In that case the reply is still
        /// success true, with the data text "Account Already Existing".
        /// </summary>
        [HttpPost]
        public JsonResult CreateSecurityAccount()
        {
            if (!HasFullAccess())
            {
                return Json(new { success = false, message = "Not Authorized" });
            }
            string username = System.Web.HttpContext.Current.Request.Form["username"];
            string password = System.Web.HttpContext.Current.Request.Form["password"];
            string area1 = System.Web.HttpContext.Current.Request.Form["area1"];
            string restriction1 = System.Web.HttpContext.Current.Request.Form["restriction1"];
            string area2 = System.Web.HttpContext.Current.Request.Form["area2"];
            string restriction2 = System.Web.HttpContext.Current.Request.Form["restriction2"];

            try
            {
                var user = db.Users.Where(x => x.Username.Equals(username)).FirstOrDefault();

                if(user != null)
                {
                    var result1 = new { success = true, data = "Account Already Existing" };
                    return Json(result1);
                }
                else
                {
                    var account = new User();
                    account.IsOnMaintenanceMode = false;
                    account.IsActive = 1;
                    account.Username = username;
                    account.Password = DecryptStringAES(password);
                    account.Area1 = area1;
                    account.Restriction1 = restriction1;
                    if (restriction1 == "None")
                    {
                        account.Area2 = area2;
                        account.Restriction2 = restriction2;
                    }
                    else
                    {
                        account.Area2 = "Full Access";
                        account.Restriction2 = "Full Access";
                    }

                    db.Users.Add(account);
                    db.SaveChanges();
                    var result = new { success = true, data = "Account Created Successfully" };
                    Utils.Common.ReCache();
                    return Json(result);
                }

            }
            catch (Exception)
            {
                var message = "Error";
                return Json(new { success = false, message = message });
            }
        }

        /// <summary>
        /// Decrypts base64 ciphertext with AES, using the UTF-8 bytes of the AesKey and AesIV
        /// application settings as key and IV. An invalid base64 string throws FormatException.
        /// </summary>
        public static string DecryptStringAES(string cipherText)
        {
            var keybytes = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["AesKey"]);
            var iv = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["AesIV"]);

            var encrypted = Convert.FromBase64String(cipherText);
            var decryptedFromJavascript = DecryptStringFromBytes(encrypted, keybytes, iv);
            return decryptedFromJavascript;
        }

        /// <summary>
        /// A null or empty ciphertext, key or IV throws before any decryption.
        /// </summary>
        private static string DecryptStringFromBytes(byte[] cipherText, byte[] key, byte[] iv)
        {
            if (cipherText == null || cipherText.Length <= 0)
            {
                throw new ArgumentNullException("cipherText");
            }
            if (key == null || key.Length <= 0)
            {
                throw new ArgumentNullException("key");
            }
            if (iv == null || iv.Length <= 0)
            {
                throw new ArgumentNullException("key");
            }

            string plaintext = null;

            // RijndaelManaged with its default 128-bit block size and the settings below acts as
            // AES-CBC with PKCS7 padding. The key must be 16, 24 or 32 bytes and the IV 16 bytes.
            using (var rijAlg = new RijndaelManaged())
            {
                //Settings
                rijAlg.Mode = CipherMode.CBC;
                rijAlg.Padding = PaddingMode.PKCS7;
                // FeedbackSize only affects feedback modes such as CFB and has no effect under
                // CBC.
                rijAlg.FeedbackSize = 128;

                rijAlg.Key = key;
                rijAlg.IV = iv;

                var decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

                // Decryption streams through a CryptoStream. A wrong key or bad padding raises a
                // CryptographicException when the stream is read.
                using (var msDecrypt = new System.IO.MemoryStream(cipherText))
                {
                    using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (var srDecrypt = new System.IO.StreamReader(csDecrypt))
                        {
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
            return plaintext;
        }
        #endregion

        #region Alternative Ajax Request Feeds

        /// <summary>
        /// Updates the Home feed only. Enb is copied as posted, with no special handling for 0 or
        /// 1, and an image is replaced only when one is uploaded.
        /// </summary>
        [HttpPost]
        public ActionResult Add_Feed2(MenugroupViewModel model, HttpPostedFileBase Img)
        {
            try
            {
                var editFeed2 = db.Feeds.Where(s => s.EnableFeed.Equals("Home")).FirstOrDefault();
                editFeed2.Title = model.FeedModel.Title;
                editFeed2.Contents = model.FeedModel.Contents;
                editFeed2.HomeUrl = model.FeedModel.HomeUrl;
                if(Img != null)
                {
                    var file = Request.Files["Img"];
                    editFeed2.Img = ConvertToBytes(file);
                }
                
                editFeed2.Enb = model.FeedModel.Enb;
                var result = db.SaveChanges();
            }
            catch (System.Exception)
            {
                return RedirectToAction("Index", "Menugroups");
            }
            Utils.Common.ReCache();
            return RedirectToAction("Index", "Menugroups");
        }
        

        /// <summary>
        /// Edits an existing user's areas, restrictions and, when non-empty, password. The password
        /// is stored as posted, without DecryptStringAES, unlike UpdateSecurityAccount.
        /// </summary>
        [HttpPost]
        public ActionResult Edit_User()
        {
            if (!HasFullAccess())
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.Forbidden);
            }
            // Convert.ToInt16 limits user ids to 32767, and a larger value throws
            // OverflowException. A missing field becomes 0.
            var user_id = Convert.ToInt16(Request["user_id"]);

            var user = db.Users.Where(x => x.Id == user_id).FirstOrDefault();
            // When restriction1a is "Full Access", it is written to both Restriction1 and
            // Restriction2. Area2 becomes "Full Access" when restriction1 is too, and restriction2
            // otherwise. Example: restriction1 "Pages", restriction1a "Full Access", restriction2
            // "News" gives Area1 "Pages", Area2 "News", and both restrictions "Full Access".
            if (Request["restriction1a"] == "Full Access")
            {
                string pwd = Request["password"];
                if (!string.IsNullOrEmpty(pwd)) {
                    user.Password = Request["password"];
                }
                    
                if (Request["restriction1"] == "Full Access")
                {
                    user.Area2 = "Full Access";
                }
                else
                {
                    user.Area2 = Request["restriction2"];
                }
                user.Area1 = Request["restriction1"];
                user.Restriction1 = Request["restriction1a"];
                user.Restriction2 = Request["restriction1a"];
            }
            else
            {
                string pwd = Request["password"];
                if (!string.IsNullOrEmpty(pwd))
                {
                    user.Password = Request["password"];
                }
                user.Area1 = Request["restriction1"];
                user.Area2 = Request["restriction2"];
                user.Restriction1 = Request["restriction1a"];
                user.Restriction2 = Request["restriction2a"];
            }

            db.SaveChanges();
            

            return RedirectToAction("Index", "Menugroups");
        }

        /// <summary>
        /// Creates an active user, mapping the form fields the same way Edit_User does. Failures
        /// redirect back to Index without ReCache.
        /// </summary>
        [HttpPost]
        public ActionResult Add_User()
        {
            if (!HasFullAccess())
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.Forbidden);
            }
            try
            {
                var user = new User();

                if (Request["restriction1a"] == "Full Access")
                {
                    user.Username = Request["username"];
                    user.Password = Request["password"];
                    user.IsActive = 1;
                    if (Request["restriction1"] == "Full Access")
                    {
                        user.Area2 = "Full Access";
                    }
                    else
                    {
                        user.Area2 = Request["restriction2"];
                    }
                    user.Area1 = Request["restriction1"];
                    user.Restriction1 = Request["restriction1a"];
                    user.Restriction2 = Request["restriction1a"];
                }
                else
                {
                    user.Username = Request["username"];
                    user.Password = Request["password"];
                    user.IsActive = 1;
                    user.Area1 = Request["restriction1"];
                    user.Area2 = Request["restriction2"];
                    user.Restriction1 = Request["restriction1a"];
                    user.Restriction2 = Request["restriction2a"];
                }

                db.Users.Add(user);

                var result = db.SaveChanges();
            }
            catch (System.Exception)
            {
                return RedirectToAction("Index", "Menugroups");
            }
            Utils.Common.ReCache();
            return RedirectToAction("Index", "Menugroups");
        }

        /// <summary>
        /// Sets Restriction1 of the given user and recaches. UpdateRes2 does the same for
        /// Restriction2. An unknown id throws on the null user.
        /// </summary>
        public ContentResult UpdateRes1(int id, string a)
        {

            if (!HasFullAccess())
            {
                return Content("Not Authorized");
            }
            var user = db.Users.Where(x => x.Id== id).FirstOrDefault();

            user.Restriction1 = a;
            db.SaveChanges();

            Utils.Common.ReCache();
            return Content("OK");
        }

        public ContentResult UpdateRes2(int id, string a)
        {
            if (!HasFullAccess())
            {
                return Content("Not Authorized");
            }
            var user = db.Users.Where(x => x.Id == id).FirstOrDefault();

            user.Restriction2 = a;
            db.SaveChanges();

            Utils.Common.ReCache();
            return Content("OK");
        }

        /// <summary>
        /// Answers "1" when an Authors row with FirstName "Api" exists, and "0" otherwise.
        /// </summary>
        public ActionResult UpSlide2(string a)
        {
            var api_exists = 0;

            if (db.Authors.Any(x => x.FirstName == "Api"))
            {
                api_exists = 1;
            }

            return Content(api_exists.ToString());
        }

        /// <summary>
        /// Compares the value given with the LastName of the "Api" author row and answers "1" or
        /// "0". The lock actions below use the same check before changing anything.
        /// </summary>
        public ActionResult ApiPassword(string a)
        {
            var response = "";
            var _api = db.Authors.Where(x => x.FirstName == "Api").FirstOrDefault(); ;

            if (_api.LastName.ToString() == a)
            {
                response = "1";
            }
            else { response = "0"; }

            return Content(response);
        }


        /// <summary>
        /// On a match, replaces the stored LastName with b and recaches. Later checks must then use
        /// b.
        /// </summary>
        public ActionResult ReplacePassword(string a, string b)
        {
            var response = "";
            var _api = db.Authors.Where(x => x.FirstName == "Api").FirstOrDefault(); ;

            if (_api.LastName.ToString() == a)
            {
                response = "1";
                _api.LastName = b;
                db.SaveChanges();
                Utils.Common.ReCache();
            }
            else
            {
                response = "0";
            }
            return Content(response);
        }

        /// <summary>
        /// After the check, sets the page's menuitems to "1". UnLockContent and EnableLocking both
        /// set "0", and DisableLocking sets null, which removes the page from Index's Pagelock
        /// list.
        /// </summary>
        public ActionResult LockContent(int p, string a)
        {
            var response = "";
            var _api = db.Authors.Where(x => x.FirstName == "Api").FirstOrDefault(); ;

            if (_api.LastName.ToString() == a)
            {
                response = "1";
                var page = db.Pages.Where(s => s.Id == p).FirstOrDefault();
                page.menuitems = "1";
                db.SaveChanges();
                Utils.Common.ReCache();
            }
            else { response = "0"; }

            return Content(response);
        }

        public ActionResult UnLockContent(int p, string a)
        {
            var response = "";
            var _api = db.Authors.Where(x => x.FirstName == "Api").FirstOrDefault(); ;

            if (_api.LastName.ToString() == a)
            {
                response = "1";
                var page = db.Pages.Where(s => s.Id == p).FirstOrDefault();
                page.menuitems = "0";
                db.SaveChanges();
                Utils.Common.ReCache();
            }
            else { response = "0"; }

            return Content(response);
        }

        public ActionResult EnableLocking(int p, string a)
        {
            var response = "";
            var _api = db.Authors.Where(x => x.FirstName == "Api").FirstOrDefault(); ;

            if (_api.LastName.ToString() == a)
            {
                response = "1";
                var page = db.Pages.Where(s => s.Id == p).FirstOrDefault();
                page.menuitems = "0";
                db.SaveChanges();
                Utils.Common.ReCache();
            }
            else { response = "0"; }

            return Content(response);
        }

        public ActionResult DisableLocking(int p, string a)
        {
            var response = "";
            var _api = db.Authors.Where(x => x.FirstName == "Api").FirstOrDefault(); ;

            if (_api.LastName.ToString() == a)
            {
                response = "1";
                var page = db.Pages.Where(s => s.Id == p).FirstOrDefault();
                page.menuitems = null;
                db.SaveChanges();
                Utils.Common.ReCache();
            }
            else { response = "0"; }

            return Content(response);
        }

        /// <summary>
        /// Answers "1" when the page's menuitems is "0" or "1". A missing page or a null menuitems
        /// throws inside the try and answers "0".
        /// </summary>
        public ActionResult CheckPage(int p)
        {
            string response = "0";
            try
            {
                var _OrderItem = db.Pages.Where(s => s.Id == p).FirstOrDefault();
                string _Qty = "";

                _Qty = _OrderItem.menuitems.ToString();

                if (_Qty == "0" || _Qty == "1")
                {

                    response = "1";
                }


            }
            catch
            {
                response = "0";

            }
            return Content(response);
        }

        /// <summary>
        /// Renders the SecuredPage view with no model.
        /// </summary>
        public ActionResult SecuredPage()
        {
            return View();
        }

        #endregion

        /// <summary>
        /// Disposes the shared EF context together with the controller.
        /// </summary>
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
