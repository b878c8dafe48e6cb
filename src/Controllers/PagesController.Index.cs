/*
 * Builds everything the admin page editor view needs in one request. It loads every page, menu
 * group, PDF, modal and external link into memory and projects them into view models. Named menu
 * groups (Footer, Locations, Contacts, Emails, Header) are resolved to their child items by taking
 * the first group with that name and filtering on ParentId. It then sizes the company, quick-links
 * and footer logos from their stored image bytes and percentage settings and turns the results
 * into pixel strings. Nearly all output goes through ViewBag and ViewData; only the full page list
 * is passed as the model.
 */
using pagebuilder.Model;
using pagebuilder.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing;

namespace pagebuilder.Controllers
{
    public partial class PagesController : CustomController
    {
        [Route("Index")]
        [HttpGet]
        [Authorize]
        public ActionResult Index()
        {
            ViewBag.PageEdit = true;
            ViewBag.Footer = false;
            ViewBag.Class = "admin";
            ViewBag.PagePanelActive = "active";
            //**************************************************************************************
            // Get Pages Contents
            //**************************************************************************************
            var page = db.Pages.ToList();
            // Each table is read once with ToList, so later filters and lookups in this method run
            // in memory against these lists; the footer logo query further down is the one place
            // that goes back to the database.
            var menugroup = db.Menugroups.ToList();
            var pdf = db.Pdfs.ToList();
            var modal = db.Modals.ToList();
            var extLink = db.Extlinks.ToList();
            // This full projection of every page becomes the view's model; pageSummaries below
            // carries only Id, Title, Summary, Publish, ImageId and Img.
            var pageItems = page.Select(item => new PageViewModel
            {
                Id = item.Id,
                Title = item.Title,
                Summary = item.Summary,
                ShowSum = item.ShowSum,
                Maintext = item.Maintext,
                Created = item.Created,
                MetaDescription = item.MetaDescription,
                MetaKeywords = item.MetaKeywords,
                Publish = item.Publish,
                AuthorId = item.AuthorId,
                ImageId = item.ImageId,
                NavbarId = item.NavbarId,
                SidenavId = item.SidenavId,
                Img = item.Img,
                PageUrl = item.PageUrl,
                SubContent = item.SubContent,
                menuitems = item.menuitems,
                ImgHome = item.ImgHome
            }).ToList();

            // Every menu group is sorted by SortOrder; ModalId is not copied here, unlike in the
            // Footer and Header projections below.
            var menuItems = menugroup.Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                Type = item.Type,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                SortOrder = item.SortOrder
            }).OrderBy(s => s.SortOrder).ToList();

