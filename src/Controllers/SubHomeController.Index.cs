/*
 * Builds everything the sub-home view needs for one id and hands it over through ViewBag and
 * ViewData, with no model passed to View(). After a maintenance check and a fixed side menu, it
 * resolves the menugroup whose PageId equals id and walks its named children ("Header", "Quick
 * Links", "Homepage Tiles" and others) to collect menu entries. It then batch-loads the pages,
 * PDFs, external links and modals those entries reference by id. Next it sizes the company,
 * side-nav and footer logos from their stored image bytes and configured percentages, and splits
 * modal and email text into lists. The result is cached on the server per id.
 */
using pagebuilder.Model;
using pagebuilder.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Web.UI;

namespace pagebuilder.Controllers
{
    public partial class SubHomeController : Controller
    {
        // GET: SubHome
        [OutputCache(Duration = 28800, VaryByParam = "id", Location = OutputCacheLocation.Server)]
        public ActionResult Index(int? id)
        {
            // These flags and the "home" class are fixed for this action and read by the layout;
            // the side navigation is turned off here whatever the data says.
            ViewBag.Footer = true;
            ViewBag.Header = true;
            ViewBag.Sidenav = false;

            ViewBag.Class = "home";

            // Maintenance state is read from the first row of Users, and the redirect happens
            // before any menu data is loaded.
            var maintenanceMode = db.Users.FirstOrDefault();
            if (maintenanceMode.IsOnMaintenanceMode) return RedirectToAction("Index", "Maintenance");

            // The side menu is the set of menugroups whose ParentId is the fixed value 16,
            // whatever id is. The projection runs before the OrderBy, so the sort uses the
            // SortOrder copied into the view model.
            var menu = db.Menugroups.Where(d => d.ParentId == 16).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent =item.IsParent,
                Type = item.Type,
                ExtlinkId = item.ExtlinkId,
                PdfId = item.PdfId,
                SortOrder = item.SortOrder,
                ModalId = item.ModalId

            }).OrderBy(s => s.SortOrder).ToList();
            ViewBag.SubMenu4 = menu;

            // The three id sets come from the menu just loaded and act as filters for the page,
            // PDF and external-link queries that follow.
            var pageIdsForMenu1 = menuGroupsBusinessService.CreateHashsetForMenugroupPageIds(menu);
            var extLinkIdsForMenu1 = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(menu);
            var pdfIdsForMenu1 = menuGroupsBusinessService.CreateHashsetForMenugroupPdfIds(menu);

            // Copying into a local HashSet<int> lets the Contains in the query below become an IN
            // list, so only the referenced pages are fetched. An empty set gives an empty
            // PageItems2.
            HashSet<int> pageIdsForQuery2 = new HashSet<int>();
            pageIdsForQuery2.UnionWith(pageIdsForMenu1);

            var pageItems2 = (from page in db.Pages
                              where pageIdsForQuery2.Contains(page.Id)
                              select new PageViewModel
                              {
                                  Id = page.Id,
                                  Title = page.Title,
                                  Summary = page.Summary,
                                  Publish = page.Publish,
                                  ImageId = page.ImageId,
                                  Img = page.Img
                              }).ToList();

            ViewBag.PageItems2 = pageItems2;

            // The PDF ids of the side menu go through the same pattern: copy into a local set,
            // then filter the Pdfs table with Contains.
            HashSet<int> pdfIdsForQuery2 = new HashSet<int>();
            pdfIdsForQuery2.UnionWith(pdfIdsForMenu1);

            var pdfItems2 = (from pdf2 in db.Pdfs
                             where pdfIdsForQuery2.Contains(pdf2.Id)
                             select new PdfViewModel
                             {
                                 Id = pdf2.Id,
                                 Title = pdf2.Title,
                                 Summary = pdf2.Summary,
                                 Publish = pdf2.Publish,
                                 Img = pdf2.Img,
                                 FileName = pdf2.FileName,
                                 NavbarId = pdf2.NavbarId,
                                 IsExternal = pdf2.IsExternal,
                                 ExLink = pdf2.ExLink
                             }).ToList();
            ViewBag.PdfItems2 = pdfItems2;

            // The external links referenced by the side menu are loaded the same way and exposed
            // as ExLinkItems2.
            HashSet<int> extLinkIdsForQuery2 = new HashSet<int>();
            extLinkIdsForQuery2.UnionWith(extLinkIdsForMenu1);

