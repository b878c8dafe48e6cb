/*
 * Builds the public home page of a menu-driven site and also serves stored images, PDF links and
 * page-id lists to it. Index first checks a maintenance flag. It then reads the menugroup tree:
 * header, header icons, quick links, home items, footer, locations, contacts and emails. The page,
 * PDF, external-link and modal ids those menugroups reference are gathered into sets, and each set
 * is loaded with one query. Everything goes into ViewBag and ViewData, along with logo sizes and
 * CSS offsets computed from stored image bytes. Several lookups depend on fixed menugroup names,
 * titles or ids, so renaming those rows changes what the page shows. Qlink and RepUrl2 write to
 * the database and then call Common.ReCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data;
using System.Data.Entity;
using pagebuilder.Model;
using pagebuilder.ViewModel;
using pagebuilder.Utils;
using pagebuilder.Repositories;
using System.Web.UI;
using solnovex.BusinessService;
using solnovex.Utils;
using System.Web.UI.WebControls;
using System.Drawing;

namespace pagebuilder.Controllers
{
    /// <summary>
    /// Controller for the home page and its helper endpoints, built on CustomController.
    /// </summary>
    public class HomeController : CustomController
    {
        /// <summary>
        /// Entity context shared by every action of this controller instance and released in
        /// Dispose. Qlink, GetPdfLink and RepUrl2 also open their own short-lived contexts.
        /// </summary>
        private readonly pbwebEnt db = new pbwebEnt();
        private readonly PagesBusinessService pagesBusinessService = new PagesBusinessService();
		private readonly MenuGroupsBusinessService menuGroupsBusinessService = new MenuGroupsBusinessService();
        /// <summary>
        /// Read only by GetAllid, which asks it for a page and its descendant page ids.
        /// </summary>
        private readonly PagesRepository pagesRepository = new PagesRepository();

        // this controller is overridden from the CustomController in this controllers package

        [OutputCache(Duration = 28800, VaryByParam = "none", Location = OutputCacheLocation.Server)]
        public ActionResult Index()
        {
            // If the site is on maintenance mode, redirect to Maintenance page
            if (db.Users.FirstOrDefault().IsOnMaintenanceMode==true){
               // Index output is cached on the server for 28800 seconds (eight hours) with no
               // parameter variation. This check and everything below it run only when no cached
               // copy exists, so a cached page keeps showing until it expires or the cache is
               // cleared.
               return RedirectToAction("Index", "Maintenance");
            }

                
            //set the layout title name
            ViewBag.Footer = true;
            // Header and footer are shown and side navigation is hidden; the layout reads these
            // flags and the class name.
            ViewBag.Header = true;
            ViewBag.Sidenav = false;
            ViewBag.Class = "home";

             //Add header menugroup and their extlinks array to the viewdata
             Menugroup headerMenugroup = db.Menugroups
             .Where(s => s.Id == 1)
             .FirstOrDefault();

          // The menugroup with Id 1 is looked up directly, so that row must exist. Its Enb value,
          // which the Qlink action overwrites, reaches the view as ViewBag.Q.
          int quickLinksEnabled = Convert.ToInt32(headerMenugroup.Enb);
          ViewBag.Q = quickLinksEnabled;
         
          // get header menu group
          MenugroupViewModel menuheader = db.Menugroups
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

            })
           .FirstOrDefault();

           // Id of the first menugroup named "Header". Its children, plus any rows whose ParentId
           // is 9901, form the header items in SortOrder. That list feeds the external-link id set
           // and ViewBag.MenuHeaderItems.
           int HeaderParentId = Convert.ToInt32(menuheader.Id);           

           // get header menu items groups
           List<MenugroupViewModel> menuHeaderItems = db.Menugroups
            .Where(s => (s.ParentId == HeaderParentId || s.ParentId == 9901))
            .OrderBy(s => s.SortOrder)
            .Select(item => new MenugroupViewModel   {
              Id = item.Id,
              Name = item.Name,
              PageId = item.PageId,
              ParentId = item.ParentId,
              IsParent = item.IsParent,
              Type = item.Type,
              ExtlinkId = item.ExtlinkId,
              PdfId = item.PdfId,
              ModalId = item.ModalId
        
           })
           .ToList();

          // get header icons id
          List<MenugroupViewModel> menuHeaderIconsMenugroups = db.Menugroups
           .Where(s => ( s.ParentId == HeaderParentId && s.Name == "Header Icons"))
           .OrderBy(s => s.SortOrder)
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

            })
           .ToList();

            // Stays 0 when the header has no "Header Icons" child. The next query then returns the
            // menugroups whose ParentId is 0.
            int HeaderIconId = 0;

            if ( menuHeaderIconsMenugroups.Count > 0){
               HeaderIconId = ( menuHeaderIconsMenugroups[0].Id);
            }

            // Children of the "Header Icons" menugroup in SortOrder. Each child's ExtlinkId picks
            // its icon below.
            List<MenugroupViewModel> headerIconsMenugroups = db.Menugroups
            .Where(menuHeaderIconsMenugroup => menuHeaderIconsMenugroup.ParentId == (HeaderIconId) )
            .OrderBy(s => s.SortOrder)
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

            })
           .ToList();
           
          
           //get the extlink ids of header menu items
           HashSet<int> headerIconsMenugroupExtLinkIds = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(headerIconsMenugroups);
		   
		  
          //creates the headder icons
          List<ExtlinkViewModel> headerIconsMenugroupsExtLinks = db.Extlinks
            .Where(extLink => headerIconsMenugroupExtLinkIds.Contains(extLink.Id))
            .Select(item => new ExtlinkViewModel
            {
             Id = item.Id,
             Title = item.Title,
             UrlLink = item.UrlLink,
             Img = item.Img,
             NavbarId = item.NavbarId,
             IsExternal = item.IsExternal,
             Icon = item.Icon,
             Alignment = item.Alignment
            })
            .ToList();
		

         // creates the header icons array   
         foreach (MenugroupViewModel menugroupViewModel in headerIconsMenugroups)
         {

          // Each icon menugroup gets ViewData keyed by its own Id as a string, holding the
          // extlinks whose Id equals its ExtlinkId. For example, menugroup 57 with ExtlinkId 12
          // gives ViewData["57"] = [extlink 12], or an empty list when that extlink is missing.
          // The location and contact loops write into the same key space, so a later write with
          // the same id replaces this one.
          var extlinkViewModels = headerIconsMenugroupsExtLinks.Where(extlinkViewModel => extlinkViewModel.Id == menugroupViewModel.ExtlinkId).ToList();
          ViewData[menugroupViewModel.Id.ToString()] = extlinkViewModels;

          }
		  
		  
		   // get Quicklinks menu groups
          List<MenugroupViewModel> subMenus = new List<MenugroupViewModel>();
          
		  // get 'quicklinks' menugroup id
		  List<MenugroupViewModel> quicklinksMenugroups = menuGroupsBusinessService.GetQuicklinksMenugroups();
          // subMenus collects, in this order: the quick-links menugroups, the hero image
          // menugroup, every menugroup pointing to a home-item modal, and the children of those.
          // The view receives it as ViewBag.SubMenus.
          subMenus.AddRange(quicklinksMenugroups);

          
           MenugroupViewModel heroImageMenugroup = db.Menugroups
              .Where(s => s.Name == "Hero Image")
          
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
                   SubHome = item.SubHome
               }).FirstOrDefault();

                      
          // Added even when FirstOrDefault found no "Hero Image" row, in which case SubMenus holds
          // a null entry at this position.
          subMenus.Add(heroImageMenugroup);
          // get home items child of 'Main home items' menugroup id (Id of 'Main home items' = 2)
          List<MenugroupViewModel> homeItemsMenugroups = db.Menugroups
            .Where(s => s.ParentId == 2 && s.Enb ==1 )
            .OrderBy(s => s.SortOrder)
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
                SubHome = item.SubHome  
            })
            .ToList();
         
          // shows modals for home items
          HashSet<int> modalIdsOfHomeItemsMenugroups = menuGroupsBusinessService.CreateHashsetForMenugroupModalIds(homeItemsMenugroups);

          // Modals referenced by the enabled children of menugroup 2, loaded in one query. The id
          // set from the business service is sent to the database as a list of ids.
          List<ModalViewModel> modalsOfHomeItems = db.Modals
              .Where(modal => modalIdsOfHomeItemsMenugroups.Contains(modal.Id))
              .Select(item => new ModalViewModel
              {
                  Id = item.Id,
                  Title = item.Title,
                  Summary = item.Summary,
                  Maintext = item.Maintext,
                  NavbarId = item.NavbarId,
                  Img = item.Img,
                  Icon = item.Icon
              })
              .ToList();


          // Holds only ids of modals that actually exist, so a home item pointing to a deleted
          // modal adds nothing further below.
          HashSet<int> homeModalIds = modalsOfHomeItems.Select(modal => modal.Id).ToHashSet();

          // Picks any menugroup whose ModalId is one of those modals, not only the home items. A
          // modal shared with another menugroup therefore brings that menugroup into SubMenus as
          // well.
          List<MenugroupViewModel> menugroupsWithHomeModals = db.Menugroups
              .Where(menugroup => (homeModalIds.Contains((int)menugroup.ModalId)))
              .Select(menugroup => new MenugroupViewModel
              {
                  Id = menugroup.Id,
                  Name = menugroup.Name,
                  PageId = menugroup.PageId,
                  ParentId = menugroup.ParentId,
                  IsParent = menugroup.IsParent,
                  Type = menugroup.Type,
                  ExtlinkId = menugroup.ExtlinkId,
                  PdfId = menugroup.PdfId,
                  ModalId = menugroup.ModalId,
                  SubHome = menugroup.SubHome 
              })
              .ToList();

          // These menugroups are appended after the hero image, keeping the order described where
          // subMenus is first filled.
          subMenus.AddRange(menugroupsWithHomeModals);

          // Ids of the menugroups that point at home modals; their children are the entries placed
          // inside each modal.
          HashSet<int> modalSubmenuGroupsIds = menugroupsWithHomeModals.Select(menugroup => menugroup.Id).ToHashSet();


          // Children of those modal menugroups in SortOrder. Their page, PDF and extlink ids are
          // merged into the sets below, so their targets are loaded with the rest.
          List<MenugroupViewModel> childrenMenugroupsOfHomeItemsModals = db.Menugroups
              .Where(menugroup => modalSubmenuGroupsIds.Contains((int)menugroup.ParentId))
              .OrderBy(x => x.SortOrder)
              .Select(menugroup => new MenugroupViewModel
              {
                  Id = menugroup.Id,
                  Name = menugroup.Name,
                  PageId = menugroup.PageId,
                  ParentId = menugroup.ParentId,
                  IsParent = menugroup.IsParent,
                  Type = menugroup.Type,
                  ExtlinkId = menugroup.ExtlinkId,
                  PdfId = menugroup.PdfId,
                  ModalId = menugroup.ModalId,
                  SubHome = menugroup.SubHome
              })
              .ToList();

          // Appended last, after the modal menugroups they belong to.
          subMenus.AddRange(childrenMenugroupsOfHomeItemsModals);

          // get page ids of home menu groups
          HashSet<int> pageIdsOfHomeMenugroups = menuGroupsBusinessService.CreateHashsetForMenugroupPageIds(homeItemsMenugroups);
          // Each helper call returns the ids one list of menugroups points at; the three sets are
          // merged next.
          HashSet<int> pageIdsOfHomeSubMenugroups = menuGroupsBusinessService.CreateHashsetForMenugroupPageIds(childrenMenugroupsOfHomeItemsModals);
          HashSet<int> pageIdsOfquicklinksMenugroups = menuGroupsBusinessService.CreateHashsetForMenugroupPageIds(quicklinksMenugroups);
          // Page ids from home items, modal children and quick links are merged so the Pages table
          // is read once. A page referenced by several groups is loaded only once, because the set
          // drops duplicates.
          HashSet<int> pageIdsForQuery = new HashSet<int>();
          pageIdsForQuery.UnionWith(pageIdsOfHomeMenugroups); 
          pageIdsForQuery.UnionWith(pageIdsOfHomeSubMenugroups);
          pageIdsForQuery.UnionWith(pageIdsOfquicklinksMenugroups);



          // Only the listed page columns are projected; page content is not loaded for the home
          // view.
          List<PageViewModel> pagesOfHomeItems = db.Pages
             .Where(page => pageIdsForQuery.Contains(page.Id))
             .Select(item => new PageViewModel
             {
                 Id = item.Id,
                 Title = item.Title,
                 Summary = item.Summary,
                 Publish = item.Publish,
                 ImageId = item.ImageId,
                 Img = item.Img,
                 Icon = item.Icon

             })
             .ToList();
       
       //get pdf ids of home menu groups
        HashSet<int> pdfIdsOfHomeMenugroups = menuGroupsBusinessService.CreateHashsetForMenugroupPdfIds(homeItemsMenugroups);     // menu group indicated as 'main'
        HashSet<int> pdfIdsOfHomeSubMenugroups = menuGroupsBusinessService.CreateHashsetForMenugroupPdfIds(childrenMenugroupsOfHomeItemsModals);
        HashSet<int> pdfIdsOfquicklinksMenugroups = menuGroupsBusinessService.CreateHashsetForMenugroupPdfIds(quicklinksMenugroups);
        // Same merge for PDFs. The query also keeps only PDFs whose Publish is non-zero, so
        // unpublished ones are absent from ViewBag.PdfItems while the menugroups pointing to them
        // stay in their lists.
        HashSet<int> pdfIdsForQuery = new HashSet<int>();
        pdfIdsForQuery.UnionWith(pdfIdsOfHomeMenugroups);
        pdfIdsForQuery.UnionWith(pdfIdsOfHomeSubMenugroups);
        pdfIdsForQuery.UnionWith(pdfIdsOfquicklinksMenugroups);

 
        List<PdfViewModel> pdfsOfHomeItems = db.Pdfs
           .Where(pdf => pdfIdsForQuery.Contains(pdf.Id) && pdf.Publish!=0)
           .Select(item => new PdfViewModel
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
            })
            .ToList();



        //get the extlink ids of home menu items
        HashSet<int> extLinkIdsOfHomeMenugroups = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(homeItemsMenugroups);
        HashSet<int> extLinkIdsOfHomeSubMenugroups = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(childrenMenugroupsOfHomeItemsModals);
        HashSet<int> extLinkIdsOfHeaderMenugroup = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(menuHeaderItems);
        HashSet<int> extLinkIdsOfquicklinksMenugroups = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(quicklinksMenugroups);
        HashSet<int> extLinkIdsOfheaderIconsMenugroups = menuGroupsBusinessService.CreateHashsetForMenugroupExtLinkIds(headerIconsMenugroups);
        // Extlink ids from five sources, including header items and header icons, go into one set
        // so a single query loads them. Header icon extlinks are therefore fetched twice: once
        // above with fewer columns for ViewData, and once here for ExLinkItems.
        HashSet<int> extLinksIdsForQuery = new HashSet<int>();
        extLinksIdsForQuery.UnionWith(extLinkIdsOfHomeMenugroups);
        extLinksIdsForQuery.UnionWith(extLinkIdsOfHomeSubMenugroups);
        extLinksIdsForQuery.UnionWith(extLinkIdsOfHeaderMenugroup); 
        extLinksIdsForQuery.UnionWith(extLinkIdsOfquicklinksMenugroups);
        extLinksIdsForQuery.UnionWith(extLinkIdsOfheaderIconsMenugroups); 

        // This projection adds Color and BannerColor, which the header-icon query above does not
        // select.
        List<ExtlinkViewModel> extLinksOfHomeItems = db.Extlinks
            .Where(extLink => extLinksIdsForQuery.Contains(extLink.Id))
            .Select(item => new ExtlinkViewModel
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

            })
        .ToList();


         //Query to create Footer menugroup and related items 
           
           List<MenugroupViewModel> menuFooter = db.Menugroups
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

            // Stays 0 when no "Footer" menugroup exists, in which case menuFooterItems holds the
            // menugroups whose ParentId is 0. The matching rows themselves still reach the view as
            // ViewBag.MenuFooter.
            int FooterParentId = 0;
            if (menuFooter.Count > 0){
               FooterParentId = (menuFooter[0].Id);
            }
           
            // Footer entries in SortOrder; the view receives them as ViewBag.MenuFooterItems.
            List<MenugroupViewModel> menuFooterItems = db.Menugroups
                .Where(s => s.ParentId == FooterParentId)
                .OrderBy(s => s.SortOrder)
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
                })
                .ToList();


            // Every modal titled "Homepage Carousel", without the MenugroupId filter used for
            // AniIntro further down. Only its Maintext is read later, to build IntroText.
            List<ModalViewModel> modalOfHomeIntro = db.Modals
            .Where(s => s.Title == "Homepage Carousel")
             .Select(item => new ModalViewModel
             {
                 Id = item.Id,
                 Title = item.Title,
                 Summary = item.Summary,
                 Maintext = item.Maintext,
                 NavbarId = item.NavbarId,
                 Img = item.Img,
                 Icon = item.Icon

             })
             .ToList();
          
          /* LOCATION SECTION */
          List<MenugroupViewModel> locationMenugroups = db.Menugroups
            .Where(s => s.Name == "Locations"  && s.SubHome ==0)
               .Select(item => new MenugroupViewModel
               {
                   Id = item.Id,
                   Name = item.Name,
                   PageId = item.PageId,
                   ParentId = item.ParentId,
                   IsParent = item.IsParent, 
                   ModalId = item.ModalId,
                   SubHome = item.SubHome
               }).ToList();

            // Id of the first "Locations" menugroup with SubHome 0, or 0 when there is none. Its
            // children become the footer locations.
            int FooterLocationId = 0;
                 if (locationMenugroups.Count > 0){
                    FooterLocationId = (locationMenugroups[0].Id);
                 }
                
                                // Location children carry SortOrder so the view keeps their order.
                                // Each child's ModalId selects a modal with hours, phone, email
                                // and map fields.
                                List<MenugroupViewModel> footerLocations = db.Menugroups
                  .Where(s => s.ParentId == FooterLocationId)
                  .OrderBy(s => s.SortOrder)
                  .Select(item => new MenugroupViewModel
                  {
                      Id = item.Id,
                      Name = item.Name,
                      PageId = item.PageId,
                      ParentId = item.ParentId,
                      IsParent = item.IsParent, 
                      ModalId = item.ModalId,
                      SortOrder = item.SortOrder
                  })
                  .ToList();

                // One query loads the modals of all location children at once; they are matched
                // back to each child in the loop below.
                HashSet<int> locationModalIds = menuGroupsBusinessService.CreateHashsetForMenugroupModalIds(footerLocations);

                List<ModalViewModel> modalsOfFooterLocation = db.Modals
                  .Where(modal => locationModalIds.Contains(modal.Id))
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
                      Icon = item.Icon
                  })
                  .ToList();

                // As with header icons, each location gets ViewData under its own id, holding the
                // list of modals whose Id equals its ModalId. The list is empty when that modal is
                // missing.
                foreach (MenugroupViewModel menugroupViewModel in footerLocations) 
                    {

                    var modalViewModels = modalsOfFooterLocation.Where(modalViewModel => modalViewModel.Id == menugroupViewModel.ModalId).ToList();
                    ViewData[menugroupViewModel.Id.ToString()] = modalViewModels;

                    }

          /* CONTACT */
          List<MenugroupViewModel> contactMenugroups = db.Menugroups
            .Where(s => s.Name == "Contacts" && s.Type == 4 && s.SubHome ==0  )
            .OrderBy(s => s.SortOrder)
               .Select(item => new MenugroupViewModel
               {
                   Id = item.Id,
                   Name = item.Name,
                   PageId = item.PageId,
                   ParentId = item.ParentId,
                   IsParent = item.IsParent,
                   ModalId = item.ModalId,
                   SubHome = item.SubHome
               }).ToList();

            // Contacts must also have Type 4 and SubHome 0; the first such row in SortOrder
            // becomes the parent, or 0 when none matches.
            int FooterContactId = 0;
            if (contactMenugroups.Count > 0){
               FooterContactId = (contactMenugroups[0].Id);
            }
           
             List<MenugroupViewModel> footerContacts = db.Menugroups
                  .Where(s => s.ParentId == FooterContactId)
                  .OrderBy(s => s.SortOrder)
                  .Select(item => new MenugroupViewModel
                  {
                      Id = item.Id,
                      Name = item.Name,
                      PageId = item.PageId,
                      ParentId = item.ParentId,
                      IsParent = item.IsParent, 
                      ModalId = item.ModalId,
                      SortOrder = item.SortOrder
                  })
                  .ToList();

            HashSet<int> contactModalIds = menuGroupsBusinessService.CreateHashsetForMenugroupModalIds(footerContacts);

            // Modals for all contact children are loaded together and split per child below.
            List<ModalViewModel> modalsOfFooterContact = db.Modals
              .Where(modal => contactModalIds.Contains(modal.Id))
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
                  Icon = item.Icon
              })
              .ToList();

            foreach (MenugroupViewModel menugroupViewModel in footerContacts) 
            {

                var modalViewModels = modalsOfFooterContact.Where(modalViewModel => modalViewModel.Id == menugroupViewModel.ModalId).ToList();
                // Uses the same ViewData key scheme as locations and header icons.
                ViewData[menugroupViewModel.Id.ToString()] = modalViewModels;

            }

           /* EMAIL */
           List<MenugroupViewModel> emailMenugroups = db.Menugroups
            .Where(s => s.Name == "Emails" && s.SubHome ==0  )
            .OrderBy(s => s.SortOrder)
               .Select(item => new MenugroupViewModel
               {
                   Id = item.Id,
                   Name = item.Name,
                   PageId = item.PageId,
                   ParentId = item.ParentId,
                   IsParent = item.IsParent,
                   ModalId = item.ModalId,
                   SubHome = item.SubHome
               }).ToList();

            // Unlike locations and contacts, the email section uses the ModalId of the first
            // "Emails" menugroup rather than its Id, and loads that one modal directly. It falls
            // back to 0 when no such menugroup exists or its ModalId is null.
            int FooterEmailId = 0;
            if (emailMenugroups.Count > 0){
               FooterEmailId = emailMenugroups[0].ModalId ?? 0;
            }
           
            List<ModalViewModel> modalsOfFooterEmail = db.Modals
             .Where(s => s.Id == FooterEmailId).Select(item => new ModalViewModel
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
             })
             .ToList();
           
          
            /* COMPANY LOGO */
            //select an extlink Img and set it's size to 100%
            var companyLogo = db.Extlinks
              .Where(s => s.Title == "Company Logo")
              .Select(item => new
              {
                  item.Title,
                  item.Img,
                  item.ImagePercentage,
                  item.Alignment

              })  .First();
            // First() throws when no "Company Logo" extlink exists, so that row is required. A
            // null ImagePercentage makes .Value throw, and the catch turns that into 100.
            int companyLogoPercentage;
            try {
                companyLogoPercentage = companyLogo.ImagePercentage.Value;
            }
            catch (Exception) {
                companyLogoPercentage = 100;
            }

            /* QUICKLINKS IMG */
            var quickLinksLogo = db.Extlinks
              .Where(s => s.Title == "Quick Links Logo")
              .Select(item => new
              {
                  item.Title,
                  item.Img,
                  item.ImagePercentage
              })
              .First();
            
            // Same rule for the "Quick Links Logo" extlink: the row must exist, and a null
            // percentage becomes 100.
            int quickLinksLogoPercentage;  

            try {
                quickLinksLogoPercentage = quickLinksLogo.ImagePercentage.Value;
            }
            catch(Exception){
                quickLinksLogoPercentage = 100;
            }

            /* FOOTER LOGO */
             //select an extlink Img and set it's size to 100%
            var footerLogo = db.Extlinks
              .Where(s => s.Title == "Footer Logo")
              .Select(item => new
              {
                  item.Id,
                  item.Title,
                  item.Img,
                  item.ImagePercentage,
                  item.BannerColor

              })
              .First();
            
             // Same rule for the "Footer Logo" extlink, whose percentage scales a fixed 70-pixel
             // size further down.
             int footerLogoPercentage;  

            try {
                footerLogoPercentage = footerLogo.ImagePercentage.Value;
            }
            catch(Exception){
                footerLogoPercentage = 100;
            }
            
            string bannerColor;  

            try {
                // A null BannerColor becomes "#000000", which ViewBag.ExLinkBanner receives.
                bannerColor = footerLogo.BannerColor ?? "#000000";
            }
            catch(Exception){
                bannerColor = "#000000";
            }



            
             
            /* VARIABLES FOR CODE BEHIND QUICKLINKS IMGS */
            double origWidthComp = 425;
            // Box the logos are fitted into: the company logo is fitted to 425 wide or 300 high,
            // and the quick-links logo to 270 wide or 120 high.
            double origWidthSN = 270;
            double origHeightComp = 300;
            double origHeightSN = 120;
            double imgWidthComp=0;
            double imgHeightComp=0;
            double normalWidthComp=0;
            double normalHeightComp=0;

            double imgWidthSN=0;
            double imgHeightSN=0;
            double normalWidthSN=0;
            double normalHeightSN=0;
            
            // Decodes the company logo bytes with System.Drawing; the stream and image are
            // disposed when the try block ends. Any failure, such as null bytes or non-image data,
            // leaves all four sizes at 0.
            try{
             using System.IO.MemoryStream mStreamComp = new System.IO.MemoryStream(companyLogo.Img);
             using System.Drawing.Image ImageComp = System.Drawing.Image.FromStream(mStreamComp);
             imgWidthComp = ImageComp.Width;
             imgHeightComp = ImageComp.Height;
             normalWidthComp = ImageComp.Width;
             normalHeightComp = ImageComp.Height;
            }catch(Exception)
            {
             imgWidthComp=0;
             imgHeightComp=0;
             normalWidthComp=0;
             normalHeightComp=0;
            };

             // Fits by orientation, keeping the aspect ratio. For 850x300 the image is wider, so
             // width becomes 425 and height 425/850*300 = 150. For 200x400 it is taller, so height
             // becomes 300 and width 300/400*200 = 150. Square images and failed decodes (0x0)
             // take the last branch and become 170x170, so the divisions never run with a zero
             // size.
             if(imgWidthComp>imgHeightComp) {
             imgWidthComp = origWidthComp;
             imgHeightComp = (origWidthComp/normalWidthComp*normalHeightComp);
            }
            else if (imgWidthComp < imgHeightComp){
              imgWidthComp = (origHeightComp/normalHeightComp*normalWidthComp);
              imgHeightComp= origHeightComp;
            }
            else{
              imgWidthComp = 170;
              imgHeightComp = 170;
            };


             // Same decoding for the quick-links logo bytes, with the same zero fallback.
             try{
             using System.IO.MemoryStream mStreamSN = new System.IO.MemoryStream(quickLinksLogo.Img);
             using System.Drawing.Image ImageSN = System.Drawing.Image.FromStream(mStreamSN);
             imgWidthSN = ImageSN.Width;
             imgHeightSN = ImageSN.Height;
             normalWidthSN= ImageSN.Width;
             normalHeightSN = ImageSN.Height;
            }catch(Exception)
            {
             imgWidthSN = 0;
             imgHeightSN = 0;
             normalWidthSN = 0;
             normalHeightSN = 0;
            };

             // Same fitting with the 270/120 box. For example, 540x180 becomes 270x90, and a
             // square or undecodable image becomes 90x90.
             if(imgWidthSN>imgHeightSN) {
             imgWidthSN = origWidthSN;
             imgHeightSN = (origWidthSN/normalWidthSN*normalHeightSN);
            }
            else if (imgWidthSN < imgHeightSN){
              imgWidthSN =( origHeightSN/normalHeightSN*normalWidthSN);
              imgHeightSN =origHeightSN;
            }
            else{
              imgWidthSN = 90;
              imgHeightSN = 90;
            };

             
            /* VARIABLES FOR CODE IN VIEWS*/

            ViewBag.ExLinkBanner = bannerColor;
            // Percentages are passed on as whole numbers (for example 80), after the null-to-100
            // fallback.
            ViewBag.ExLinkCompLogoPer = companyLogoPercentage;
            ViewBag.ExLinkSideNavLogoPer = quickLinksLogoPercentage;
            ViewBag.ExLinkFooterLogoPer = footerLogoPercentage;
            
            //COMPANY LOGO
            double companyLogoScale = (double)companyLogoPercentage/(100);//scceeding percentage to multiply
            // Two scales from one percentage. At 80%, the scale is 0.8 and the mini scale is
            // 80/141.6666 ≈ 0.565.
            double companyLogoScaleMini = (double)companyLogoPercentage/(141.6666);//percentage that has no scaling to calculate css left and top
            double compHalfWidth = imgWidthComp*companyLogoScale;//scaled planned width for positioning on home.html
            double compHalfHeight = imgHeightComp*companyLogoScale;//scaled planned height for positioning on home.html
            double compHalfWidthP = imgWidthComp*companyLogoScaleMini;//scaled without scaling factor width
            double compHalfHeightP = imgHeightComp*companyLogoScaleMini;//scaled withoput scaling factor height
            // Natural pixel size as decoded, or 0 when decoding failed.
            ViewBag.CompLogoWActual = normalWidthComp;
            ViewBag.CompLogoHActual = normalHeightComp;
            string compHalfWidthStr = compHalfWidth.ToString() + "px";
            string compHalfHeightStr = compHalfHeight.ToString() + "px";
            string compHalfWidthPStr = compHalfWidthP.ToString() + "px";
            string compHalfHeightPStr = compHalfHeightP.ToString() + "px";
            // Vertical centring offsets. With a fitted height of 150 at 80%, the scaled height is
            // 120, so CompTopOffset = (170-120)/2+10 = 35px. The mini height is about 84.7, giving
            // CompTopOffsetMini ≈ 45.3px and CompTopOffsetMiniMid ≈ 27.6px. Values are not
            // rounded, so the strings can carry many decimal digits.
            string compTopOffset = ((170 - compHalfHeight)/2 + 10).ToString() + "px";
            string compTopOffsetMini = (120 - compHalfHeightP + 10).ToString() + "px";
            string compTopOffsetMiniMid = ((120 - compHalfHeightP)/2 + 10).ToString() + "px";
            ViewBag.CompLogoWidth = compHalfWidth;
            ViewBag.CompLogoHeight = compHalfHeight;
            ViewBag.CompLogoWidthMini = compHalfWidthP;
            ViewBag.CompLogoHeightMini= compHalfHeightP;
            ViewBag.CompLogoWidthStr = compHalfWidthStr;
            ViewBag.CompLogoHeightStr = compHalfHeightStr;
            ViewBag.CompLogoWidthMiniStr = compHalfWidthPStr;
            ViewBag.CompLogoHeightMiniStr= compHalfHeightPStr;
            ViewBag.CompTopOffset = compTopOffset;
            ViewBag.CompTopOffsetMini = compTopOffsetMini;
            ViewBag.CompTopOffsetMiniMid = compTopOffsetMiniMid;
            
            //SIDE NAV LOGO
            double quickLinksLogoScale = (double)quickLinksLogoPercentage/(100);
            // The quick-links logo is scaled by its own percentage. For example, 270x90 at 50%
            // becomes 135x45.
            double compHalfWidthSN = imgWidthSN*quickLinksLogoScale;
            double compHalfHeightSN = imgHeightSN*quickLinksLogoScale;

            string compHalfWidthSNStr = compHalfWidthSN.ToString() + "px";
            string compHalfHeightSNStr = compHalfHeightSN.ToString() + "px";
            ViewBag.SideNavLogoWStr = compHalfWidthSNStr;
            ViewBag.SideNavLogoHStr = compHalfHeightSNStr;

            ViewBag.SideNavLogoWidth = compHalfWidthSN;
            ViewBag.SideNavLogoHeight = compHalfHeightSN;

            string compTopOffsetSideBar1;
            string compTopOffsetSideBar2;
            string compTopOffsetSideBar3;

            // Each offset is a base plus (45 - height/2), which centres the logo in a 90-pixel
            // band. The branch depends on the company logo's Alignment, not the quick-links
            // logo's. With height 45: bar1 is 74.5px; bar2 is 48.5px, or 94.5px when Alignment is
            // 2; bar3 is 122.5px, or 94.5px when Alignment is 2.
            if(companyLogo.Alignment != 2){
            compTopOffsetSideBar1 = (52 + (45 - compHalfHeightSN/2)).ToString() + "px";
            compTopOffsetSideBar2 = (26 + (45 - compHalfHeightSN/2)).ToString() + "px";
            compTopOffsetSideBar3 = (100 + (45 - compHalfHeightSN/2)).ToString() + "px";
            }else{
            compTopOffsetSideBar1 = (52 + (45 - compHalfHeightSN/2)).ToString() + "px";
            compTopOffsetSideBar2 = (72 + (45 - compHalfHeightSN/2)).ToString() + "px";
            compTopOffsetSideBar3 = (72 + (45 - compHalfHeightSN/2)).ToString() + "px";
            }

            // 22.5px for a 45-pixel logo, and negative once the scaled height exceeds 90.
            string compTopOffsetSideNav = (45 - compHalfHeightSN/2).ToString() + "px";

            ViewBag.SideNavTopOffsetSideBar1 = compTopOffsetSideBar1;
            ViewBag.SideNavTopOffsetSideBar2 = compTopOffsetSideBar2;
            ViewBag.SideNavTopOffsetSideBar3 = compTopOffsetSideBar3;
            ViewBag.SideNavTopOffsetSideNav = compTopOffsetSideNav;

            //FOOTER LOD0
            int origWidthFoot = 70;//no width is supplied so the desired dimension is set here both in 'ImagePercentage' and in the css in the layout
            // Footer logo size is 70 pixels times its percentage, centred in 60 pixels. At 100% it
            // is 70px with offset (60-70)/2 = -5px; at 50% it is 35px with offset 12.5px.
            double footerLogoScale = (double)footerLogoPercentage/100;
            double compHalfWidthFoot = origWidthFoot*footerLogoScale;
            string compHalfWidthFootHeightStr = compHalfWidthFoot.ToString() + "px";
            string compFooterTopOffset = ((60 - compHalfWidthFoot)/2).ToString() + "px";

            ViewBag.FooterLogoWidthHeightStr = compHalfWidthFootHeightStr;
            ViewBag.FooterLogoWidthHeight = compHalfWidthFoot;
            ViewBag.FooterTopOffset = compFooterTopOffset;

            /* ADDITIONAL VARIABLES REQUIRED BY VIEWS FOR HOME ITEMS */

            ViewBag.MenuFooter = menuFooter; //The app requires a global Model, couldn't give with these variables, so I used viewbag
            // The view reads all menu, item and footer lists from these ViewBag entries rather
            // than from a model.
            ViewBag.MenuHeader = menuheader;
            ViewBag.MenuFooterItems = menuFooterItems;
            ViewBag.MenuHeaderItems = menuHeaderItems;
            ViewBag.HeaderIcons = headerIconsMenugroups;
            ViewBag.ModalItems = modalsOfHomeItems;
            ViewBag.SubMenus = subMenus;
            ViewBag.PdfItems = pdfsOfHomeItems;
            ViewBag.ExLinkItems = extLinksOfHomeItems;
            // The same extlink list is exposed under two keys.
            ViewBag.ExLinkItems2 = extLinksOfHomeItems;
            ViewBag.PageItems = pagesOfHomeItems;
            ViewBag.HomeItems = homeItemsMenugroups;
            ViewBag.ModalIntro = modalOfHomeIntro;
            ViewBag.Location = footerLocations;
            ViewBag.Contact = footerContacts;
            ViewBag.ModalEmail = modalsOfFooterEmail;

            // The "Company Logo" row is read again as a full entity for the size band and
            // alignment; the First() query above has already required it to exist.
            Extlink exlogo = db.Extlinks
              .Where(s => s.Title == "Company Logo")    
              .FirstOrDefault();

           // Convert.ToInt32 on a null nullable value gives 0. This uses the raw stored value, not
           // the 100 fallback above. Bands: 70 or more gives "28%" and 25; 65 to 69 gives "23%"
           // and 20; anything lower, including null, gives "18%" and 15.
           int logoPercentage = Convert.ToInt32(exlogo.ImagePercentage);
           
           if(logoPercentage >= 70) {
             ViewBag.lpercent ="28%";
             ViewBag.lp = 25;
           }

           else if(logoPercentage >= 65 && logoPercentage <70){
             ViewBag.lpercent ="23%";
             ViewBag.lp = 20;
           }
           else {
             ViewBag.lp = 15;
             ViewBag.lpercent ="18%";
           }

           ViewBag.LogoAlign = exlogo.Alignment;


           // Query to obtain the icon favicon
            var exFavicon = db.Extlinks
              .Where(s => s.Title.Equals("Favicon"))    
              .FirstOrDefault();

            // Only the id of the "Favicon" extlink is passed. Dereferencing it requires that row
            // to exist.
            ViewBag.Favicon = (exFavicon.Id);

            // Runs once per email modal loaded above. If none was found, the Email and Sysemail
            // ViewBag entries are never assigned rather than set to null.
            foreach (pagebuilder.ViewModel.ModalViewModel modal in modalsOfFooterEmail)
            {
                if (modal.Email != null)  
                {
                   
                   //Content of Email field in the created modal must be separated by a comma

                    List<string> maillist = new List<string>();
                    List<string> maillist1 = new List<string>();
                    List<string> maillist2 = new List<string>();
                    List<string> maillist3 = new List<string>();
                    List<string> maillist4 = new List<string>();
                    List<string> maillist5 = new List<string>();
                    List<string> sysemaillist = new List<string>();


                    string mail = modal.Email.ToString();
                    // Entries are split on commas and trimmed. Any entry containing "sys_" goes to
                    // Sysemail. The others are grouped by position in threes: positions 0-2 go to
                    // Email1, 3-5 to Email2, and so on up to 15-17 for Email6. Positions count
                    // sys_ entries too. For example, "a, b, sys_c, d, e" gives Email1 [a, b],
                    // Email2 [d, e] and Sysemail [sys_c]. Non-sys entries from position 18 onward
                    // are placed in no list.
                    string[] mails = mail.Split(',');
                        for (int i = 0; i <= mails.Length - 1; i += 1)
                        {
                          if(mails[i].Trim().Contains("sys_")){
                            sysemaillist.Add(mails[i].Trim());

                            }else{
                              // Because | binds tighter than ||, this evaluates as i==0 || (i==1 |
                              // i==2), which selects the same three positions as a chain of ||.
                              if(i==0 || i==1 |i==2){
                                maillist.Add(mails[i].Trim()); 
                              }
                              if(i==3 || i==4 |i==5){
                                maillist1.Add(mails[i].Trim());
                              }
                              if(i==6 || i==7 |i==8){
                                maillist2.Add(mails[i].Trim());
                              }
                              if(i==9 || i==10 |i==11){
                                maillist3.Add(mails[i].Trim());
                              }
                              if(i==12 || i==13 |i==14){
                                maillist4.Add(mails[i].Trim());
                              }
                              if(i==15 || i==16 |i==17){
                                maillist5.Add(mails[i].Trim());
                              }
                              
                            }
                        }
                        ViewBag.Email1 = maillist;
                        ViewBag.Email2 = maillist1;
                        ViewBag.Email3 = maillist2;
                        ViewBag.Email4 = maillist3;
                        ViewBag.Email5 = maillist4;
                        ViewBag.Email6 = maillist5;
                        ViewBag.Sysemail = sysemaillist;
                } else{
                    ViewBag.Email1 = null;
                    ViewBag.Email2 = null;
                    ViewBag.Email3 = null;
                    ViewBag.Email4 = null;
                    ViewBag.Email5 = null;
                    ViewBag.Email6 = null;
                    ViewBag.Sysemail = null;
                }
            }

            //generate HomeCarouselId's array
            List<ModalViewModel> modalOfHomeCarousel = db.Modals
             .Where(modal => ( modal.Title == "Homepage Carousel" && modal.MenugroupId == null))
             .Select(item => new ModalViewModel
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

             })
             .ToList();

            // Carousel modals not tied to any menugroup, passed with their count for the view's
            // slide loop.
            ViewBag.AniIntro = modalOfHomeCarousel;
            ViewBag.AniIntroCount = modalOfHomeCarousel.Count();

             // Maintext of each "Homepage Carousel" modal is split on '@' into trimmed parts; for
             // example, "Welcome @ Our services" gives ["Welcome", "Our services"]. If several
             // modals match, the last one wins. A null Maintext sets an empty string, and no
             // matching modal leaves IntroText unset.
             foreach (pagebuilder.ViewModel.ModalViewModel modal in modalOfHomeIntro)
             {
                 if (modal.Maintext != null) 
                 {
                    List<string> introText = new List<string>();
                    string maintext = modal.Maintext.ToString();
                    string[] maintextParts = maintext.Split('@');
                    for (int n = 0; n <= maintextParts.Length - 1; n += 1)
                    {              
                     introText.Add(maintextParts[n].Trim());
                    }
                    ViewBag.IntroText = introText ;
                 }
                 else{
                     ViewBag.IntroText = "" ;
                 }
             }


             //Generates a data array for each menugroup which passes the index to be used by the card grid built in modal via boostrap
             foreach (pagebuilder.ViewModel.ModalViewModel modal in modalsOfHomeItems)
             {
                 // Maintext of each home-item modal is read as a comma list of trimmed strings and
                 // stored as ViewData["Modal" + id]. For example, modal 8 with "3, 5,9" gives
                 // ViewData["Modal8"] = ["3","5","9"]. The prefix keeps these keys apart from the
                 // plain numeric keys used above. Modals with null Maintext get no entry.
                 if (modal.Maintext != null) 
                 {
                    string id = modal.Id.ToString();
                    List<string> newids = new List<string>();
                    string maintext = modal.Maintext.ToString();
                    string[] maintextParts = maintext.Split(',');
                    for (int n = 0; n <= maintextParts.Length - 1; n += 1)
                     {              
                      newids.Add(maintextParts[n].Trim());
                     }
                    ViewData["Modal" + id] = newids;
                 }
             }


          // FEEDS
          List<FeedViewModel> feedOfTwitter = db.Feeds
          .Where(s => s.EnableFeed == "Twitter")
          .Select(item => new FeedViewModel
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

            })
          .ToList();

          // Feeds are chosen only by the EnableFeed text, "Twitter" or "Home"; neither query
          // filters on Enb.
          List<FeedViewModel> feedOfHome = db.Feeds
          .Where(s => s.EnableFeed == "Home")
          .Select(item => new FeedViewModel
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

            })
          .ToList();

          ViewBag.FeedPop = feedOfTwitter;
          ViewBag.FeedPop2 = feedOfHome;

          // Renders the view named after the action, which reads everything from ViewBag and
          // ViewData.
          return View();
        }

        // This function is intended to pass the Carousel images or slide images stored in the page database as byte
        // and converts them to actual images.
        public ActionResult RetrieveImage(int id)
        {
            // Bytes come from the Extlinks row with this id and are sent as image/jpg whatever
            // their actual format. A missing row or null Img returns null instead of a file.
            byte[] cover = GetImageFromDataBase(id);

            if (cover != null)
            {
                return File(cover, "image/jpg");
            }
            else
            {
                return null;
            }
        }

        public byte[] GetImageFromDataBase(int Id)
        {
            // Selects only the Img column, so the rest of the row is not loaded.
            var q = (from temp in db.Extlinks where temp.Id == Id select temp.Img);

            byte[] cover = q.FirstOrDefault();

            return cover;
        }

        /// <summary>
        /// Template actions that only set a message and render their views.
        /// </summary>
        public ActionResult About()
        {
            ViewBag.Message = "Your application description page.";

            return View();
        }

        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }

        // This function sets the status of the menugroup1
        [Authorize]
        public ContentResult Qlink(int id)
        {
            // Writes the id argument into Enb of menugroup 1, the value Index exposes as
            // ViewBag.Q, so that row must exist. Only authenticated users may call it. The context
            // is disposed after SaveChanges, before Common.ReCache runs, and the response is
            // always the text "true".
            using (var entities = new pbwebEnt())
            {
                var q = entities.Menugroups
              .Where(s => s.Id == 1)
               .FirstOrDefault();

               q.Enb = id;
               entities.SaveChanges();
              
              }

              Common.ReCache();
              return Content("true");
        }

        public ContentResult GetPdfLink(int id)
        {
             string q = "";
            using (var entities = new pbwebEnt())
            {
                var t = entities.Pdfs
              .Where(s => s.Id == id)
               .FirstOrDefault();

               // Null when no PDF has this id or its ExLink is null, in which case the response
               // body is empty.
               q = t?.ExLink;
              }
              return Content(q);
        }

        public ContentResult GetAllid(int id)
        {
             string w = "";
             // Joins the returned ids with a leading colon and skips zeros. For example, [3, 0, 7]
             // gives ":3:7". The second argument passed is 5.
             var li = pagesRepository.GetCurrentPageAndDescendantPagesIds(id, 5);
           
            foreach (int item in li)
            {   if(item!=0){
                var ss = System.Convert.ToString(item);
                w = (w + ":" + ss);
             }
            }
            return Content(w);
        }

       

        /// <summary>
        /// Renders the form page; RepUrl2 renders the same view after it runs.
        /// </summary>
        public ActionResult RepURL()
        {
           return View();
        }




        [Authorize]
        public ActionResult RepUrl2(string a, string b)
        {
            // For an authenticated user, replaces every occurrence of a with b in the SubContent
            // of every page.
            using (var entities = new pbwebEnt())
            {
                var pagelist = entities.Pages.ToList();

                foreach (pagebuilder.Model.Page page in pagelist)
                {

                    string subContent = page.SubContent;
                    // Pages with no SubContent are skipped. An empty a is also skipped, since
                    // string.Replace throws on an empty search string. A null b removes each
                    // match.
                    if (string.IsNullOrEmpty(subContent) || string.IsNullOrEmpty(a))
                    {
                        continue;
                    }
                    subContent = subContent.Replace(a, b);

                    // Pages are read through the local context but written through the
                    // controller's db. SaveChanges runs once per page, even when the text did not
                    // change.
                    var storedPage = db.Pages
                .Where(s => s.Id == page.Id)
                 .FirstOrDefault();
                    storedPage.SubContent = subContent;
                    db.SaveChanges();

                }
            }
            // Runs only after every page has been saved.
            Common.ReCache();
            return View("RepURL");
        }
        
        /// <summary>
        /// Returns the partial view named after the action; the menu_type and menu_id arguments are
        /// bound from the request.
        /// </summary>
        public PartialViewResult HomeTile(int menu_type, int menu_id)
        {
           
            return PartialView();
        }
        



        public ActionResult ModalImages(int id)
        {
            // Same as RetrieveImage but reads Img from the Modals table.
            byte[] cover = GetModalImageFromDataBase(id);

            if (cover != null)
            {
                return File(cover, "image/jpg");
            }
            else
            {
                return null;
            }
        }
        
        //This function is intended to pass the Modal display images stored in the database as byte
        //and converts them to actual images
        public byte[] GetModalImageFromDataBase(int Id)
        {
            // Selects only the modal's Img column; FirstOrDefault yields null when no modal has
            // this id.
            var q = (from temp in db.Modals where temp.Id == Id select temp.Img);

            byte[] cover = q.FirstOrDefault();

            return cover;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the shared context only when disposing is true, then lets the base
                // controller dispose its own resources.
                db.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