            var pdfItems = pdf.Select(item => new PdfViewModel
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

            var exLinkItems = extLink.Select(item => new ExtlinkViewModel
            {
                Id = item.Id,
                Title = item.Title,
                UrlLink = item.UrlLink,
                Img = item.Img,
                NavbarId = item.NavbarId,
                IsExternal = item.IsExternal,
                Icon = item.Icon,
                Alignment = item.Alignment,
            }).ToList();

            var pageSummaries = page.Select(item => new PageViewModel
            {
                Id = item.Id,
                Title = item.Title,
                Summary = item.Summary,
                Publish = item.Publish,
                ImageId = item.ImageId,
                Img = item.Img,
            }).ToList();

            // modalItems is reused at the end to split each modal's Maintext into ViewData panels.
            var modalItems = modal.Select(item => new ModalViewModel
            {
                Id = item.Id,
                Title = item.Title,
                Summary = item.Summary,
                Maintext = item.Maintext,
                NavbarId = item.NavbarId,
                Img = item.Img,
                Icon = item.Icon,
            }).ToList();

            // Only the first group named Footer counts, and its Id becomes the parent filter. With
            // no such group, FooterParentId stays 0 and the child query matches groups whose
            // ParentId is 0, while groups with a null ParentId never match.
            var Footer = menugroup
                .Where(s => s.Name == "Footer")
                .Select(item => new MenugroupViewModel 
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
            if (Footer.Count > 0)
            {
                FooterParentId = Footer[0].Id;
            }

            var FooterItems = menugroup
                .Where(s => s.ParentId == FooterParentId)
                .Select(item => new MenugroupViewModel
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

            // As with Footer, only the first Locations group's Id is used, as the parent for
            // LocationsItems, or 0 when there is none.
            var Locations = menugroup
                .Where(s => s.Name == "Locations")
                .Select(item => new MenugroupViewModel
                {
                    Id = item.Id,
                    Name = item.Name,
                    PageId = item.PageId,
                    ParentId = item.ParentId,
                    IsParent = item.IsParent,
                    ModalId = item.ModalId,
                }).OrderBy(s => s.SortOrder).ToList();

            int FooterLocationId = 0;
            if (Locations.Count > 0)
            {
                FooterLocationId = Locations[0].Id;
            }

            // Location children are left in query order; unlike Contacts, they are not sorted by
            // SortOrder.
            var LocationsItems = menugroup
                .Where(s => s.ParentId == FooterLocationId)
                .Select(item => new MenugroupViewModel
                {
                    Id = item.Id,
                    Name = item.Name,
                    PageId = item.PageId,
                    ParentId = item.ParentId,
                    IsParent = item.IsParent,
                    ModalId = item.ModalId
                }).ToList();

            // For each location child, the linked modal's fields, including Hours, Phone, Email
            // and Google, are stored in ViewData under the child's Id as a string. For example,
            // child 42 with ModalId 7 puts a one-item list for modal 7 in ViewData under the key
            // 42. Convert.ToInt32 turns a null ModalId into 0, which yields an empty list unless a
            // modal has Id 0.
            foreach (var menuItem in LocationsItems)
            {
                int itemId = Convert.ToInt32(menuItem.ModalId);
                string menuName = menuItem.Id.ToString();
                var LocationDetails = modal
                    .Where(s => s.Id == itemId)
                    .Select(item => new ModalViewModel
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
                        Icon = item.Icon,
                    }).ToList();

                ViewData[menuName] = LocationDetails;
            }

            // Contacts also requires Type 4, so a group named Contacts with any other type is
            // ignored.
            List<MenugroupViewModel> Contacts = menugroup
                .Where(s => s.Name == "Contacts" && s.Type == 4)
                .Select(item => new MenugroupViewModel
                {
                    Id = item.Id,
                    Name = item.Name,
                    PageId = item.PageId,
                    ParentId = item.ParentId,
                    IsParent = item.IsParent,
                    ModalId = item.ModalId
                }).OrderBy(s => s.SortOrder).ToList();

            int FooterContactId = 0;
            if (Contacts.Count > 0)
            {
                FooterContactId = Contacts[0].Id;
            }

            List<MenugroupViewModel> ContactsItems = menugroup
                .Where(s => s.ParentId == FooterContactId)
                .Select(item => new MenugroupViewModel
                {
                    Id = item.Id,
                    Name = item.Name,
                    PageId = item.PageId,
                    ParentId = item.ParentId,
                    IsParent = item.IsParent,
                    ModalId = item.ModalId,
                    SortOrder = item.SortOrder
                }).OrderBy(s => s.SortOrder).ToList();

            // Same lookup as the location loop, written into the same ViewData key space keyed by
            // menu-group Id.
            foreach (var menuItem in ContactsItems)
            {
                int itemId = Convert.ToInt32(menuItem.ModalId);
                string menuName = menuItem.Id.ToString();
                var ContactDetails = modal
                    .Where(s => s.Id == itemId)
                    .Select(item => new ModalViewModel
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
                        Icon = item.Icon,
                    }).ToList();

                ViewData[menuName] = ContactDetails;
            }

            //**************************************************************************************
            //  Emails
            //**************************************************************************************
            var Emails = menugroup
                .Where(s => s.Name == "Emails")
                .Select(item => new MenugroupViewModel
                {
                    Id = item.Id,
                    Name = item.Name,
                    PageId = item.PageId,
                    ParentId = item.ParentId,
                    IsParent = item.IsParent,
                    ModalId = item.ModalId
                }).OrderBy(s => s.SortOrder).ToList();

            // Unlike Footer, Header, Locations and Contacts, Emails resolves to the first group's
            // ModalId rather than its Id, and that modal is looked up directly. A null ModalId or
            // a missing Emails group gives 0.
            int FooterEmailId = 0;
            if (Emails.Count > 0)
            {
                FooterEmailId = Emails[0].ModalId ?? 0;
            }

            var EmailItems = modal
                .Where(s => s.Id == FooterEmailId)
                .Select(item => new ModalViewModel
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
                    Icon = item.Icon,
                }).ToList();

