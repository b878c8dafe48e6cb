/*
 * Serves menu group data by combining a menugroup repository and a pages repository, which each
 * service instance creates for itself. The child lookups first find a parent menu group id, either
 * given directly or taken from a page, then load that group's child ids, and then load the rows
 * for those ids. The quicklink methods load rows from the repository, sort them by SortOrder and
 * copy each one into a view model. The hashset helpers collect the distinct non-null page, PDF,
 * external-link or modal ids from such view models, so a caller can fetch each referenced item
 * once.
 */
using pagebuilder.Model;
using pagebuilder.Repositories;
using pagebuilder.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace solnovex.BusinessService
{
    public class MenuGroupsBusinessService
    {

        /// <summary>
        /// Each instance builds its own repositories; nothing shown shares them between service
        /// instances.
        /// </summary>
        private readonly MenugroupRepository menugroupRepository = new MenugroupRepository();
        private readonly PagesRepository pagesRepository = new PagesRepository();

        /// <summary>
        /// Passes the repository's nullable result through unchanged, so a menu group with no page
        /// id gives null.
        /// </summary>
        public Nullable<int> RetrievePageId(int menuGroupId)
        {
            Nullable<int> pageId = this.menugroupRepository.GetPageId(menuGroupId);
            return pageId;
        }


        public List<Menugroup> RetrieveChildMenuGroupsOfMenugroup(int menugroupId)
        {
            // Takes two repository calls, first the child ids and then the rows for exactly those
            // ids.
            List<int> children = this.menugroupRepository.GetChildrenMenuGroupIds(menugroupId);
            List<Menugroup> menugroups = this.menugroupRepository.GetMenugroups(children);
            return menugroups;

        }

        public List<Menugroup> RetrieveChildMenuGroupsOfPage(int pageId)
        {
            Nullable<int> menugroupId = this.pagesRepository.GetMenuGroupIdOfPage(pageId);
            // A page with no menu group gives an empty list rather than null, so callers can
            // iterate without a null check.
            if (menugroupId == null)
            {
                return new List<Menugroup>();
            }
            List<int> children = this.menugroupRepository.GetChildrenMenuGroupIds(menugroupId.Value);
            List<Menugroup> menugroups = this.menugroupRepository.GetMenugroups(children);
            return menugroups;
        }

        /// <summary>
        /// Entries with a null PageId are skipped and repeats collapse: PageIds 3, null, 3, 7 give
        /// {3, 7}. An empty input list gives an empty set.
        /// </summary>
        public HashSet<int> CreateHashsetForMenugroupPageIds(List<MenugroupViewModel> menugroupViewModels)
        {
            HashSet<int> pageIds = menugroupViewModels
                                                        .Where(menugroupViewModel => menugroupViewModel.PageId.HasValue)
                                                        .Select(menugroupViewModel => menugroupViewModel.PageId.Value)
                                                        .ToHashSet();
            return pageIds;
        }

        /// <summary>
        /// Uses the same filtering as the page-id helper, applied to PdfId.
        /// </summary>
        public HashSet<int> CreateHashsetForMenugroupPdfIds(List<MenugroupViewModel> menugroupViewModels)
        {
            HashSet<int> pdfIds = menugroupViewModels
                                                        .Where(menugroupViewModel => menugroupViewModel.PdfId.HasValue)
                                                        .Select(menugroupViewModel => menugroupViewModel.PdfId.Value)
                                                        .ToHashSet();
            return pdfIds;
        }

        /// <summary>
        /// Uses the same filtering as the page-id helper, applied to ExtlinkId.
        /// </summary>
        public HashSet<int> CreateHashsetForMenugroupExtLinkIds(List<MenugroupViewModel> menugroupViewModels)
        {
            HashSet<int> extLinkIds = menugroupViewModels
                                                        .Where(menugroupViewModel => menugroupViewModel.ExtlinkId.HasValue)
                                                        .Select(menugroupViewModel => menugroupViewModel.ExtlinkId.Value)
                                                        .ToHashSet();
            return extLinkIds;
        }

        /// <summary>
        /// Uses the same filtering as the page-id helper, applied to ModalId.
        /// </summary>
        public HashSet<int> CreateHashsetForMenugroupModalIds(List<MenugroupViewModel> menugroupViewModels)
        {
            HashSet<int> modalIds = menugroupViewModels
                                                        .Where(menugroupViewModel => menugroupViewModel.ModalId.HasValue)
                                                        .Select(menugroupViewModel => menugroupViewModel.ModalId.Value)
                                                        .ToHashSet();
            return modalIds;
        }

        public List<MenugroupViewModel> GetQuicklinksMenugroups()
        {
            List<Menugroup> resultsList = menugroupRepository.GetQuicklinksMenugroups();

            // OrderBy is a stable sort, so rows with equal SortOrder keep the order the repository
            // returned. The projection copies ten fields by hand, and the SubHome variant repeats
            // it, so a field added to the view model must be copied in both places.
            var query = resultsList.OrderBy(item => item.SortOrder).Select(item => new MenugroupViewModel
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

            return query;
        }
        /// <summary>
        /// pid goes straight to the repository, which decides what a null pid selects. The sorting
        /// and field copying match GetQuicklinksMenugroups.
        /// </summary>
        public List<MenugroupViewModel> GetQuicklinksMenugroupsSubHome(int? pid)
        {
            List<Menugroup> resultsList = menugroupRepository.GetQuicklinksMenugroupsSubHome(pid);

            var query = resultsList.OrderBy(item => item.SortOrder).Select(item => new MenugroupViewModel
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

            return query;
        }


    }
}