            var extLinkItems2 = db.Extlinks.Where(ext => extLinkIdsForQuery2.Contains(ext.Id)).Select(item => new ExtlinkViewModel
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
            ViewBag.ExLinkItems2 = extLinkItems2;

            // The sub-home root is the first menugroup whose PageId matches id. The query runs
            // before the null check on the next line, and either a null id or no match ends the
            // request with 404.
            var subHomeMenugroup = db.Menugroups.Where(s => s.PageId == id).FirstOrDefault();
            if (id == null || subHomeMenugroup == null) return HttpNotFound();
            // When the sub-home has no "Homepage Tiles" child, homepageTilesId falls back to 0,
            // and the tile query further down then filters on ParentId == 0.
            var homepageTilesMenugroup = db.Menugroups.Where(s => s.ParentId == subHomeMenugroup.Id && s.Name == "Homepage Tiles").FirstOrDefault();
            int homepageTilesId = homepageTilesMenugroup?.Id ?? 0;

            // Every header-related lookup below hangs off this "Header" child of the sub-home
            // root. A sub-home without one returns 404 before any logo or footer work starts.
            var menuHeader = db.Menugroups.Where(s => s.Name == "Header" && s.ParentId == subHomeMenugroup.Id).
                                              Select(item => new MenugroupViewModel
                                              {
                                                  Id = item.Id,
                                                  Name = item.Name,
                                                  PageId = item.PageId,
                                                  ParentId = item.ParentId,
                                                  IsParent= item.IsParent,
                                                  Type = item.Type,
                                                  ExtlinkId = item.ExtlinkId,
                                                  PdfId = item.PdfId,
                                                  ModalId = item.ModalId,
                                                  SubHome = item.SubHome
                                              }).FirstOrDefault();
            if (menuHeader == null) return HttpNotFound();

            var HeaderParentId = Convert.ToInt32(menuHeader.Id);

            // company_logo is the first child of the header in store order, not by name.
            // menuHeaderItems then gathers the children of both the header and that first child,
            // sorted by SortOrder. Its only use below is to feed header external-link ids into
            // extLinksIdsForQuery.
            var company_logo = db.Menugroups.Where(t => t.ParentId == HeaderParentId).FirstOrDefault();
            var menuHeaderItems = db.Menugroups.Where(s => s.ParentId == HeaderParentId || s.ParentId == company_logo.Id).OrderBy(s => s.SortOrder).
                                     Select(item => new MenugroupViewModel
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

            // This lookup finds the header child named exactly "Company Logo". The "Quick Links
            // Logo" entries under it are the list the view receives as MenuHeaderItems.
            var companyLogoMenugroup = db.Menugroups.Where(t => t.ParentId == HeaderParentId && t.Name == "Company Logo").FirstOrDefault();
            var quickLinksLogoMenugroups = db.Menugroups.Where(s =>  s.Name == "Quick Links Logo" && s.ParentId == companyLogoMenugroup.Id).
                               Select(item => new MenugroupViewModel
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

            // The sub-home's "Quick Links" child supplies two things: its direct children become
            // SubMenus2, and its Id is passed to GetQuicklinksMenugroupsSubHome for the SubMenus
            // list.
            var quickLinksMenugroup = db.Menugroups.Where(s => s.ParentId == subHomeMenugroup.Id && s.Name == "Quick Links").FirstOrDefault();
            var quickLinksItems = db.Menugroups.Where(s => s.ParentId == quickLinksMenugroup.Id).
                               Select(item => new MenugroupViewModel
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

            var headerIconsMenugroups = db.Menugroups.Where(s => s.ParentId == HeaderParentId && s.Name == "Header Icons").OrderBy(s => s.SortOrder).
                                Select(item => new MenugroupViewModel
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
            int headerIconMenugroupParentId = 0;
            if (headerIconsMenugroups.Count > 0)
            {
                headerIconMenugroupParentId = headerIconsMenugroups[0].Id;
            }

            // The same "Header Icons" group is looked up again as an entity so that its Id can
            // filter its children, which are sorted by SortOrder.
            var headerIconsMenugroup = db.Menugroups.Where(m => m.Name == "Header Icons" && m.ParentId == HeaderParentId).FirstOrDefault();
            var headerIconsItems = db.Menugroups.Where(menuHeaderIconsMenugroup => menuHeaderIconsMenugroup.ParentId == headerIconsMenugroup.Id).OrderBy(s => s.SortOrder).
                                     Select(item => new MenugroupViewModel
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

            // The icons' external links are loaded in one batch. The loop below then slices that
            // batch per icon instead of querying once per icon.
            var headerIconsMenugroupExtLinkIds = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(headerIconsItems);

            var headerIconsExtLinks = db.Extlinks.Where(extLink => headerIconsMenugroupExtLinkIds.Contains(extLink.Id)).Select(item => new ExtlinkViewModel
            {
                Id = item.Id,
                Title = item.Title,
                UrlLink = item.UrlLink,
                Img = item.Img,
                NavbarId = item.NavbarId,
                IsExternal= item.IsExternal,
                Icon = item.Icon,
                Alignment= item.Alignment
            }).ToList();

            // Each icon gets the list of external links whose Id equals its ExtlinkId, stored in
            // ViewData under the icon's menugroup Id as a string. The location and contact loops
            // further down use the same key scheme with their own menugroup ids.
            foreach (var menugroupViewModel in headerIconsItems)
            {
                var extlinks=headerIconsExtLinks.Where(extlinkViewModel => extlinkViewModel.Id == menugroupViewModel.ExtlinkId).ToList();
                ViewData[menugroupViewModel.Id.ToString()] = extlinks;
            }

            List<MenugroupViewModel> firstHeaderIcons = new List<MenugroupViewModel>();
            // Only the first child of the header icons group is taken. If the group has no
            // children, firstHeaderIcons still receives one element, and that element is null.
            var firstHeaderIcon = db.Menugroups.Where(s => s.ParentId == headerIconsMenugroup.Id ).
                               Select(item => new MenugroupViewModel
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
                               }).FirstOrDefault();
            firstHeaderIcons.Add(firstHeaderIcon);

            // SubMenus is built in a fixed order: the quick-links entries, then the hero image
            // group, then the menugroups that point at home-tile modals, then their children. The
            // view receives the entries in that order.
            List<MenugroupViewModel> subMenus = new List<MenugroupViewModel>();

            var quicklinksMenugroups = menuGroupsBusinessService.GetQuicklinksMenugroupsSubHome(quickLinksMenugroup.Id);
            subMenus.AddRange(quicklinksMenugroups);

            // FirstOrDefault here can return null, and that null is added to subMenus as it is.
            var heroImageMenugroup = db.Menugroups.Where(s => s.Name == "Hero Image" && s.ParentId == HeaderParentId).
                               Select(item => new MenugroupViewModel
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
                               }).FirstOrDefault();
            subMenus.Add(heroImageMenugroup);

            // Home tiles are the enabled children (Enb == 1) of the tiles group, in SortOrder.
            // They drive the modal, page, PDF and external-link id sets below.
            var homeItemsMenugroups = db.Menugroups.Where(s => s.ParentId == homepageTilesId && s.Enb == 1).OrderBy(s => s.SortOrder).
                              Select(item => new MenugroupViewModel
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

            // Only modals referenced by home tiles are loaded here. The same list is exposed as
            // ModalItems, and its Maintext is split into ViewData["Modal" + id] near the end.
            var modalIdsForMenu4 = menuGroupsBusinessService.CreateHashsetForMenugroupModalIds(homeItemsMenugroups);
            var modals = db.Modals.Where(modal => modalIdsForMenu4.Contains(modal.Id)).Select(item => new ModalViewModel
            {
                Id = item.Id,
                Title = item.Title,
                Summary = item.Summary,
                Maintext = item.Maintext,
                NavbarId = item.NavbarId,
                Img = item.Img,
                Icon = item.Icon
            }).ToList();
            var modalIds = modals.Select(modal => modal.Id).ToHashSet();
            // This query searches the whole Menugroups table for entries whose ModalId is one of
            // the loaded modals, not only the tile entries, so menugroups elsewhere that share a
            // modal are included too.
            var menugroupsWithHomeModals = db.Menugroups.Where(menugroup => modalIds.Contains(menugroup.ModalId.Value)).Select(menugroup => new MenugroupViewModel
                        {
                            Id = menugroup.Id,
                            Name = menugroup.Name,
                            PageId = menugroup.PageId,
                            ParentId = menugroup.ParentId,
                            IsParent = menugroup.IsParent,
                            Type = menugroup.Type,
                            ExtlinkId = menugroup.ExtlinkId,
                            PdfId = menugroup.PdfId,
                            ModalId = menugroup.ModalId
                        }).ToList();
            subMenus.AddRange(menugroupsWithHomeModals);

            // The children of those modal-linked menugroups are gathered in one query through
            // their parent ids and sorted by SortOrder before being appended to subMenus.
            var modalSubmenuGroupsIds = menugroupsWithHomeModals.Select(menugroup => menugroup.Id).ToHashSet();
            var modalSubmenuGroups = db.Menugroups.Where(menugroup => modalSubmenuGroupsIds.Contains(menugroup.ParentId.Value)).OrderBy(x => x.SortOrder).Select(menugroup => new MenugroupViewModel
            {
                Id = menugroup.Id,
                Name = menugroup.Name,
                PageId = menugroup.PageId,
                ParentId = menugroup.ParentId,
                IsParent = menugroup.IsParent,
                Type = menugroup.Type,
                ExtlinkId = menugroup.ExtlinkId,
                PdfId = menugroup.PdfId,
                ModalId = menugroup.ModalId
            }).ToList();
            subMenus.AddRange(modalSubmenuGroups);

            // PageItems covers pages referenced by three sources: the tiles, the modal submenu
            // children and the quick-links entries. Union removes duplicates, so a page referenced
            // from several places is fetched once.
            var pageIdsForMenu4 = menuGroupsBusinessService.CreateHashsetForMenugroupPageIds(homeItemsMenugroups);
            var pageIdsForMenu2 = menuGroupsBusinessService.CreateHashsetForMenugroupPageIds(modalSubmenuGroups);
            var pageIdsForMenu5 = menuGroupsBusinessService.CreateHashsetForMenugroupPageIds(quicklinksMenugroups);
            HashSet<int> pageIdsForQuery = new HashSet<int>();
            pageIdsForQuery.UnionWith(pageIdsForMenu4);
            pageIdsForQuery.UnionWith(pageIdsForMenu2);
            pageIdsForQuery.UnionWith(pageIdsForMenu5);

            var pageItems = (from page1 in db.Pages
                             where pageIdsForQuery.Contains(page1.Id)
                             select new PageViewModel
                             {
                                 Id = page1.Id,
                                 Title = page1.Title,
                                 Summary = page1.Summary,
                                 Publish = page1.Publish,
                                 ImageId = page1.ImageId,
                                 Img = page1.Img,
                                 Icon = page1.Icon
                             }).ToList();
            ViewBag.PageItems = pageItems;

            HashSet<int> pdfIdsForQuery = new HashSet<int>();
            var pdfIdsForMenu4 = menuGroupsBusinessService.CreateHashsetForMenugroupPdfIds(homeItemsMenugroups);
            var pdfIdsForMenu2 = menuGroupsBusinessService.CreateHashsetForMenugroupPdfIds(modalSubmenuGroups);
            var pdfIdsForMenu5 = menuGroupsBusinessService.CreateHashsetForMenugroupPdfIds(quicklinksMenugroups);

            pdfIdsForQuery.UnionWith(pdfIdsForMenu4);
            pdfIdsForQuery.UnionWith(pdfIdsForMenu2);
            pdfIdsForQuery.UnionWith(pdfIdsForMenu5);

            var pdfItems = (from pdf in db.Pdfs
                            select new PdfViewModel
                            {
                                Id = pdf.Id,
                                Title = pdf.Title,
                                Summary=pdf.Summary,
                                Publish = pdf.Publish,
                                Img = pdf.Img,
                                FileName = pdf.FileName,
                                NavbarId = pdf.NavbarId,
                                IsExternal=pdf.IsExternal,
                                ExLink=pdf.ExLink
                            }).ToList();

            // The external-link set is the widest one: tiles, modal submenu children, header
            // items, quick links and header icons. Unlike the smaller link queries, this one also
            // projects Color and BannerColor.
            var extLinkIdsForMenu4 = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(homeItemsMenugroups);
            var extLinkIdsForMenu2 = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(modalSubmenuGroups);
            var extLinkIdsForHeader = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(menuHeaderItems);
            var extLinkIdsForMenu5 = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(quicklinksMenugroups);
            var extLinkIdsForHeaderIcons = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(headerIconsItems);
            HashSet<int> extLinksIdsForQuery = new HashSet<int>();
            extLinksIdsForQuery.UnionWith(extLinkIdsForMenu4);
            extLinksIdsForQuery.UnionWith(extLinkIdsForMenu2);
            extLinksIdsForQuery.UnionWith(extLinkIdsForHeader);
            extLinksIdsForQuery.UnionWith(extLinkIdsForMenu5);
            extLinksIdsForQuery.UnionWith(extLinkIdsForHeaderIcons);

            var extLinkItems = db.Extlinks.Where(extLink => extLinksIdsForQuery.Contains(extLink.Id)).Select(item => new ExtlinkViewModel
            {
                Id = item.Id,
                Title = item.Title,
                UrlLink = item.UrlLink,
                Img = item.Img,
                NavbarId = item.NavbarId,
                IsExternal = item.IsExternal,
                Icon = item.Icon,
                Color = item.Color,
                Alignment = item.Alignment,
                BannerColor = item.BannerColor
            }).ToList();

            // The footer is found by name alone, with no sub-home filter. The first match's Id is
            // used, and with no match FooterParentId stays 0, so the next query filters on
            // ParentId == 0.
            var menuFooter = db.Menugroups.Where(s => s.Name == "Footer").Select(item => new MenugroupViewModel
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
            if (menuFooter.Count > 0)
            {
                FooterParentId = menuFooter[0].Id;
            }

            var menuFooterItems = db.Menugroups.Where(s => s.ParentId == FooterParentId).OrderBy(s => s.SortOrder).Select(item => new MenugroupViewModel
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

            // Every modal titled "Homepage Carousel" is loaded here without a sub-home filter. It
            // feeds ModalIntro and the '@'-split IntroText further down, separately from the
            // sub-home-scoped carousel list.
            var modalOfHomeIntro = db.Modals.Where(s => s.Title == "Homepage Carousel").Select(item => new ModalViewModel
            {
                Id = item.Id,
                Title = item.Title,
                Summary = item.Summary,
                Maintext = item.Maintext,
                NavbarId = item.NavbarId,
                Img = item.Img,
                Icon = item.Icon
            }).ToList();

            // Locations are scoped by SubHome == id. The first match's children, sorted by
            // SortOrder, become ViewBag.Location, and 0 is used as the parent filter when there is
            // no match.
            var locationMenugroups = db.Menugroups.Where(s => s.Name == "Locations" && s.SubHome == id).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                ModalId = item.ModalId,
                SubHome = item.SubHome
            }).ToList();
            int FooterLocationId = 0;
            if (locationMenugroups.Count > 0)
            {
                FooterLocationId = locationMenugroups[0].Id;
            }
            var footerLocations = db.Menugroups.Where(s => s.ParentId == FooterLocationId).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                ModalId = item.ModalId,
                SortOrder = item.SortOrder
            }).OrderBy(s => s.SortOrder).ToList();
            // Each location's modal is loaded in one batch by ModalId. Hours, Phone, Email and
            // Google are projected here for the view to show beside each location.
            var LocationModalIds = menuGroupsBusinessService.CreateHashsetForMenugroupModalIds(footerLocations);

            var ModalLocation = db.Modals.Where(modal => LocationModalIds.Contains(modal.Id)).Select(item => new ModalViewModel
            {
                Id = item.Id,
                Title = item.Title,
                Summary = item.Summary,
                Hours =item.Hours,
                Phone = item.Phone,
                Email = item.Email,
                Google = item.Google,
                Maintext = item.Maintext,
                NavbarId = item.NavbarId,
                Img = item.Img,
                Icon = item.Icon
            }).ToList();

            // Each location menugroup gets its matching modals as a list in ViewData keyed by its
            // Id string. A location without a matching modal gets an empty list.
            foreach (var menugroupViewModel in footerLocations)
            {
                var locationModals = ModalLocation.Where(modalViewModel => modalViewModel.Id == menugroupViewModel.ModalId).ToList();
                ViewData[menugroupViewModel.Id.ToString()] = locationModals;
            }

            // Contacts need three matches: the name "Contacts", Type == 4 and SubHome == id. After
            // that they follow the same path as locations: first group, its sorted children, one
            // batch of modals, then ViewData lists keyed per child.
            var contactMenugroups = db.Menugroups.Where(s => s.Name == "Contacts" && s.Type == 4 && s.SubHome == id).OrderBy(s => s.SortOrder).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent= item.IsParent,
                ModalId = item.ModalId,
                SubHome = item.SubHome
            }).ToList();
            int FooterContactId = 0;
            if (contactMenugroups.Count > 0)
            {
                FooterContactId = contactMenugroups[0].Id;
            }
            var footerContacts = db.Menugroups.Where(s => s.ParentId == FooterContactId).OrderBy(s => s.SortOrder).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent= item.IsParent,
                ModalId = item.ModalId,
                SortOrder = item.SortOrder
            }).ToList();
            var contactModalIds = menuGroupsBusinessService.CreateHashsetForMenugroupModalIds(footerContacts);

            var ModalContact = db.Modals.Where(modal => contactModalIds.Contains(modal.Id)).Select(item => new ModalViewModel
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

            foreach (var menugroupViewModel in footerContacts)
            {
                var contactModals = ModalContact.Where(modalViewModel => modalViewModel.Id == menugroupViewModel.ModalId).ToList();
                ViewData[menugroupViewModel.Id.ToString()] = contactModals;
            }

            var emailMenugroups = db.Menugroups.Where(s => s.Name == "Emails" && s.SubHome == id).OrderBy(s => s.SortOrder).Select(item => new MenugroupViewModel
            {
                Id = item.Id,
                Name = item.Name,
                PageId = item.PageId,
                ParentId = item.ParentId,
                IsParent = item.IsParent,
                ModalId = item.ModalId,
                SubHome = item.SubHome
            }).ToList();
            // The emails modal comes from the ModalId of the first "Emails" group for this
            // sub-home, not from its children. With no group, the id stays 0 and is used as the
            // filter for ModalEmail.
            int FooterEmailId = 0;
            if (emailMenugroups.Count > 0)
            {
                FooterEmailId = (int)emailMenugroups[0].ModalId;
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

            // First requires an external link titled "Company Logo" to exist; with none, the
            // action throws here. This row is not filtered by sub-home, unlike newCompanyLogo at
            // the end.
            var companyLogo = db.Extlinks.Select(item => new
            {
                item.Title,
                item.Img,
                item.ImagePercentage,
                item.Alignment
            }).Where(s => s.Title == "Company Logo").First();
            // The percentage starts at 100. If the cast from ImagePercentage throws, the catch
            // puts it back to 100, so later arithmetic always has a number.
            int HeaderWithCompanyLogoPercentage = 100;
            try
            {
                HeaderWithCompanyLogoPercentage = (int)companyLogo.ImagePercentage;
            }
            catch (Exception)
            {
                HeaderWithCompanyLogoPercentage = 100;
            }

            // The quick-links logo uses the same pattern: First must find a row, and a failed cast
            // leaves the percentage at 100.
            var quicklinksLogo = db.Extlinks.Select(item => new
            {
                item.Title,
                item.Img,
                item.ImagePercentage
            }).Where(s => s.Title == "Quick Links Logo").First();
            int QuickLinksLogoPercentage = 100;
            try
            {
                QuickLinksLogoPercentage = (int)quicklinksLogo.ImagePercentage;
            }
            catch (Exception)
            {
                QuickLinksLogoPercentage = 100;
            }

            // The footer logo is matched against the sub-home's SubHomeMain value. A missing row
            // or a failed cast gives 100.
            var footerLogo = db.Extlinks.Where(s => s.Title == "Footer Logo" && s.MenugroupId == subHomeMenugroup.SubHomeMain).FirstOrDefault();

            int HeaderWithFooterLogoPercentage = 100;
            try
            {
                if (footerLogo != null)
                {
                    HeaderWithFooterLogoPercentage = (int)footerLogo.ImagePercentage;
                }
                else
                {
                    HeaderWithFooterLogoPercentage = 100;
                }
            }
            catch (Exception)
            {
                HeaderWithFooterLogoPercentage = 100;
            }

            // The banner colour falls back to "#000000" in three cases: no footer logo, a null
            // BannerColor, or a thrown exception.
            string footerLogoBanner = "#000000";
            try
            {
                if (footerLogo != null)
                {
                    footerLogoBanner = footerLogo.BannerColor ?? "#000000";
                }
                else
                {
                    footerLogoBanner = "#000000";
                }

            }
            catch (Exception)
            {
                footerLogoBanner = "#000000";
            }

            // These are the target box sizes for the header logo: a wide image is fitted to 425
            // wide, a tall one to 300 high, and a square one is drawn at 170 by 170.
            double IdealWidth = 425;
            double IdealHeight = 300;
            double companyLogoHeight = 170;

            // The Original* pair is overwritten with the fitted size below, while CompanyLogoWidth
            // and CompanyLogoHeight keep the decoded pixel size, which the view receives as
            // CompLogoWActual and CompLogoHActual.
            double CompanyLogoOriginalHeight = 0;
            double CompanyLogoOriginalWidth = 0;
            double CompanyLogoWidth = 0;
            double CompanyLogoHeight = 0;

            try
            {
                // The stored bytes are decoded with System.Drawing only to read the pixel
                // dimensions. If they cannot be decoded, all four values are 0, which takes the
                // square branch below and gives 170 by 170.
                using var ms = new System.IO.MemoryStream(companyLogo.Img);
                using var returnImage = System.Drawing.Image.FromStream(ms);
                CompanyLogoOriginalWidth = returnImage.Width;
                CompanyLogoOriginalHeight = returnImage.Height;
                CompanyLogoWidth = returnImage.Width;
                CompanyLogoHeight = returnImage.Height;
            }
            catch (Exception)
            {
                CompanyLogoOriginalWidth = 0;
                CompanyLogoOriginalHeight = 0;
                CompanyLogoWidth = 0;
                CompanyLogoHeight = 0;
            }

            // Wide images keep their aspect ratio at width 425. Example: 850x340 gives 425 and
            // (425 / 850) * 340 = 170. A tall 200x400 image goes to the next branch and gives (300
            // / 400) * 200 = 150 by 300.
            if (CompanyLogoOriginalWidth > CompanyLogoOriginalHeight)
            {
                // Original width is greater, adjust to ideal width
                CompanyLogoOriginalWidth = IdealWidth;
                CompanyLogoOriginalHeight = (IdealWidth / CompanyLogoWidth) * CompanyLogoHeight;
            }
            else if (CompanyLogoOriginalWidth < CompanyLogoOriginalHeight)
            {
                // Original Height is greater, adjust to ideal Height
                CompanyLogoOriginalWidth = (IdealHeight / CompanyLogoHeight) * CompanyLogoWidth;
                CompanyLogoOriginalHeight = IdealHeight;
            }
            else
            {
                CompanyLogoOriginalWidth = companyLogoHeight;
                CompanyLogoOriginalHeight = companyLogoHeight;
            }

            // Dividing by double literals avoids integer division of the int percentage. Example:
            // 80 gives percent 0.8 and percent2 80 / 141.6666, about 0.565.
            double percent = HeaderWithCompanyLogoPercentage / 100.00;
            double percent2 = HeaderWithCompanyLogoPercentage / 141.6666;

            // The full-size pair scales by percent and the "Mini" pair by percent2. For a 425x170
            // fit at 100, the full size stays 425x170 and the mini size comes to about 300x120.
            double CompLogoW = CompanyLogoOriginalWidth * percent;
            double CompLogoH = CompanyLogoOriginalHeight * percent;

            double CompLogoW2 = CompanyLogoOriginalWidth * percent2;
            double CompLogoH2 = CompanyLogoOriginalHeight * percent2;

            string CompLogoWStr = CompLogoW + "px";
            string CompLogoHStr = CompLogoH + "px";
            string CompLogoWStr2 = CompLogoW2 + "px";
            string CompLogoHStr2 = CompLogoH2 + "px";

            // The full offset centres the logo in the 170 band and adds 10. The second mini offset
            // adds the whole gap under 120 plus 10, and the third adds half that gap plus 10. With
            // a mini height of 96, these give 34px and 22px.
            string CompTopOffset = (((companyLogoHeight - CompLogoH) / 2) + 10)+ "px";
            string CompTopOffset2 = (((120 - CompLogoH2)) + 10) + "px";
            string CompTopOffset3 = (((120 - CompLogoH2) / 2) + 10) + "px";

            // The side-nav logo follows the same fitting rules with smaller boxes: 270 wide for
            // wide images, 120 high for tall ones, and 90 by 90 for square or undecodable ones.
            double sidenavLogoWidth = 270;
            double sidenavLogoHeight = 120;
            double companyLogoMiniHeight = 90;

            double SideNavLogoOriginalHeight = 0;
            double SideNavLogoOriginalWidth = 0;
            double SideNavLogoWidth = 0;
            double SideNavLogoHeight = 0;

            try
            {
                using var ms = new System.IO.MemoryStream(quicklinksLogo.Img);
                using var returnImage = System.Drawing.Image.FromStream(ms);
                SideNavLogoOriginalWidth = returnImage.Width;
                SideNavLogoOriginalHeight = returnImage.Height;
                SideNavLogoWidth = returnImage.Width;
                SideNavLogoHeight = returnImage.Height;
            }
            catch (Exception)
            {
                SideNavLogoOriginalWidth = 0;
                SideNavLogoOriginalHeight = 0;
                SideNavLogoWidth = 0;
                SideNavLogoHeight = 0;
            }

            // Example: 540x180 is wide, so it becomes 270 by (270 / 540) * 180 = 90. A 100x200
            // image becomes (120 / 200) * 100 = 60 by 120.
            if (SideNavLogoOriginalWidth > SideNavLogoOriginalHeight)
            {
                // Original width is greater, adjust to ideal width
                SideNavLogoOriginalWidth = sidenavLogoWidth;
                SideNavLogoOriginalHeight = (sidenavLogoWidth / SideNavLogoWidth) * SideNavLogoHeight;
            }
            else if (SideNavLogoOriginalWidth < SideNavLogoOriginalHeight)
            {
                // Original Height is greater, adjust to ideal Height
                SideNavLogoOriginalWidth = (sidenavLogoHeight / SideNavLogoHeight) * SideNavLogoWidth;
                SideNavLogoOriginalHeight = sidenavLogoHeight;
            }
            else
            {
                SideNavLogoOriginalWidth = companyLogoMiniHeight;
                SideNavLogoOriginalHeight = companyLogoMiniHeight;
            }

            // The quick-links percentage scales the fitted size. At 50, a 270x90 fit becomes
            // 135x45.
            double percentSN = QuickLinksLogoPercentage / 100.00;

            double SideNavLogoW = SideNavLogoOriginalWidth * percentSN;
            double SideNavLogoH = SideNavLogoOriginalHeight * percentSN;

            string SideNavLogoWStr = SideNavLogoW + "px";
            string SideNavLogoHStr = SideNavLogoH + "px";

            string SideNavTopOffsetSideBar1;
            string SideNavTopOffsetSideBar2;
            string SideNavTopOffsetSideBar3;

            // All three sidebar offsets centre the logo around 45, which is 45 minus half its
            // height, and then add a base. The second and third bases depend on whether the
            // company logo's Alignment is 2. With a logo height of 90 and Alignment not 2, the
            // results are 52px, 26px and 100px. With Alignment 2 they are 52px, 72px and 72px.
            if (companyLogo.Alignment != 2)
            {
                SideNavTopOffsetSideBar1 = (52 + (45 - (SideNavLogoH / 2))) + "px";
                SideNavTopOffsetSideBar2 = (26 + (45 - (SideNavLogoH / 2))) + "px";
                SideNavTopOffsetSideBar3 = (100 + (45 - (SideNavLogoH / 2))) + "px";
            }
            else
            {
                SideNavTopOffsetSideBar1 = (52 + (45 - (SideNavLogoH / 2))) + "px";
                SideNavTopOffsetSideBar2 = (72 + (45 - (SideNavLogoH / 2))) + "px";
                SideNavTopOffsetSideBar3 = (72 + (45 - (SideNavLogoH / 2))) + "px";
            }

            // The side-nav offset is the centring term alone. A 60-high logo gives 45 - 30 = 15px.
            string SideNavTopOffsetSideNav = (45 - (SideNavLogoH / 2)) + "px";

            // The footer logo height is 70 scaled by its percentage, and the offset centres it in
            // 60. At 80 the height is 56 and the offset (60 - 56) / 2 = 2px. At 100 the height is
            // 70 and the offset is -5px.
            int FooterLogoHeight = 70;

            double FooterLogoPercentage = HeaderWithFooterLogoPercentage / 100.00;

            double FooterLogoH = FooterLogoHeight * FooterLogoPercentage;
            string FooterLogoWidthHeight = ((60 - FooterLogoH) / 2) + "px";
            string FooterLogoWidthHeightStr = FooterLogoH + "px";

            // The raw percentages go to the view next to the computed sizes. Each size is given
            // both as a number and as a string ending in "px".
            ViewBag.ExLinkBanner = footerLogoBanner;
            ViewBag.ExLinkCompLogoPer = HeaderWithCompanyLogoPercentage;
            ViewBag.ExLinkSideNavLogoPer = QuickLinksLogoPercentage;
            ViewBag.ExLinkFooterLogoPer = HeaderWithFooterLogoPercentage;

            ViewBag.CompLogoWActual = CompanyLogoWidth;
            ViewBag.CompLogoHActual = CompanyLogoHeight;

            ViewBag.CompLogoWidth = CompLogoW;
            ViewBag.CompLogoHeight = CompLogoH;
            ViewBag.CompLogoWidthMini = CompLogoW2;
            ViewBag.CompLogoHeightMini = CompLogoH2;

            ViewBag.CompLogoWidthStr = CompLogoWStr;
            ViewBag.CompLogoHeightStr = CompLogoHStr;
            ViewBag.CompLogoWidthMiniStr = CompLogoWStr2;
            ViewBag.CompLogoHeightMiniStr = CompLogoHStr2;

            ViewBag.CompTopOffset = CompTopOffset;
            ViewBag.CompTopOffsetMini = CompTopOffset2;
            ViewBag.CompTopOffsetMiniMid = CompTopOffset3;
            ViewBag.SideNavLogoWStr = SideNavLogoWStr;
            ViewBag.SideNavLogoHStr = SideNavLogoHStr;
            ViewBag.SideNavLogoWidth = SideNavLogoW;
            ViewBag.SideNavLogoHeight = SideNavLogoH;
            ViewBag.SideNavTopOffsetSideBar1 = SideNavTopOffsetSideBar1;
            ViewBag.SideNavTopOffsetSideBar2 = SideNavTopOffsetSideBar2;
            ViewBag.SideNavTopOffsetSideBar3 = SideNavTopOffsetSideBar3;
            ViewBag.SideNavTopOffsetSideNav = SideNavTopOffsetSideNav;
            ViewBag.FooterLogoWidthHeightStr = FooterLogoWidthHeightStr;
            ViewBag.FooterLogoWidthHeight = FooterLogoH;
            ViewBag.FooterTopOffset = FooterLogoWidthHeight;

            ViewBag.MenuFooter = menuFooter;
            ViewBag.MenuHeader = menuHeader;
            ViewBag.MenuFooterItems = menuFooterItems;
            // MenuHeaderItems receives the "Quick Links Logo" entries, not the menuHeaderItems
            // list built earlier under the header.
            ViewBag.MenuHeaderItems = quickLinksLogoMenugroups;
            ViewBag.HeaderIcons = headerIconsItems;
            ViewBag.HeaderIcons2 = firstHeaderIcons;
            ViewBag.ModalItems = modals;
            ViewBag.SubMenus = subMenus;
            ViewBag.SubMenus2 = quickLinksItems;
            ViewBag.PdfItems = pdfItems;
            // ExLinkItems is the combined external-link batch, while ExLinkItems3 holds only the
            // header-icon links, which are also split per icon in ViewData.
            ViewBag.ExLinkItems = extLinkItems;
            ViewBag.ExLinkItems3 = headerIconsExtLinks;
            ViewBag.HomeItems = homeItemsMenugroups;
            ViewBag.ModalIntro = modalOfHomeIntro;
            ViewBag.Location = footerLocations;
            ViewBag.Contact = footerContacts;
            ViewBag.ModalEmail = ModalEmail;

            // The company logo row is read again here. Its percentage picks a width band: 70 or
            // more gives "28%" and 25, 65 to 69 gives "23%" and 20, anything lower gives "18%" and
            // 15. Example: 68 gives "23%" and 20.
            var companyLogoAlignment = db.Extlinks.First(s => s.Title == "Company Logo");
            if (Convert.ToInt32(companyLogoAlignment.ImagePercentage) >= 70)
            {
                ViewBag.lpercent = "28%";
                ViewBag.lp = 25;
            }
            else if ((Convert.ToInt32(companyLogoAlignment.ImagePercentage) >= 65) && (Convert.ToInt32(companyLogoAlignment.ImagePercentage) < 70))
            {
                ViewBag.lpercent = "23%";
                ViewBag.lp = 20;
            }
            else
            {
                ViewBag.lp = 15;
                ViewBag.lpercent = "18%";
            }
            ViewBag.LogoAlign = companyLogoAlignment.Alignment;

            // This Favicon value is set unconditionally but is replaced at the end by the lookup
            // scoped to id, which can set it to null.
            var favicon = db.Extlinks.First(s => s.Title.Equals("Favicon"));
            ViewBag.Favicon = favicon.Id;

            // With one or more email modals, each one that has Email text rebuilds every list, so
            // the last such modal decides what the view gets. When ModalEmail is empty, none of
            // these ViewBag entries is set.
            foreach (var emailViewModel in ModalEmail)
            {
                if (emailViewModel.Email != null)
                {
                    List<string> Email1 = new List<string>();
                    List<string> Email2 = new List<string>();
                    List<string> Email3 = new List<string>();
                    List<string> Email4 = new List<string>();
                    List<string> Email5 = new List<string>();
                    List<string> Email6 = new List<string>();
                    List<string> sysemail = new List<string>();
                    string emailVar = emailViewModel.Email.ToString();
                    // Addresses are comma-separated and trimmed. Any entry containing "sys_" goes
                    // to Sysemail, and every other entry is grouped by its index in the full list,
                    // three indexes per group. Example: "a,b,sys_x,c" gives Email1 [a, b],
                    // Sysemail [sys_x] and Email2 [c], because c sits at index 3. Non-sys entries
                    // at index 18 or higher fall into no group.
                    string[] emailList = emailVar.Split(',');
                    for (int p = 0; p < emailList.Length; p++)
                    {
                        if (emailList[p].Trim().Contains("sys_"))
                        {
                            sysemail.Add(emailList[p].Trim());
                        }
                        else
                        {
                            if (p == 0 || p == 1 || p == 2)
                            {
                                Email1.Add(emailList[p].Trim());
                            }
                            if (p == 3 || p == 4 || p == 5)
                            {
                                Email2.Add(emailList[p].Trim());
                            }
                            if (p == 6 || p == 7 || p == 8)
                            {
                                Email3.Add(emailList[p].Trim());
                            }
                            if (p == 9 || p == 10 || p == 11)
                            {
                                Email4.Add(emailList[p].Trim());
                            }
                            if (p == 12 || p == 13 || p == 14)
                            {
                                Email5.Add(emailList[p].Trim());
                            }
                            if (p == 15 || p == 16 || p == 17)
                            {
                                Email6.Add(emailList[p].Trim());
                            }
                        }
                    }
                    ViewBag.Email1 = Email1;
                    ViewBag.Email2 = Email2;
                    ViewBag.Email3 = Email3;
                    ViewBag.Email4 = Email4;
                    ViewBag.Email5 = Email5;
                    ViewBag.Email6 = Email6;
                    ViewBag.Sysemail = sysemail;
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

            // Carousel slides are the "Homepage Carousel" modals attached to this sub-home's root
            // menugroup. AniIntroCount gives the view the total count without enumerating the list
            // itself.
            var modalsOfHomeCarousel = db.Modals.Where(s => s.Title == "Homepage Carousel" && s.MenugroupId == subHomeMenugroup.Id).Select(item => new ModalViewModel
            {
                Id = item.Id,
                Title = item.Title,
                Summary = item.Summary,
                Maintext = item.Maintext,
                Google=item.Google,
                NavbarId = item.NavbarId,
                Img = item.Img,
                Icon = item.Icon,
                MenugroupId = item.MenugroupId
            }).ToList();

            // When a "Homepage Intro" group shares this sub-home's SubHomeMain, its carousel
            // modals are appended after the sub-home's own slides, so those come first.
            var hpIntro = db.Menugroups.Where(m => m.Name == "Homepage Intro" && m.SubHomeMain == subHomeMenugroup.SubHomeMain).FirstOrDefault();
            if (hpIntro != null)
            {
                var modalsOfHomepageIntro = db.Modals.Where(s => s.Title == "Homepage Carousel" && s.MenugroupId == hpIntro.Id).Select(item => new ModalViewModel
                {
                    Id = item.Id,
                    Title = item.Title,
                    Summary = item.Summary,
                    Maintext = item.Maintext,
                    Google = item.Google,
                    NavbarId = item.NavbarId,
                    Img = item.Img,
                    Icon = item.Icon,
                    MenugroupId = item.MenugroupId
                }).ToList();

                modalsOfHomeCarousel = modalsOfHomeCarousel.Concat(modalsOfHomepageIntro).ToList();
            }

            ViewBag.AniIntro = modalsOfHomeCarousel;
            ViewBag.AniIntroCount = modalsOfHomeCarousel.Count();

            // Intro text comes from the unscoped "Homepage Carousel" modals: each Maintext is
            // split on '@' and trimmed, and the last modal decides the result. Example: "Welcome @
            // News" gives [Welcome, News]. A null Maintext sets IntroText to an empty string
            // instead of a list.
            foreach (var modal in modalOfHomeIntro)
            {
                if (modal.Maintext != null)
                {
                    List<string> mod = new List<string>();

                    string AniIntroText = modal.Maintext.ToString();
                    string[] splitAniIntroText = AniIntroText.Split('@');

                    for (int i = 0; i < splitAniIntroText.Length; i++)
                    {
                        mod.Add(splitAniIntroText[i].Trim());
                    }
                    ViewBag.IntroText = mod;
                }
                else
                {
                    ViewBag.IntroText = "";
                }
            }

            // Each tile modal with a Maintext gets its comma-separated parts, trimmed, in ViewData
            // under "Modal" plus its Id. The prefix keeps these keys apart from the plain numeric
            // menugroup keys used above.
            foreach (var modalVar in modals)
            {
                if (modalVar.Maintext != null)
                {
                    int modalVarID = modalVar.Id;
                    string IdOfModal = modalVarID.ToString();

                    List<string> mod = new List<string>();
                    string maintextvar = modalVar.Maintext.ToString();
                    string[] maintextvarlist = maintextvar.Split(',');

                    for (int p = 0; p < maintextvarlist.Length; p++)
                    {
                        mod.Add(maintextvarlist[p].Trim());
                    }
                    ViewData["Modal" + IdOfModal] = mod;
                }
            }

            // This runs after the ViewBag and ViewData entries above are set and receives the same
            // id.
            GetParentMenuSubHome(id);

            // The sub-home's own company logo is sent as a data URI built from the stored bytes,
            // always labelled image/png. When no row matches, NewCompanyLogo stays unset.
            var newCompanyLogo = db.Extlinks.Where(s => s.Title.Equals("Company Logo") && s.MenugroupId == id).FirstOrDefault();
            if (newCompanyLogo != null)
            {
                string newCompanyLogoBase64 = Convert.ToBase64String(newCompanyLogo.Img);
                ViewBag.NewCompanyLogo = string.Format("data:image/png;base64,{0}", newCompanyLogoBase64);
            }

            // The footer logo matched on MenugroupId == id also sets its Id, Icon and Title for
            // the view. This is a separate lookup from footerLogo above, which matched on
            // SubHomeMain.
            var newFooterLogo = db.Extlinks.Where(s => s.Title.Equals("Footer Logo") && s.MenugroupId == id).FirstOrDefault();
            if (newFooterLogo != null)
            {
                string newFooterLogoBase64 = Convert.ToBase64String(newFooterLogo.Img);
                ViewBag.NewFooterLogo = string.Format("data:image/png;base64,{0}", newFooterLogoBase64);
                ViewBag.fLogoId = newFooterLogo.Id;
                ViewBag.fLogoIcon = newFooterLogo.Icon;
                ViewBag.fLogoTitle = newFooterLogo.Title;
            }

            // The null-conditional sets Favicon to null when the sub-home has no favicon row,
            // replacing the unscoped Id set earlier.
            var ExLinkLogo = db.Extlinks.Where(s => s.Title.Equals("Favicon") && s.MenugroupId == id).FirstOrDefault();
            ViewBag.Favicon = ExLinkLogo?.Id;

            // The default view for this action is rendered. All data reaches it through ViewBag
            // and ViewData.
            return View();
        }
    }
}