            //**************************************************************************************
            //  Headers
            //**************************************************************************************
            var Header = menugroup
                .Where(s => s.Name == "Header")
                .Select(item => new MenugroupViewModel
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

            // Header resolution mirrors Footer: the first Header group's Id, or 0 when there is
            // none.
            int HeaderParentId = 0;
            if (Header.Count > 0)
            {
                HeaderParentId = Header[0].Id;
            }

            var HeaderItems = menugroup
                .Where(s => s.ParentId == HeaderParentId)
                .Select(item => new MenugroupViewModel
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

            //**************************************************************************************
            // Get Company Logo
            //**************************************************************************************
            var banner = extLink.Select(s => new
            {
                s.Title,
                s.Img,
                s.ImagePercentage,
                s.Alignment
            }).Where(s => s.Title == "Company Logo").First();
            // The First call above requires an extlink titled Company Logo and throws without one.
            // A null ImagePercentage makes Value throw InvalidOperationException, which the catch
            // turns into the 100 percent default; the quick-links and footer logos below follow
            // the same pattern.
            int logoPercentage;
            try { logoPercentage = banner.ImagePercentage.Value; }
            catch (Exception) { logoPercentage = 100; }

            var ql = extLink.Select(s => new
            {
                s.Title,
                s.Img,
                s.ImagePercentage
            }).Where(s => s.Title == "Quick Links Logo").First();
            int qlPercentage;
            try { qlPercentage = ql.ImagePercentage.Value; }
            catch (Exception) { qlPercentage = 100; }

            // This lookup runs against the database rather than the in-memory extLink list. It
            // also reads BannerColor, which defaults to #000000 when null.
            var footer = db.Extlinks.Select(s => new
            {
                s.Title,
                s.Img,
                s.ImagePercentage,
                s.BannerColor,
            }).Where(s => s.Title == "Footer Logo").First();
            int footerPercentage;
            try { footerPercentage = footer.ImagePercentage.Value; }
            catch (Exception) { footerPercentage = 100; }
            string BannerColor;
            try { BannerColor = footer.BannerColor ?? "#000000"; }
            catch (Exception) { BannerColor = "#000000"; }


            //**************************************************************************************
            // Get Company Logo Size
            //**************************************************************************************
            double targetH = 425, targetL = 300, refH = 170, compLogoW, compLogoH, compLogoL, compLogoHt;
            // The source pixel size is kept twice: W and H are overwritten by the fitted size
            // below, while L and Ht keep the decoded dimensions for the ratio and for
            // CompLogoWActual and CompLogoHActual. A null Img or bytes that are not a readable
            // image land in the catch, leaving all four at 0, which then takes the square branch.
            try
            {
                var imgCompLogo = new MemoryStream(banner.Img);
                var imgSrcCompLogo = Image.FromStream(imgCompLogo);
                compLogoW = imgSrcCompLogo.Width;
                compLogoH = imgSrcCompLogo.Height;
                compLogoL = imgSrcCompLogo.Width;
                compLogoHt = imgSrcCompLogo.Height;
            }
            catch
            {
                compLogoW = 0;
                compLogoH = 0;
                compLogoL = 0;
                compLogoHt = 0;
            }

            // The logo is fitted by orientation. A wider image gets width 425 and a proportional
            // height, a taller one gets height 300 and a proportional width, and equal sides give
            // a fixed 170 by 170. For example, 850x340 becomes 425 by 170, 200x400 becomes 150 by
            // 300, and a failed decode (0 by 0) becomes 170 by 170.
            if (compLogoW > compLogoH)
            {
                //Landscape
                compLogoW = targetH;
                // compLogoL cannot be zero here: this branch needs width greater than height, so
                // the width is positive.
                compLogoH = (targetH / compLogoL) * compLogoHt;
            }
            else if (compLogoW < compLogoH)
            {
                //Protrait
                compLogoW = (targetL / compLogoHt) * compLogoL;
                compLogoH = targetL;
            }
            else
            {
                //Square
                compLogoW = refH;
                compLogoH = refH;
            }

            // Two scales come from the same percentage: the full size uses percent/100 and the
            // mini size uses percent/141.6666, about 0.706 of the full size. At 100 percent, a 425
            // by 170 logo stays 425 by 170 and becomes about 300 by 120 in mini form.
            double gwCompLogoPercentage = logoPercentage / 100.0;
            double gCompLogoPercentage = logoPercentage / 141.6666;
            double compLogoScaledW = compLogoW * gwCompLogoPercentage;
            double compLogoScaledH = compLogoH * gwCompLogoPercentage;

            double compLogoScaledWmini = compLogoW * gCompLogoPercentage;
            double compLogoScaledHmini = compLogoH * gCompLogoPercentage;



            // The doubles are concatenated with no rounding, so fractional results are written
            // with all their digits before px.
            string compLogoWidth = compLogoScaledW + "px";
            string compLogoHeight = compLogoScaledH + "px";

            string compLogoWidthMini = compLogoScaledWmini + "px";
            string compLogoHeightMini = compLogoScaledHmini + "px";

            // TopOffset centres the scaled logo in a 170-pixel band and adds 10, so a 170-high
            // logo gets 10px and a 120-high one gets 35px. TopOffsetMini bottom-aligns the mini
            // logo in 120 pixels plus 10, and TopOffsetMiniMid centres it there; a 120-high mini
            // logo gives 10px for both.
            string TopOffset = ((refH - compLogoScaledH) / 2 + 10).ToString() + "px";
            string TopOffsetMini = (120 - compLogoScaledHmini + 10).ToString() + "px";
            string TopOffsetMiniMid = ((120 - compLogoScaledHmini) / 2 + 10).ToString() + "px";

            //**************************************************************************************
            // Get Side Nav Logo Size
            //**************************************************************************************
            double targetSideNavLogoW = 270, targetSideNavLogoH = 120, refSideNavLogo = 90, sideNavLogoW, sideNavLogoH, sideNavLogoL, sideNavLogoHt;
            // Same decode and zero fallback as the company logo, using the Quick Links Logo bytes.
            try
            {
                var imgQuicLk = new MemoryStream(ql.Img);
                var imgSrcQuickLinks = Image.FromStream(imgQuicLk);
                sideNavLogoW = imgSrcQuickLinks.Width;
                sideNavLogoH = imgSrcQuickLinks.Height;
                sideNavLogoL = imgSrcQuickLinks.Width;
                sideNavLogoHt = imgSrcQuickLinks.Height;
            }
            catch
            {
                sideNavLogoW = 0;
                sideNavLogoH = 0;
                sideNavLogoL = 0;
                sideNavLogoHt = 0;
            }

            // The quick-links fit uses width 270 for landscape, height 120 for portrait, and 90 by
            // 90 for square, which is also the result of a failed decode. For example, 540x180
            // becomes 270 by 90, and qlPercentage then scales both sides, so 50 percent gives 135
            // by 45.
            if (sideNavLogoW > sideNavLogoH)
            {
                //Landscape
                sideNavLogoW = targetSideNavLogoW;
                sideNavLogoH = (targetSideNavLogoW / sideNavLogoL) * sideNavLogoHt;
            }
            else if (sideNavLogoW < sideNavLogoH)
            {
                //Protrait
                sideNavLogoW = (targetSideNavLogoH / sideNavLogoHt) * sideNavLogoL;
                sideNavLogoH = targetSideNavLogoH;
            }
            else
            {
                //Square
                sideNavLogoW = refSideNavLogo;
                sideNavLogoH = refSideNavLogo;
            }

            // Only the percent/100 scale applies here; the quick-links logo has no mini variant.
            double sgwPercentage = qlPercentage / 100.0;
            double sideNavLogoWA = (sideNavLogoW * sgwPercentage);
            double sideNavLogoHA = (sideNavLogoH * sgwPercentage);

            string sideNavLogoW1 = sideNavLogoWA + "px";
            string sideNavLogoH1 = sideNavLogoHA + "px";

            string sideNavTopOffsetSideBar1, sideNavTopOffsetSideBar2, sideNavTopOffsetSideBar3;
            // The side bar offsets branch on the company logo's Alignment, not the quick-links
            // logo's. Each one starts from 45 minus half the scaled height, which centres the logo
            // in 90 pixels. For a 90-high logo that base is 0, so alignment other than 2 gives 52,
            // 27 and 100px, and alignment 2 gives 52, 72 and 72px.
            if (banner.Alignment != 2)
            {
                sideNavTopOffsetSideBar1 = (52 + (45 - sideNavLogoHA / 2)).ToString() + "px";

                sideNavTopOffsetSideBar2 = (27 + (45 - sideNavLogoHA / 2)).ToString() + "px";
                sideNavTopOffsetSideBar3 = (100 + (45 - sideNavLogoHA / 2)).ToString() + "px";
            }
            else
            {
                sideNavTopOffsetSideBar1 = (52 + (45 - sideNavLogoHA / 2)).ToString() + "px";

                sideNavTopOffsetSideBar2 = (72 + (45 - sideNavLogoHA / 2)).ToString() + "px";
                sideNavTopOffsetSideBar3 = (72 + (45 - sideNavLogoHA / 2)).ToString() + "px";
            }

            // The side-nav offset is the bare centring value with no band offset, so it goes
            // negative when the scaled logo is taller than 90 pixels, for example -15px at 120.
            string sideNavTopOffsetSideNav = (45 - sideNavLogoHA / 2).ToString() + "px";

            //**************************************************************************************
            // Footer Logo Size
            //**************************************************************************************
            double footerBaseWidthHeight = 70;
            // The footer logo is square: 70 pixels times footerPercentage/100, vertically centred
            // in 60 pixels. At 100 percent that gives 70px with a -5px offset; at 50 percent it
            // gives 35px with a 12.5px offset.
            double footerLWidthHeight = footerPercentage / 100.0;
            double footerBaseWidthHeightA = (footerBaseWidthHeight * footerLWidthHeight);
            string footerTopOffset = ((60 - footerBaseWidthHeightA) / 2).ToString() + "px";
            string footerLogoWidthHeight = footerBaseWidthHeightA.ToString() + "px";

            // ViewBag keys are matched by name when the view renders, so renaming one here needs
            // the same change in the view.
            ViewBag.MenuFooter = Footer;
            ViewBag.MenuFooterItems = FooterItems;
            ViewBag.ModalItems = modalItems;
            ViewBag.SubMenus = menuItems;
            ViewBag.PdfItems = pdfItems;
            ViewBag.ExLinkItems = exLinkItems;
            ViewBag.PageItems = pageSummaries;
            ViewBag.Location = LocationsItems;
            ViewBag.Contact = ContactsItems;
            ViewBag.MenuHeaderItems = HeaderItems;
            var icon = extLink
                .Where(s => s.Title == "Favicon").FirstOrDefault();

            // An extlink titled Favicon must exist; only its Id reaches the view, not its image.
            ViewBag.Favicon = icon.Id;
            var companyLogo = extLink
                .Where(s => s.Title == "Company Logo").FirstOrDefault();
            // Convert.ToInt32 turns a null ImagePercentage into 0, unlike the 100 default used
            // above, so such a logo falls into the smallest band. The bands are: 70 and up gives
            // 28% and 25, 65 to 69 gives 23% and 20, and anything lower gives 18% and 15.
            int imgSize = Convert.ToInt32(companyLogo.ImagePercentage);
            if (imgSize >= 70)
            {
                ViewBag.lpercent = "28%";
                ViewBag.lp = 25;
            }
            else if (imgSize >= 65 && imgSize < 70)
            {
                ViewBag.lpercent = "23%";
                ViewBag.lp = 20;
            }
            else
            {
                ViewBag.lp = 15;
                ViewBag.lpercent = "18%";
            }
            ViewBag.ExLinkBanner = BannerColor;
            ViewBag.ExLinkCompLogoPer = logoPercentage;
            ViewBag.ExLinkSideNavLogoPer = qlPercentage;
            ViewBag.ExLinkFooterLogoPer = footerPercentage;
            // The actual values are the decoded source dimensions, or 0 when decoding failed.
            ViewBag.CompLogoWActual = compLogoL;
            ViewBag.CompLogoHActual = compLogoHt;
            ViewBag.CompLogoWidth = compLogoScaledW;
            ViewBag.CompLogoHeight = compLogoScaledH;
            ViewBag.CompLogoWidthMini = compLogoScaledWmini;
            ViewBag.CompLogoHeightMini = compLogoScaledHmini;

            ViewBag.CompLogoWidthStr = compLogoWidth;
            ViewBag.CompLogoHeightStr = compLogoHeight;
            ViewBag.CompLogoWidthMiniStr = compLogoWidthMini;
            ViewBag.CompLogoHeightMiniStr = compLogoHeightMini;
            ViewBag.CompTopOffset = TopOffset;
            ViewBag.CompTopOffsetMini = TopOffsetMini;
            ViewBag.CompTopOffsetMiniMid = TopOffsetMiniMid;

            ViewBag.SideNavLogoWStr = sideNavLogoW1;
            ViewBag.SideNavLogoHStr = sideNavLogoH1;
            ViewBag.SideNavLogoWidth = sideNavLogoWA;
            ViewBag.SideNavLogoHeight = sideNavLogoHA;
            ViewBag.SideNavTopOffsetSideBar1 = sideNavTopOffsetSideBar1;
            ViewBag.SideNavTopOffsetSideBar2 = sideNavTopOffsetSideBar2;
            ViewBag.SideNavTopOffsetSideBar3 = sideNavTopOffsetSideBar3;
            ViewBag.SideNavTopOffsetSideNav = sideNavTopOffsetSideNav;
            ViewBag.FooterLogoWidthHeightStr = footerLogoWidthHeight;
            ViewBag.FooterLogoWidthHeight = footerBaseWidthHeightA;
            ViewBag.FooterTopOffset = footerTopOffset;
            ViewBag.LogoAlign = companyLogo.Alignment;

            // EmailItems holds the modals whose Id equals FooterEmailId. If there are none, no
            // Email keys are set; with more than one, each pass overwrites the previous pass's
            // values.
            foreach (var item in EmailItems)
            {
                if (item.Email != null)
                {
                    var email1 = new List<string>();
                    var email2 = new List<string>();
                    var email3 = new List<string>();
                    var email4 = new List<string>();
                    var email5 = new List<string>();
                    var email6 = new List<string>();

                    var Sysemail = new List<string>();
                    var myEmail = item.Email.ToString();
                    // Addresses are split on commas and trimmed. Any entry containing sys_ goes to
                    // Sysemail. The rest are bucketed by their position in the original list,
                    // three per bucket, so sys_ entries still use up positions and positions 18
                    // and beyond are dropped. For example, a, sys_b, c, d gives Email1 [a, c],
                    // Email2 [d] and Sysemail [sys_b].
                    string[] myEmails = myEmail.Split(',');
                    for (var i = 0; i < myEmails.Length; i++)
                    {
                        if (myEmails[i].Trim().Contains("sys_"))
                        {
                            Sysemail.Add(myEmails[i].Trim());
                        }
                        else
                        {
                            if (i == 0 || i == 1 || i == 2)
                            {
                                email1.Add(myEmails[i].Trim());
                            }
                            if (i == 3 || i == 4 || i == 5)
                            {
                                email2.Add(myEmails[i].Trim());
                            }
                            if (i == 6 || i == 7 || i == 8)
                            {
                                email3.Add(myEmails[i].Trim());
                            }
                            if (i == 9 || i == 10 || i == 11)
                            {
                                email4.Add(myEmails[i].Trim());
                            }
                            if (i == 12 || i == 13 || i == 14)
                            {
                                email5.Add(myEmails[i].Trim());
                            }
                            if (i == 15 || i == 16 || i == 17)
                            {
                                email6.Add(myEmails[i].Trim());
                            }
                        }
                    }
                    ViewBag.Email1 = email1;
                    ViewBag.Email2 = email2;
                    ViewBag.Email3 = email3;
                    ViewBag.Email4 = email4;
                    ViewBag.Email5 = email5;
                    ViewBag.Email6 = email6;
                    ViewBag.Sysemail = Sysemail;
                }
                else
                {
                    // A null Email field sets all seven keys to null, so the view sees null rather
                    // than empty lists.
                    ViewBag.Email1 = null;
                    ViewBag.Email2 = null;
                    ViewBag.Email3 = null;
                    ViewBag.Email4 = null;
                    ViewBag.Email5 = null;
                    ViewBag.Email6 = null;
                    ViewBag.Sysemail = null;
                }
            }

            // Each modal with a non-null Maintext is split on commas into trimmed parts, stored
            // under the ViewData key Modal plus its Id (Modal7 for modal 7). Modals with a null
            // Maintext get no key.
            foreach (var item in modalItems)
            {
                if (item.Maintext != null)
                {
                    var ModalPanel = new List<string>();
                    var myModalPanel = item.Maintext.ToString();
                    string[] myModalPanels = myModalPanel.Split(',');
                    for (var i = 0; i < myModalPanels.Length; i++)
                    {
                        ModalPanel.Add(myModalPanels[i].Trim());
                    }
                    ViewData["Modal" + item.Id] = ModalPanel;
                }
            }
            // Only the full page projection is the model; everything else reached the view through
            // ViewBag and ViewData above.
            return View(pageItems);
        }
    }
}
