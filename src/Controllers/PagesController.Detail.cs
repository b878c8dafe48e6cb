/*
 * Builds everything the detail view needs for one content page and returns that page as the model.
 * After a maintenance check and id validation, it loads the page and the first menu group that
 * points to it. That group's SubHomeMain value then selects which header, footer, quick-link,
 * location, contact, email and logo rows apply. Most results go into ViewBag, and some go into
 * ViewData keyed by menu-group id strings, so the view depends on those exact keys. Logo pixel
 * sizes come from decoding stored image bytes, and the page's SubContent text is cut into numbered
 * pieces at _ONC_ and _TWC_ markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using pagebuilder.Model;
using System.Drawing;
using System.IO;
using System.Web.UI;
using System.Net;
using System.Security.Claims;
using pagebuilder.ViewModel;
using Page = pagebuilder.Model.Page;

namespace pagebuilder.Controllers
{
    public partial class PagesController : CustomController
    {
        /// <summary>
        /// Server output caching varies only by id. While a cached response exists for an id, the
        /// whole method does not run again for that id: no maintenance check and no database reads.
        /// Differing pageName or objUser values therefore get the same cached result.
        /// </summary>
        [Route("Detail")]
        [HttpGet]
        [OutputCache(Duration = 28800, VaryByParam = "id", Location = OutputCacheLocation.Server)] // 28,800 seconds = 8 hours
        public ActionResult Detail(int? id, String pageName, Model.User objUser)
        {

            // Maintenance mode is read from the first row of the Users table, not from objUser. It
            // is checked before the id is validated, so even a request with no id is redirected
            // while the flag is set.
            if (db.Users.FirstOrDefault().IsOnMaintenanceMode)
            {
                return RedirectToAction("Index", "Maintenance");
            }

            // A missing id gives 400 Bad Request. An id with no matching page gives 404 at the
            // check below.
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }

            Page retrievedPage = db.Pages.Find(id);
            if (retrievedPage == null)
            {
                return HttpNotFound();
            }

            // Takes the first menu group whose PageId is this page. When there is none, a new
            // empty Menugroup is used, so pageMenu is never null and its SubHomeMain and SubHome
            // keep the new object's values. Everything below that filters by SubHomeMain depends
            // on this choice.
            var pageMenu = db.Menugroups.Where(s => s.PageId == id).FirstOrDefault() ?? new Menugroup();
            // Only pages whose menu group has a SubHomeMain value get the sub-home side data:
            // NewSide holds the SubHomeMain value, NewSide2 holds the id of that sub-home's "Quick
            // Links" group, and SubMenus3 holds that group's children.
            if (pageMenu.SubHomeMain != null)
            {

                ViewBag.NewSide = pageMenu.SubHomeMain;
                // The "Quick Links" group is matched by name and by the same SubHomeMain, so each
                // sub-home is expected to have its own group with this name.
                var ql_id = db.Menugroups.Where(s => s.SubHomeMain == pageMenu.SubHomeMain && s.Name == "Quick Links").FirstOrDefault();
                ViewBag.NewSide2 = ql_id.Id;

                var SubMenus3 = db.Menugroups.Where(s => s.ParentId == ql_id.Id).Select(item => new MenugroupViewModel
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
                    SubHome = item.SubHome
                }).ToList();

                ViewBag.SubMenus3 = SubMenus3;
            }


            // Fixed layout flags for the shared view. They do not depend on the page.
            ViewBag.Imgbg = true;
            ViewBag.Class = "page-item";
            ViewBag.PagePanelActive = "active";
            ViewBag.Footer = true;
            ViewBag.Header = true;
            // Default favicon: the first Extlink titled "Favicon", whatever its MenugroupId. For
            // sub-home pages, the block near the end replaces ViewBag.Favicon with the sub-home's
            // own favicon row.
            var Extlink = db.Extlinks.Where(s => s.Title.Equals("Favicon")).FirstOrDefault();
            ViewBag.Favicon = Extlink.Id;


            //All PARENTS
            if (pageMenu.SubHomeMain > 0)
            {
                // SubHomeMain > 0 is false when SubHomeMain is null, so pages outside a sub-home
                // take the GetParentMenu branch. Both calls get only the numeric id, and any
                // return value is ignored.
                GetParentMenuSubHome(Convert.ToInt32(id));
            }
            else
            {
                GetParentMenu(Convert.ToInt32(id));
            }
            

            // A null Summary becomes an empty string, so the view always receives a string.
            if (retrievedPage.Summary != null)
            {
                ViewBag.Summary = retrievedPage.Summary;
            }
            else
            {
                ViewBag.Summary = "";
            }


            // Only whether image bytes exist is passed on. The view gets a flag, not the image.
            if (retrievedPage.Img != null)
            {
                ViewBag.Img = true;
            }
            else
            {
                ViewBag.Img = false;
            }

            if (retrievedPage.ImgHome != null)
            {
                ViewBag.ImgHome = true;
            }
            else
            {
                ViewBag.ImgHome = false;
            }

            // Loads the page's side-navigation group: the group whose Id equals the page's
            // SidenavId, with ids 1 and 2 excluded. The list becomes ViewBag.ParentMenu, and
            // whether it has any entries also decides the column layout near the end.
            var MenugroupIdsSubMenu = db.Menugroups.Where(s => s.Id == retrievedPage.SidenavId && s.Id != 1 && s.Id != 2).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                Type = item.Type,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                ModalId = item.ModalId
            }).ToList();

            // Children of the side-navigation group, in SortOrder, become ViewBag.MenuItems.
            var MenugroupIdsSubNav = db.Menugroups.Where(s => s.ParentId == retrievedPage.SidenavId).OrderBy(s => s.SortOrder).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                Type = item.Type,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                ModalId = item.ModalId
            }).ToList();



            var pages = db.Pages.Where(s => s.Id == id).FirstOrDefault();


            // When the page has no MetaKeywords, both meta values come from the Maintext of the
            // "Homepage Contents" modal, split on '@'. Example: "shoes,boots@Our store" gives
            // Metakey "shoes,boots" and Metades "Our store". Pieces after a second '@' are
            // ignored. When MetaKeywords is set, MetaDescription is used as stored.
            if (pages.MetaKeywords == null)
            {
                var Modal = db.Modals.Where(s => s.Title.Equals("Homepage Contents")).FirstOrDefault();

            
            string mc = Modal.Maintext;

            string[] words = mc.Split('@');

                ViewBag.Metakey = words[0];
                ViewBag.Metades = words[1];
            }
            else
            {
                ViewBag.Metakey = pages.MetaKeywords;
                ViewBag.Metades = pages.MetaDescription;

            }


            // Every menu group pointing at this page, in SortOrder, becomes ViewBag.MenuNavItem.
            // The loop further down takes the Id of the last one in this order to pick
            // ViewBag.ChildMenu.
            var MenugroupIdsChild1 = db.Menugroups.OrderBy(s => s.SortOrder).Where(s => s.PageId == retrievedPage.Id).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                ParentId = item.ParentId,
                Type = item.Type,
                IsParent = item.IsParent,
                PageId = item.PageId,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                ModalId = item.ModalId
            }).ToList();


            // Only the first group named "Footer" is used as the footer parent. If none exists,
            // FooterParentId stays 0, and the next query returns the groups whose ParentId is 0.
            var fmenu = db.Menugroups.Where(s => s.Name == "Footer").Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                Type = item.Type,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                ModalId = item.ModalId
            }).ToList();

            int FooterParentId = 0;
            if(fmenu.Count > 0)
            {
                FooterParentId = fmenu[0].Id;
            }

            var MenugroupIdsParentFooter = db.Menugroups.OrderBy(s => s.SortOrder).Where(s => s.ParentId == FooterParentId).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                Type = item.Type,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                ModalId = item.ModalId
            }).ToList();

            // The "Locations" group belonging to the same sub-home as the page. Its first match
            // supplies the parent id for the location entries, and FooterLocationId stays 0 when
            // there is none.
            var fLoc = db.Menugroups.OrderBy(s => s.SortOrder).Where(s => s.Name == "Locations" && s.SubHomeMain == pageMenu.SubHomeMain).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                ModalId = item.ModalId
            }).ToList();

            int FooterLocationId = 0;

            if (fLoc.Count > 0)
            {
                FooterLocationId = fLoc[0].Id;
            }
           
            var fLocModal = db.Menugroups.Where(s => s.ParentId == FooterLocationId).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                ModalId = item.ModalId
            }).ToList();


            // For each location entry, its modal is loaded and stored in ViewData under the
            // entry's own Id as text. For example, entry 57 with ModalId 12 stores the modal-12
            // list at ViewData["57"]. A null ModalId converts to 0. The contact loop and the
            // parent-menu loop below write to the same ViewData, so a later write with the same id
            // string replaces an earlier list.
            foreach (var menuItem in fLocModal)
            {
                var itemId = Convert.ToInt32(menuItem.ModalId);
                var viewDataKey = menuItem.Id.ToString();

                var ModalFooterNewLoc = db.Modals.Where(s => s.Id == itemId).Select(item => new ModalViewModel
                {
                    Id = item.Id,
                    Title = item.Title,
                    Summary = item.Summary,
                    Hours = item.Hours,
                    Phone = item.Phone,
                    Email = item.Email,
                    Google = item.Google,
                    Maintext = item.Maintext,
                    NavbarId = item.NavbarId,
                    Img = item.Img,
                    Icon = item.Icon
                }).ToList();


                ViewData[viewDataKey] = ModalFooterNewLoc;
            }

            // Same pattern as the locations block, for the sub-home's "Contacts" group. Here the
            // entries are ordered by SortOrder before their modals are keyed into ViewData by
            // entry Id.
            var fCon = db.Menugroups.OrderBy(s => s.SortOrder).Where(s => s.Name == "Contacts" && s.SubHomeMain == pageMenu.SubHomeMain).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                ModalId = item.ModalId
            }).ToList();

            int FooterContactId = 0;

            if (fCon.Count > 0)
            {
                FooterContactId = fCon[0].Id;
            }

            var fConModal = db.Menugroups.OrderBy(s => s.SortOrder).Where(s => s.ParentId == FooterContactId).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                ModalId = item.ModalId
            }).ToList();

            foreach (var menuItem in fConModal)
            {
                var itemId = Convert.ToInt32(menuItem.ModalId);
                var viewDataKey = menuItem.Id.ToString();
                var ModalFooterNewCont = db.Modals.Where(s => s.Id == itemId).Select(item => new ModalViewModel
                {
                    Id = item.Id,
                    Title = item.Title,
                    Summary = item.Summary,
                    Hours = item.Hours,
                    Phone = item.Phone,
                    Email = item.Email,
                    Google = item.Google,
                    Maintext = item.Maintext,
                    NavbarId = item.NavbarId,
                    Img = item.Img,
                    Icon = item.Icon
                }).ToList();


                ViewData[viewDataKey] = ModalFooterNewCont;
            }

            // Chooses the id of the header group. It is the page's SubHomeMain when that is
            // positive, and the fixed value 990 otherwise. The header query requires both the name
            // "Header" and this exact Id.
            int header_num = 0;
            ViewBag.chk = pageMenu.SubHomeMain;

            if (pageMenu.SubHomeMain > 0)
            {
                header_num = (int)pageMenu.SubHomeMain;
            }
            else
            {
                header_num = 990;
            }

            var MenugroupIdsHeader = db.Menugroups.Where(s => s.Name == "Header" && s.Id == header_num).Select(item => new MenugroupViewModel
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
                SubHome = item.SubHome,
                SubHomeMain = item.SubHomeMain
            }).ToList();


            var menu = db.Menugroups.Where(s => s.Name == "Header" && s.Id == header_num).FirstOrDefault();

            // HeaderParentId stays 0 when no header group matches. The query below then collects
            // groups with ParentId 0 as well as those with ParentId 9901.
            int HeaderParentId = 0;
            if (MenugroupIdsHeader.Count > 0)
            {
                HeaderParentId = MenugroupIdsHeader[0].Id;
            }

            // Top header items are the children of the chosen header group together with every
            // group whose ParentId is 9901, merged into one SortOrder sequence. Their
            // external-link ids later feed ViewBag.ExLinkItems.
            var HeaderParents = db.Menugroups.OrderBy(s => s.SortOrder).Where(s => s.ParentId == HeaderParentId || s.ParentId == 9901).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                Type = item.Type,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                ModalId = item.ModalId
            }).ToList();


            // The sub-home's "Quick Links Logo" menu groups. The same list is exposed as both
            // QLlogo and MenuHeaderItemsQL.
            var MenuHeaderROItems = db.Menugroups.Where(s => s.Name == "Quick Links Logo" && s.SubHomeMain == pageMenu.SubHomeMain).Select(item => new MenugroupViewModel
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
                SubHomeMain = item.SubHomeMain
            }).ToList();

            ViewBag.QLlogo = MenuHeaderROItems;

            // Extlinks titled "Quick Links Logo" whose MenugroupId equals this page's SubHomeMain.
            var ExLinkQL = db.Extlinks.Where(s => s.Title == "Quick Links Logo" && s.MenugroupId == pageMenu.SubHomeMain).Select(item => new ExtlinkViewModel
            {
                Id = item.Id,
                Title = item.Title,
                UrlLink = item.UrlLink,
                Img = item.Img,
                NavbarId = item.NavbarId,
                IsExternal = item.IsExternal,
                Icon = item.Icon,
                Alignment = item.Alignment
            }).ToList();

            ViewBag.ExLinkQL = ExLinkQL;


            // The sub-home's "Header Icons" group. Its children, in SortOrder, become
            // ViewBag.HeaderIcons, and their external-link ids are merged into
            // ViewBag.ExLinkItems.
            var MenugroupIdsHeaderIcon = db.Menugroups.OrderBy(s => s.SortOrder).Where(s => s.SubHomeMain == pageMenu.SubHomeMain && s.Name == "Header Icons").Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                Type = item.Type,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                ModalId = item.ModalId
            }).ToList();

            int HeaderIconId = 0;

            if (MenugroupIdsHeaderIcon.Count > 0)
            {
                HeaderIconId = MenugroupIdsHeaderIcon[0].Id;
            }

            var MenugroupIdsHeaderIconParent = db.Menugroups.OrderBy(s => s.SortOrder).Where(s => s.ParentId == HeaderIconId).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                Type = item.Type,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                ModalId = item.ModalId
            }).ToList();

            //Email
            var fEmail = db.Menugroups.OrderBy(s => s.SortOrder).Where(s => s.Name == "Emails" && s.SubHomeMain == pageMenu.SubHomeMain).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                ModalId = item.ModalId
            }).ToList();

            // Takes the ModalId of the first "Emails" group, not the group's own Id. ModalEmail is
            // then the list of modals with that id. When no group matches, it is the list for id
            // 0.
            int FooterEmailId = 0;

            if (fEmail.Count > 0)
            {
                FooterEmailId = Convert.ToInt32(fEmail[0].ModalId);
            }

            var ModalEmail = db.Modals.Where(s => s.Id == FooterEmailId).Select(item => new ModalViewModel
            {
                Id = item.Id,
                Title = item.Title,
                Summary = item.Summary,
                Hours = item.Hours,
                Phone = item.Phone,
                Email = item.Email,
                Google = item.Google,
                Maintext = item.Maintext,
                NavbarId = item.NavbarId,
                Img = item.Img,
                Icon = item.Icon
            }).ToList();

            // The main logo is the first "Company Logo" Extlink, with no MenugroupId filter. First
            // needs a matching row and throws InvalidOperationException when there is none. A null
            // ImagePercentage means 100.
            var logo = db.Extlinks.Where(s => s.Title == "Company Logo").Select(s => new { s.Title, s.Img, s.ImagePercentage, s.Alignment }).First();
            int cLogoWPercentage = logo.ImagePercentage ?? 100;

            // The side-navigation logo is the first "Quick Links Logo" Extlink, also with no
            // MenugroupId filter. Its percentage defaults to 100 in the same way.
            var logoMini = db.Extlinks.Where(s => s.Title == "Quick Links Logo").Select(s => new { s.Title, s.Img, s.ImagePercentage}).First();
            int cLogoWPercentageMini = logoMini.ImagePercentage ?? 100;

            // The footer logo may belong to this sub-home or have no MenugroupId. FirstOrDefault
            // takes whichever row comes first, and it can be null.
            var logoFooter = db.Extlinks.Where(s => s.Title == "Footer Logo" 
                && (s.MenugroupId == pageMenu.SubHomeMain || s.MenugroupId == null) ).FirstOrDefault();
            int cLogoWPercentageFooter;

            // When logoFooter is null, reading ImagePercentage throws, and the catch sets the
            // footer percentage to 100, the same value as a null percentage.
            try
            {
                cLogoWPercentageFooter = logoFooter.ImagePercentage ?? 100;
            }
            catch (Exception)
            {

                cLogoWPercentageFooter = 100;
            }

            try
            {
                if (logoFooter != null)
                {
                    // The footer logo row's BannerColor becomes the banner colour. Without a
                    // footer logo, "#000000" is used.
                    ViewBag.ExLinkBanner = logoFooter.BannerColor;
                }
                else
                {
                    ViewBag.ExLinkBanner = "#000000";
                }
               
            }
            catch (Exception)
            {
                ViewBag.ExLinkBanner = "#000000";

            }

            // Box limits for the main logo. A wide image is scaled to 425 px width, a tall one to
            // 300 px height, and a square one to 170 by 170. Example: an 850x400 logo becomes 425
            // wide and (425/850)*400 = 200 high.
            double imageWidthLimit = 425;
            double imageHeightLimit = 300;
            double imageLimit = 170;
            double width;
            double height;

            double actImageHeight;
            double actImageWidth;

            // Decodes the stored bytes with System.Drawing to read pixel size. The using
            // declarations dispose the stream and image at the end of the try block. Any failure,
            // including bytes that are not an image, leaves all four sizes at 0.
            try
            {
                using MemoryStream memoryStream = new MemoryStream(logo.Img);
                using Image image = Image.FromStream(memoryStream);
                actImageWidth = image.Width;
                actImageHeight = image.Height;
                width = image.Width;
                height = image.Height;
            }
            catch (Exception)
            {

                actImageWidth = 0;
                actImageHeight = 0;
                width = 0;
                height = 0;
            }

            // With the failure values of 0 and 0, width equals height, so the square branch
            // applies and the logo is laid out at 170x170, while CompLogoWActual and
            // CompLogoHActual report 0.
            if (actImageWidth > actImageHeight)
            {
                actImageWidth = imageWidthLimit;
                actImageHeight = (imageWidthLimit / width) * height;
            }
           else if (actImageWidth < actImageHeight)
            {
                actImageWidth = (imageHeightLimit / height) * width;
                actImageHeight = imageHeightLimit;
            }
           else if (actImageWidth == actImageHeight)
            {
                actImageWidth = imageLimit;
                actImageHeight = imageLimit;
            }

            // The full-size scale is percentage/100. The mini scale divides by 141.6666, about
            // 0.706 of the full size at 100 percent. Example at 100 percent for 425x200: full is
            // 425x200, and mini is about 300x141.18.
            double percentage100 = cLogoWPercentage / 100d;
            double percentage47 = cLogoWPercentage / 141.6666;

            double imageWidthPer = actImageWidth * percentage100;
            double imageHeightPer = actImageHeight * percentage100;

            double imageWidthPerMini = actImageWidth * percentage47;
            double imageHeightPerMini = actImageHeight * percentage47;


            // Joining a double with "px" formats it in the current culture and keeps all
            // fractional digits, so 141.176… becomes "141.176…px" rather than a rounded value.
            var imageWidthPerStr = imageWidthPer + "px";
            var imageHeightPerStr = imageHeightPer + "px";

            var imageWidthPerMiniStr = imageWidthPerMini + "px";
            var imageHeightPerMiniStr = imageHeightPerMini + "px";

            // CompTopOffset centres the logo inside a 170 px band plus 10. For a height of 200 it
            // gives (170-200)/2+10 = -5px. The two mini offsets use a 120 px band: one
            // bottom-aligned, with 120-141.18+10 ≈ -11.18px, and one centred, with
            // (120-141.18)/2+10 ≈ -0.59px.
            double offsetTop1 = (170 - imageHeightPer)/2 +10;
            var offsetTop = offsetTop1 + "px";

            double offsetTopMini1 = (120 - imageHeightPerMini) + 10;
            var offsetTopMini = offsetTopMini1 + "px";

            double offsetTopMiniMid1 = (120 - imageHeightPerMini) / 2 + 10;
            var offsetTopMiniMid = offsetTopMiniMid1 + "px";


            // The side-navigation logo is fitted with the same three-way rule using 270 and 120
            // limits and a 90 px square, then scaled by its own percentage. Example: 540x180
            // becomes 270x90, and at 50 percent gives 135x45.
            double imageWidthLimitSideNav = 270;
            double imageHeightLimitSideNav = 120;
            double imageLimitSideNav = 90;
            double widthSideNav;
            double heightSideNav;

            double actImageHeightSideNav;
            double actImageWidthSideNav;

            try
            {
                using MemoryStream memoryStream = new MemoryStream(logoMini.Img);
                using Image image = Image.FromStream(memoryStream);
                actImageWidthSideNav = image.Width;
                actImageHeightSideNav = image.Height;
                widthSideNav = image.Width;
                heightSideNav = image.Height;
            }
            catch (Exception)
            {

                actImageWidthSideNav = 0;
                actImageHeightSideNav = 0;
                widthSideNav = 0;
                heightSideNav = 0;
            }



            if (actImageWidthSideNav > actImageHeightSideNav)
            {
                actImageWidthSideNav = imageWidthLimitSideNav;
                actImageHeightSideNav = (imageWidthLimitSideNav / widthSideNav) * heightSideNav;
            }
            else if (actImageWidthSideNav < actImageHeightSideNav)
            {
                actImageWidthSideNav = (imageHeightLimitSideNav / heightSideNav) * widthSideNav;
                actImageHeightSideNav = imageHeightLimitSideNav;
            }
            else if (actImageWidthSideNav == actImageHeightSideNav)
            {
                actImageWidthSideNav = imageLimitSideNav;
                actImageHeightSideNav = imageLimitSideNav;
            }

            double percentageMiniDropdown = cLogoWPercentageMini / 100d;
            double imageWidthPerSideNav = (double)actImageWidthSideNav * percentageMiniDropdown;
            double imageHeightPerSideNav = (double)actImageHeightSideNav * percentageMiniDropdown;

            var imageWidthPerSideNavStr = imageWidthPerSideNav + "px";
            var imageHeightPerSideNavStr = imageHeightPerSideNav + "px";

            string offsetSideBar1;
            string offsetSideBar2;
            string offsetSideBar3;

            // The three side-bar offsets all start from 45 minus half the logo height, which
            // centres it in 90 px. The alignment tested is the Company Logo's. Example for a
            // height of 45, which gives 22.5: for any alignment other than 2 the offsets are 74.5,
            // 49.5 and 122.5 px; for alignment 2 they are 74.5, 94.5 and 94.5 px.
            if (logo.Alignment != 2)
            {
                offsetSideBar1 = (52 + (45 - imageHeightPerSideNav / 2)) + "px";
                offsetSideBar2 = (27 + (45 - imageHeightPerSideNav / 2)) + "px";
                offsetSideBar3 = (100 + (45 - imageHeightPerSideNav / 2)) + "px";
            }
            else
            {
                offsetSideBar1 = (52 + (45 - imageHeightPerSideNav / 2)) + "px";
                offsetSideBar2 = (72 + (45 - imageHeightPerSideNav / 2)) + "px";
                offsetSideBar3 = (72 + (45 - imageHeightPerSideNav / 2)) + "px";
            }

            double offsetSideNav1 = 45 - imageHeightPerSideNav / 2;
            var offsetSideNav = offsetSideNav1 + "px";

            // The footer logo is a square of 70 px times its percentage, centred in a 60 px band.
            // At 100 percent it is 70px with offset -5px. At 50 percent it is 35px with offset
            // 12.5px.
            int widthSidebar1 = 70;


            double widthPerSidebar = cLogoWPercentageFooter / 100d;
            double widthSidebar2 = widthSidebar1 * widthPerSidebar;
            double footerTopOffset1 = (60 - widthSidebar2) / 2;
            var footerTopOffset = footerTopOffset1 + "px";
            var widthSidebar = widthSidebar2 + "px";

            ViewBag.ExLinkCompLogoPer = cLogoWPercentage;
            ViewBag.ExLinkSideNavLogoPer = cLogoWPercentageMini;
            ViewBag.ExLinkFooterLogoPer = cLogoWPercentageFooter;
            ViewBag.CompLogoWActual = width;
            ViewBag.CompLogoHActual = height;
            ViewBag.CompLogoWidth = imageWidthPer;
            ViewBag.CompLogoHeight = imageHeightPer;
            ViewBag.CompLogoWidthMini = imageWidthPerMini;
            ViewBag.CompLogoHeightMini = imageHeightPerMini;
            ViewBag.CompLogoWidthStr = imageWidthPerStr;
            ViewBag.CompLogoHeightStr = imageHeightPerStr;
            ViewBag.CompLogoWidthMiniStr = imageWidthPerMiniStr;
            ViewBag.CompLogoHeightMiniStr = imageHeightPerMiniStr;
            ViewBag.CompTopOffset = offsetTop;
            ViewBag.CompTopOffsetMini = offsetTopMini;
            ViewBag.CompTopOffsetMiniMid = offsetTopMiniMid;

            ViewBag.SideNavLogoWStr = imageWidthPerSideNavStr;
            ViewBag.SideNavLogoHStr = imageHeightPerSideNavStr;
            ViewBag.SideNavLogoWidth = imageWidthPerSideNav;
            ViewBag.SideNavLogoHeight = imageHeightPerSideNav;
            ViewBag.SideNavTopOffsetSideBar1 = offsetSideBar1;
            ViewBag.SideNavTopOffsetSideBar2 = offsetSideBar2;
            ViewBag.SideNavTopOffsetSideBar3 = offsetSideBar3;
            ViewBag.SideNavTopOffsetSideNav = offsetSideNav;

            ViewBag.FooterLogoWidthHeightStr = widthSidebar;
            ViewBag.FooterLogoWidthHeight = widthSidebar2;
            ViewBag.FooterTopOffset = footerTopOffset;
            

            ViewBag.MenuFooter = fmenu;
            ViewBag.MenuFooterItems = MenugroupIdsParentFooter;
            ViewBag.HeaderIcons = MenugroupIdsHeaderIconParent;
            ViewBag.MenuItems = MenugroupIdsSubNav;
            ViewBag.ParentMenu = MenugroupIdsSubMenu;
            // HasChild starts false and is set to true further down only when the first menu group
            // of the page has children.
            ViewBag.HasChild = false;
            ViewBag.MenuNavItem = MenugroupIdsChild1;
            ViewBag.MenuNavId = "";
            ViewBag.Location = fLocModal;
            ViewBag.Contact = fConModal;
            ViewBag.MenuHeaderItems = HeaderParents;
            ViewBag.MenuHeaderItemsQL = MenuHeaderROItems;

            ViewBag.ModalEmail = ModalEmail;

            // Splits the modal's comma-separated Email text. Any entry containing "sys_" goes to
            // Sysemail. The others are grouped by their position in the full list, three positions
            // per group, into Email1 to Email6, and entries at position 18 or later are dropped.
            // Example: "a,b,sys_x,c" gives Email1 [a,b], Sysemail [sys_x] and Email2 [c]. With no
            // modal these ViewBag entries are not set at all, and with several modals the last one
            // wins.
            foreach (var modal in ModalEmail)
            {

                if (modal.Email != null)
                {
                    var Email1 = new List<string>();
                    var Email2 = new List<string>();
                    var Email3 = new List<string>();
                    var Email4 = new List<string>();
                    var Email5 = new List<string>();
                    var Email6 = new List<string>();
                    var Sysemail = new List<string>();

                    string strData = modal.Email.ToString();
                    string[] strSplit = strData.Split(',');

                    for (var i = 0; i < strSplit.Length; i++)
                    {

                        if (strSplit[i].Trim().Contains("sys_"))
                        {
                            Sysemail.Add(strSplit[i].Trim());
                        }
                        else
                        {
                            if (i == 0 || i == 1 || i == 2)
                            {
                                Email1.Add(strSplit[i].Trim());
                            }
                            if (i == 3 || i == 4 || i == 5)
                            {
                                Email2.Add(strSplit[i].Trim());
                            }
                            if (i == 6 || i == 7 || i == 8)
                            {
                                Email3.Add(strSplit[i].Trim());
                            }
                            if (i == 9 || i == 10 || i == 11)
                            {
                                Email4.Add(strSplit[i].Trim());
                            }
                            if (i == 12 || i == 13 || i == 14)
                            {
                                Email5.Add(strSplit[i].Trim());
                            }
                            if (i == 15 || i == 16 || i == 17)
                            {
                                Email6.Add(strSplit[i].Trim());
                            }

                        }

                        
                    }

                    ViewBag.Email1 = Email1;
                    ViewBag.Email2 = Email2;
                    ViewBag.Email3 = Email3;
                    ViewBag.Email4 = Email4;
                    ViewBag.Email5 = Email5;
                    ViewBag.Email6 = Email6;
                    ViewBag.Sysemail = Sysemail;
                }
                else
                {
                    ViewBag.Email1 = null;
                    ViewBag.Email2 = null;
                    ViewBag.Email3 = null;
                    ViewBag.Email4 = null;
                    ViewBag.Email5 = null;
                    ViewBag.Email6 = null;
                    ViewBag.Sysemail = null;
                }
            }


            string menuNavItemId = "";
            int MenuNavItemIdInt = 0;
            // After the loop, MenuNavItemIdInt holds the Id of the last group in
            // MenugroupIdsChild1, or 0 when the page has no menu group. ChildMenu is that group's
            // children in SortOrder.
            foreach (var i in MenugroupIdsChild1)
            {
                menuNavItemId = i.Id.ToString();
                MenuNavItemIdInt = i.Id;
            }

            var MenugroupChild = db.Menugroups.OrderBy(s => s.SortOrder).Where(s => s.ParentId == MenuNavItemIdInt).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                ParentId = item.ParentId,
                Type = item.Type,
                IsParent = item.IsParent,
                PageId = item.PageId,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                ModalId = item.ModalId,
                SortOrder = item.SortOrder,
                SubHome = item.SubHome,
                SubHomeMain = item.SubHomeMain

            }).ToList();

            ViewBag.ChildMenu = MenugroupChild;


            // ViewBag.SubMenus2 is the children of the fixed group 16. The pages, external links
            // and PDFs they reference are loaded below as PageItems2, ExLinkItems2 and PdfItems2.
            var MenugroupChild2 = db.Menugroups.OrderBy(s => s.SortOrder).Where(d => d.ParentId == 16).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                Type = item.Type,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                SortOrder = item.SortOrder,
                ModalId = item.ModalId
            }).ToList();

            ViewBag.SubMenus2 = MenugroupChild2;

            // Both variables start as the general quick-link groups. For sub-home pages, the third
            // is replaced by the children of that sub-home's "Quick Links" group. Only the second
            // becomes ViewBag.SubMenus, and the third only supplies ids for ExLinkItems3.
            var quickLinksQuery2 = menuGroupsBusinessService.GetQuicklinksMenugroups();
            var quickLinksQuery3 = menuGroupsBusinessService.GetQuicklinksMenugroups();
            if (pageMenu.SubHomeMain != null)
            {
                var SubMenuId = db.Menugroups.Where(s => s.SubHomeMain == pageMenu.SubHomeMain && s.Name == "Quick Links").FirstOrDefault();
                quickLinksQuery3 = menuGroupsBusinessService.GetQuicklinksMenugroupsSubHome(SubMenuId.Id) ;
            }

            ViewBag.SubMenus = quickLinksQuery2;

            // Each helper turns a menu list into a set of referenced ids. Contains on these sets
            // becomes a single set-membership query per table, instead of one query per menu
            // entry.
            var pageIdsQuery2 = menuGroupsBusinessService.CreateHashsetForMenugroupPageIds(MenugroupChild2);
            var extLinkIdsQuery2 = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(MenugroupChild2);
            var pdfIdsQuery2 = menuGroupsBusinessService.CreateHashsetForMenugroupPdfIds(MenugroupChild2);

            var allIdsForQuery2 = new HashSet<int>();
            allIdsForQuery2.UnionWith(pageIdsQuery2);

            var PageItems2 = db.Pages.Where(page => allIdsForQuery2.Contains(page.Id)).Select(page => new PageViewModel
            {
                Id = page.Id,
                Title = page.Title,
                Summary = page.Summary,
                Publish = page.Publish,
                ImageId = page.ImageId,
                Img = page.Img
            }).ToList();

            ViewBag.PageItems2 = PageItems2;

            var idExtForQuery2 = new HashSet<int>();

            idExtForQuery2.UnionWith(extLinkIdsQuery2);
            var ExLinkItems2 = db.Extlinks.Where(ext => idExtForQuery2.Contains(ext.Id)).Select(item => new ExtlinkViewModel
            {
                Id = item.Id,
                Title = item.Title,
                UrlLink = item.UrlLink,
                Img = item.Img,
                NavbarId = item.NavbarId,
                IsExternal = item.IsExternal,
                Icon = item.Icon,
                Alignment = item.Alignment
            }).ToList();

            ViewBag.ExLinkItems2 = ExLinkItems2;

            var idPdfForQuery2 = new HashSet<int>();

            idPdfForQuery2.UnionWith(pdfIdsQuery2);
            var PdfItems2 = db.Pdfs.Where(pdf => idPdfForQuery2.Contains(pdf.Id)).Select(item => new PdfViewModel
            {
                Id = item.Id,
                Title = item.Title,
                Summary = item.Summary,
                Publish = item.Publish,
                Img = item.Img,
                FileName = item.FileName,
                NavbarId = item.NavbarId,
                IsExternal = item.IsExternal,
                ExLink = item.ExLink
            }).ToList();

            ViewBag.PdfItems2 = PdfItems2;

            // PageItems holds the pages referenced by either ChildMenu or the general quick links,
            // with duplicates removed by the set union.
            var pageIdsQuery = menuGroupsBusinessService.CreateHashsetForMenugroupPageIds(MenugroupChild);
            var pageIdsQuery3 = menuGroupsBusinessService.CreateHashsetForMenugroupPageIds(quickLinksQuery2);

            var allIdsForQuery = new HashSet<int>();
            allIdsForQuery.UnionWith(pageIdsQuery);
            allIdsForQuery.UnionWith(pageIdsQuery3);

            var PageItems = db.Pages.Where(page => allIdsForQuery.Contains(page.Id)).Select(page => new PageViewModel
            {
                Id = page.Id,
                Title = page.Title,
                Summary = page.Summary,
                Publish = page.Publish,
                ImageId = page.ImageId,
                Img = page.Img
            }).ToList();

            ViewBag.PageItems = PageItems;

            var pdfIdsQuery = menuGroupsBusinessService.CreateHashsetForMenugroupPdfIds(MenugroupChild);
            var pdfIdsQuery3 = menuGroupsBusinessService.CreateHashsetForMenugroupPdfIds(quickLinksQuery2);

            var allIdsForQueryPdf = new HashSet<int>();
            allIdsForQueryPdf.UnionWith(pdfIdsQuery);
            allIdsForQueryPdf.UnionWith(pdfIdsQuery3);


            // PdfItems is built from every row in the Pdfs table, with no id filter.
            var PdfItems = db.Pdfs.Select(item => new PdfViewModel
            {
                Id = item.Id,
                Title = item.Title,
                Summary = item.Summary,
                Publish = item.Publish,
                Img = item.Img,
                FileName = item.FileName,
                NavbarId = item.NavbarId,
                IsExternal = item.IsExternal,
                ExLink = item.ExLink
            }).ToList();

            ViewBag.PdfItems = PdfItems;

            // ExLinkItems gets the external links referenced by the header icons, ChildMenu, the
            // header items and the general quick links. ExLinkItems3 gets only those from the
            // quick-link list chosen for this page. ViewBag.Test holds the raw id set from the
            // header icons.
            var extLinkIdsQuery2ForTest = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(MenugroupIdsHeaderIconParent);
            var extLinkIdsQuery3ForTest = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(MenugroupChild);
            var extLinkIdsQueryHeaderForTest = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(HeaderParents);
            var extLinkIdsQueryQL = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(quickLinksQuery2);
            var extLinkIdsQueryQLNavForTest = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(quickLinksQuery3);

            ViewBag.Test = extLinkIdsQuery2ForTest;

            var allIdsForQuery2ForExt = new HashSet<int>();

            allIdsForQuery2ForExt.UnionWith(extLinkIdsQuery2ForTest);
            allIdsForQuery2ForExt.UnionWith(extLinkIdsQuery3ForTest);
            allIdsForQuery2ForExt.UnionWith(extLinkIdsQueryHeaderForTest);
            allIdsForQuery2ForExt.UnionWith(extLinkIdsQueryQL);

            var allIdsForQple = new HashSet<int>();

            allIdsForQple.UnionWith(extLinkIdsQueryQLNavForTest);

            var idsForQuerySideNav = db.Extlinks.Where(ext => allIdsForQple.Contains(ext.Id)).Select(item => new ExtlinkViewModel
            {
                Id = item.Id,
                Title = item.Title,
                UrlLink = item.UrlLink,
                Img = item.Img,
                Color = item.Color,
                NavbarId = item.NavbarId,
                IsExternal = item.IsExternal,
                Icon = item.Icon,
                Alignment = item.Alignment
            }).ToList();

            ViewBag.ExLinkItems3 = idsForQuerySideNav;

            ViewBag.ExLinkItems = db.Extlinks.Where(ext => allIdsForQuery2ForExt.Contains(ext.Id)).Select(item => new ExtlinkViewModel
            {
                Id = item.Id,
                Title = item.Title,
                UrlLink = item.UrlLink,
                Img = item.Img,
                Color = item.Color,
                NavbarId = item.NavbarId,
                IsExternal = item.IsExternal,
                Icon = item.Icon,
                Alignment = item.Alignment
            }).ToList();

            // The same groups as MenugroupIdsChild1, now carrying SortOrder. The first one, or an
            // empty view model when there are none, decides HasChild. Each group's parent menu is
            // stored in ViewData under the parent id as text, sharing keys with the location and
            // contact entries above.
            var pageMenugroups = db.Menugroups.Where(s => s.PageId == retrievedPage.Id).OrderBy(s => s.SortOrder).Select(item => new MenugroupViewModel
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
            }).ToList();

            var menuC = pageMenugroups.FirstOrDefault() ?? new MenugroupViewModel();

            ViewBag.Parent = pageMenugroups;

            foreach (var pageMenugroup in pageMenugroups)
            {
                int parentId = Convert.ToInt32(pageMenugroup.ParentId);
                var parentKey = pageMenugroup.ParentId.ToString();
                var parentMenus = db.Menugroups.Where(s => s.Id == parentId).Select(item => new MenugroupViewModel
                {
                    Id = item.Id,
                    Name = item.Name,
                    ParentId = item.ParentId,
                    Type = item.Type,
                    IsParent = item.IsParent,
                    PageId = item.PageId,
                    ExtlinkId = item.ExtlinkId,
                    PdfId = item.PdfId,
                    ModalId = item.ModalId,
                    SortOrder = item.SortOrder
                }).OrderBy(s => s.SortOrder).ToList();

                ViewData[parentKey] = parentMenus;
            }

            // With no page groups, menuC.Id has its default value, so this checks for children of
            // that id.
            var menuLists = db.Menugroups.Where(m => m.ParentId == menuC.Id).ToList();

            if (menuLists.Any())
            {
                ViewBag.HasChild = true;
            }

            // A null ShowSum is passed to the view as 0.
            ViewBag.ShowSum = retrievedPage.ShowSum == null ? 0 : retrievedPage.ShowSum; 
            // SubContent is parsed unless the page's menu group has SubHome equal to 1. Page
            // contents from the service are attached to the model only when there are any.
            if (pageMenu.SubHome != 1)
            {

                List<string> data1 = new List<string>();
                string strData = retrievedPage.SubContent?.ToString();

                ViewBag.Subcontent = retrievedPage.SubContent;
                var pageContents = pageContentsService.GetPageContentByPageId((int)id);

                if (pageContents.Any())
                {
                    retrievedPage.PageContents = pageContents;
                }

                // string.Join treats a null element as empty, so a null SubContent becomes "" and
                // the IndexOf and Split calls below still work.
                var subContent = string.Join("", new string[] { retrievedPage.SubContent });

                // Content that has <html> but no _TWC_ marker gets markers added: _ONC_ before
                // each <html>, replacing a preceding comma if there is one, and _TWC_ after each
                // </html>, with doubled _TWC_ collapsed. Example: "hdr,<html>x</html>" becomes
                // "hdr_ONC_<html>x</html>_TWC_".
                if (subContent.IndexOf("_TWC_") <= -1 &&  subContent.IndexOf("<html>") > -1)
                {
                    if (subContent.IndexOf(",<html>") > -1)
                    {
                        subContent = subContent.Replace(",<html>", "_ONC_<html>").Replace("</html>", "</html>_TWC_").Trim().Replace("_TWC__TWC_", "_TWC_");
                    }
                    else
                    {
                        subContent = subContent.Replace("<html>", "_ONC_<html>").Replace("</html>", "</html>_TWC_").Trim().Replace("_TWC__TWC_", "_TWC_");
                    }

                }


                var id1 = "";
                var content = "";
                var idCounter = 0;

                List<SubContentItem> subContentItems = new List<SubContentItem>();

                // Each non-empty piece between _TWC_ markers becomes one item. The text before
                // _ONC_ is its id, and the text after it is its content. Example:
                // "hdr_ONC_<html>x</html>" gives id "hdr" and content "<html>x</html>". A piece
                // with no _ONC_ gets empty content. The empty piece after a trailing marker is
                // skipped and not counted.
                foreach (var part in subContent.Split(new[] { "_TWC_" }, StringSplitOptions.None))
                {

                    if(part != "")
                    {

                        try
                        {
                            id1 = part.ToString().Split(new[] { "_ONC_" }, StringSplitOptions.None)[0];

                        }
                        catch (Exception)
                        {

                            id1 = "";
                            continue;
                        }

                        try
                        {
                            content = part.ToString().Split(new[] { "_ONC_" }, StringSplitOptions.None)[1];
                        }
                        catch (Exception)
                        {
                            content = "";
                        }

                        idCounter++;

                        // In pieces containing a closing script tag, the "&comma;" entity in the
                        // content is turned back into a comma.
                        if (part.Contains("</script>"))
                        {
                            content = content.ToString().Replace("&comma;", ",");
                        }

                        subContentItems.Add(new SubContentItem(idCounter, id1, content));
                    }
                }

                ViewBag.subContentItems = subContentItems;
            }

            // A two-column layout (col-sm-9) is used when ShowSum is not 0 and the page has either
            // child menus or a side-navigation group. Otherwise the content spans col-12 and the
            // side column is hidden.
            if ((retrievedPage.ShowSum != 0) && (ViewBag.HasChild == true || MenugroupIdsSubMenu.Any()))
            {
                ViewBag.Col = "col-sm-9";
                ViewBag.HideCol = false;
            }
            else
            {
                ViewBag.Col = "col-12";
                ViewBag.HideCol = true;
            }

     
            // HasChildCheck and HasNavMenu depend only on whether the page's first menu group has
            // children.
            if (!menuLists.Any())
            {
                ViewBag.HasChildCheck = 0;
                ViewBag.HasNavMenu = "col-12";
            }
            else
            {
                ViewBag.HasChildCheck = 1;
                ViewBag.HasNavMenu = "col-9";
            }

            // ViewBag.Q takes the Enb value of the menu group with Id 1.
            var QQQ = db.Menugroups.Where(s => s.Id == 1).FirstOrDefault();
            ViewBag.Q = QQQ.Enb;



            // For sub-home pages, the company logo, footer logo and favicon are replaced by the
            // rows tied to this SubHomeMain. The logo bytes are sent as base64 data URIs labelled
            // image/png. The pixel sizes computed earlier still come from the first "Company Logo"
            // row overall.
            if (pageMenu.SubHomeMain > 0)
            {



                var LOGO = db.Extlinks.Where(s => s.Title.Equals("Company Logo") && s.MenugroupId == pageMenu.SubHomeMain).FirstOrDefault();
                var logoB64 = LOGO.Img;
                var logoB64str = Convert.ToBase64String(logoB64);

                ViewBag.NewCompanyLogo = string.Format("data:image/png;base64,{0}", logoB64str);
                ViewBag.LogoId = LOGO.Id;
                ViewBag.LogoIcon = LOGO.Icon;
                ViewBag.LogoTitle = LOGO.Title; 



                var fLOGO = db.Extlinks.Where(s => s.Title.Equals("Footer Logo") && s.MenugroupId == pageMenu.SubHomeMain).FirstOrDefault();
                var flogoB64 = fLOGO.Img;
                var flogoB64str = Convert.ToBase64String(flogoB64);

                ViewBag.NewFooterLogo = string.Format("data:image/png;base64,{0}", flogoB64str);
                ViewBag.fLogoId = fLOGO.Id;
                ViewBag.fLogoIcon = fLOGO.Icon;
                ViewBag.fLogoTitle = fLOGO.Title;

                var fav = db.Extlinks.Where(s => s.Title.Equals("Favicon") && s.MenugroupId == pageMenu.SubHomeMain).FirstOrDefault();
                ViewBag.Favicon = fav.Id;



            }

            ViewBag.Chk = pageMenu.SubHomeMain;

            // The model is the page entity loaded at the start, with PageContents attached when
            // any were found.
            return View(retrievedPage);

        }
    }
}
