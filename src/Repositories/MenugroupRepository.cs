/*
 * Reads the menu group hierarchy: single lookups, direct children, and a level-by-level walk that
 * gathers a group and its descendants down to a given depth. Each query method opens and disposes
 * its own context, so the walk issues one children query per visited group.
 */
using pagebuilder.Model;
using System.Collections.Generic;
using System.Linq;

namespace pagebuilder.Repositories
{
    public class MenugroupRepository
    {
        private readonly pbwebEnt dbContext = new pbwebEnt();  

        /// <summary>
        /// Returns null when no group has the id; SingleOrDefault throws if more than one does.
        /// </summary>
        public int? GetPageId(int? menuGroupId)
        {
            using (var context = new pbwebEnt())
            {
                var contextData = context.Menugroups.Where(mg => mg.Id == menuGroupId).Select(mg => mg.PageId).SingleOrDefault();

                return contextData;
            }
        }

        /// <summary>
        /// Breadth-first walk in which counter is the current level and remainingInLevel counts the
        /// queued groups left in it. Depth 0 returns only the start id. For depth 1 and group 5
        /// with children 7 and 8: 5 is dequeued, 7 and 8 are added, counter becomes 2, and the loop
        /// stops with [5, 7, 8].
        /// </summary>
        public List<int> GetCurrentMenuGroupAndDescendantMenuGroupIds(int menuGroupId, int depth = 0)
        {
            List<int> menuGroupIds = new List<int>();
            int countLimit = depth;
            int counter = 1;
            int remainingInLevel = 1;
            Queue<int?> mgQueue = new Queue<int?>();

            mgQueue.Enqueue(menuGroupId);
            menuGroupIds.Add(menuGroupId);

            while (mgQueue.Any() && counter <= countLimit)
            {
                int? queueItem = mgQueue.Dequeue();               
                remainingInLevel--;

                var children = GetChildrenMenuGroupIds(queueItem);

                if (children.Any())
                {
                    foreach (int item in children)
                    {
                        mgQueue.Enqueue(item);
                        menuGroupIds.Add(item);
                    }
                }

                if (remainingInLevel == 0)
                {
                    counter++;
                    remainingInLevel = mgQueue.Count;
                }
            }

            return menuGroupIds;
        }

        public List<int> GetChildrenMenuGroupIds(int? parentMenuGroupId)
        {
            using (var context = new pbwebEnt())
            {
                // Children whose PageId is 0 are skipped, and the results come back in SortOrder.
                var menuGroupIds = context.Menugroups.Where(mg => mg.ParentId == parentMenuGroupId && mg.PageId != 0)
                    .OrderBy(mg => mg.SortOrder).Select(mg => mg.Id).ToList();

                return menuGroupIds;
            }
        }

        public List<Menugroup> GetMenugroups(List<int> menugroupIds)
        {
            var menuGroups = new List<Menugroup>();

            using (var context = new pbwebEnt())
            {
                foreach (var id in menugroupIds)
                {
                    // Find gives null for an unknown id, and that null is added as is, so the
                    // result keeps the input's length and order.
                    var menuGroup = context.Menugroups.Find(id);

                    menuGroups.Add(menuGroup);
                }                
            }

            return menuGroups;
        }

        public List<Menugroup> GetQuicklinksMenugroups()
        {
            using (var context = new pbwebEnt())
            {
                // Selects the group with Id 1 plus its direct children.
                var quicklinkMenugroups = context.Menugroups.Where(item => item.Id == 1 || item.ParentId == 1).ToList();

                return quicklinkMenugroups;
            }
        }

        public List<Menugroup> GetQuicklinksMenugroupsSubHome(int? pid)
        {
            using (var context = new pbwebEnt())
            {
                var quicklinkMenugroups = context.Menugroups.Where(item => item.ParentId == pid).ToList();

                return quicklinkMenugroups;
            }
        }
    }
}
