/*
 * Reads and updates pages, and walks the menu tree to relate pages to each other. Pages sit in the
 * tree through Menugroup rows whose PageId points at them, so the parent, child and sibling
 * lookups self-join Menugroups on ParentId and keep only rows with a positive PageId. Each method
 * opens and disposes its own context, so no tracked entities are shared between calls. The
 * descendant lookup hands the tree walk to MenugroupRepository and maps the menu-group ids it
 * returns back to page ids.
 */
using pagebuilder.Model;
using solnovex.DataAccess;
using solnovex.Utils;
using System.Collections.Generic;
using System.Linq;

namespace pagebuilder.Repositories
{
    public class PagesRepository : ApplicationRepository
    {
        /// <summary>
        /// Used only by GetCurrentPageAndDescendantPagesIds, to list the menu groups below a page's
        /// group.
        /// </summary>
        private readonly MenugroupRepository menugroupRepository = new MenugroupRepository();

        public Page RetrievePage(int? pageId)
        {
            using (var context = GetPageBuilderDbContext())
            {
                // Null when no page has that id.
                return context.Pages.Where(pg => pg.Id == pageId).FirstOrDefault();
            }
        }

        public void ChangePagePassword(int? pageId, string newPassword)
        {
            // Single-page form of the bulk update, so one page gets the same stored-password
            // conversion as many.
            MassChangePagePassword(new List<int?> { pageId }, newPassword);
        }

        public void MassChangePagePassword(List<int?> pageIds, string newPassword)
        {
            using (var context = GetPageBuilderDbContext())
            {
                // Ids with no page are skipped, and an empty list changes nothing but still calls
                // SaveChanges. Each matched page stores what PagesUtils.DbPagePasswordOf returns
                // for the text, not the text as passed.
                foreach (var page in context.Pages.Where(pg => pageIds.Contains(pg.Id)).ToList())
                {
                    page.Password = PagesUtils.DbPagePasswordOf(newPassword);
                }
                context.SaveChanges();
            }
        }

        public string RetrievePagePassword(int? pageId)
        {
            using (var context = GetPageBuilderDbContext())
            {
                return context.Pages.Where(pg => pg.Id == pageId).Select(pg => pg.Password).FirstOrDefault();
            }
        }

        public int? GetMenuGroupIdOfPage(int? pageId)
        {
            using (var context = GetPageBuilderDbContext())
            {
                // The cast to int? makes FirstOrDefault give null rather than 0 when no menu group
                // points at the page.
                return context.Menugroups.Where(mg => mg.PageId == pageId).Select(mg => (int?)mg.Id).FirstOrDefault();
            }
        }

        public int? GetParentPageId(int? pageId)
        {
            using (var context = GetPageBuilderDbContext())
            {
                // Joins the page's menu entry to its parent entry. A parent whose PageId is null
                // or 0 does not count, so a page under a bare heading gets null.
                var parentPageId = (from item in context.Menugroups
                                    join parent in context.Menugroups on item.ParentId equals parent.Id
                                    where item.PageId == pageId && parent.PageId > 0
                                    select parent.PageId).FirstOrDefault();
                return parentPageId;
            }
        }

        public List<int?> GetChildrenPageIds(int? pageId)
        {
            using (var context = GetPageBuilderDbContext())
            {
                // Children are entries whose ParentId is an entry of this page, ordered by
                // SortOrder; entries without a page are left out.
                return (from item in context.Menugroups
                        join child in context.Menugroups on item.Id equals child.ParentId
                        where item.PageId == pageId && child.PageId > 0
                        orderby child.SortOrder
                        select child.PageId).ToList();
            }
        }

        public List<int?> GetSiblingPageIds(int? pageId)
        {
            using (var context = GetPageBuilderDbContext())
            {
                // Siblings share the page entry's ParentId, with the page itself excluded and
                // entries without a page left out.
                return (from item in context.Menugroups
                        join sibling in context.Menugroups on item.ParentId equals sibling.ParentId
                        where item.PageId == pageId && sibling.PageId > 0 && sibling.PageId != pageId
                        orderby sibling.SortOrder
                        select sibling.PageId).ToList();
            }
        }

        public bool CheckIfPageIsParent(int? pageId, int? parentPageId)
        {
            // The null check is needed because a page with no parent gets null from
            // GetParentPageId, and that null would otherwise equal a null parentPageId.
            return parentPageId != null && GetParentPageId(pageId) == parentPageId;
        }

        public bool CheckIfPageIsSibling(int? pageId, int? otherPageId)
        {
            return GetSiblingPageIds(pageId).Contains(otherPageId);
        }

        public List<int?> GetCurrentPageAndDescendantPagesIds(int? pageId, int depth)
        {
            int? menuGroupId = GetMenuGroupIdOfPage(pageId);
            if (menuGroupId == null)
            {
                // A page in no menu still yields a list holding just itself; the tests expect
                // {99999} for an unknown id.
                return new List<int?> { pageId };
            }

            // depth limits how many levels below the page's group are walked; the tests expect
            // depth 0 to give only page 53 and depth 1 to add 57 and 62.
            List<int> menuGroupIds = menugroupRepository.GetCurrentMenuGroupAndDescendantMenuGroupIds(menuGroupId.Value, depth);
            using (var context = GetPageBuilderDbContext())
            {
                var pageIdsOfMenuGroups = context.Menugroups
                    .Where(mg => menuGroupIds.Contains(mg.Id) && mg.PageId > 0)
                    .Select(mg => new { mg.Id, mg.PageId })
                    .ToList();
                // The order follows each group's position in the list from MenugroupRepository and
                // is computed in memory after ToList. Distinct drops a page that is reached
                // through several menu groups.
                return pageIdsOfMenuGroups
                    .OrderBy(mg => menuGroupIds.IndexOf(mg.Id))
                    .Select(mg => mg.PageId)
                    .Distinct()
                    .ToList();
            }
        }

        public List<Page> GetPageViaStartsWith(string searchTerm, int numberOfPages = 0)
        {
            using (var context = GetPageBuilderDbContext())
            {
                // Matching ignores case because both sides are lowered; a numberOfPages of zero or
                // less returns every match.
                var pages = context.Pages.Where(pg => pg.Title.ToLower().StartsWith(searchTerm.ToLower())).OrderBy(pg => pg.Title);
                return numberOfPages > 0 ? pages.Take(numberOfPages).ToList() : pages.ToList();
            }
        }
    }
}
