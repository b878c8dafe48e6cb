/*
 * Manages the ordered content sections of a page. GetSubContents pairs form arrays into (enabled,
 * title, body) tuples, and GetPageContents numbers them into PageContent rows. SavePageContent
 * then replaces the page's existing rows inside a transaction scope. Delete and Insert each open
 * their own context, while reads use the service-lifetime context.
 */
using pagebuilder.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace pagebuilder.Services
{
    public class PageContentsService
    {
        private readonly pbwebEnt dbContext = new pbwebEnt();

        /// <summary>
        /// Removes every content row of the page with a single SaveChanges.
        /// </summary>
        public void Delete(int? pageId)
        {
            using (pbwebEnt obj = new pbwebEnt())
            {
                var cs = obj.PageContents.Where(x => x.PageId == pageId);

                if (cs != null)
                {
                    obj.PageContents.RemoveRange(cs);
                    obj.SaveChanges();
                }
            }
        }       
        /// <summary>
        /// SaveChanges runs after each item, so rows are written one at a time in list order.
        /// </summary>
        public void Insert(List<PageContent> pageContents)
        {
            using (var context = new pbwebEnt())
            {
                foreach (var item in pageContents)
                {
                    context.PageContents.Add(item);

                    context.SaveChanges();
                }
            }
        }
       
        public int GetPageLatestId()
        {
            var latestPageId = dbContext.Pages.Max(p => p.Id);

            return latestPageId;
        }

        public List<PageContent> GetPageContentByPageId(int pageId)
        {
            var pageContents = dbContext.PageContents.Where(x => x.PageId == pageId).ToList();

            return pageContents;
        }
        /// <summary>
        /// The page id is taken from the first item, so all items must belong to that page. An
        /// empty list does nothing.
        /// </summary>
        public void SavePageContent(List<PageContent> contents)
        {
            if (contents.Any())
            {
                try
                {
                    // Delete and Insert run inside this ambient scope. If anything throws before
                    // Complete, disposing the scope rolls both back, so the old rows survive.
                    using var scope = new TransactionScope();
                    int? pageId = contents.FirstOrDefault().PageId;

                    var queryContents = dbContext.PageContents.Where(x => x.PageId == pageId);

                    if (queryContents.Any())
                    {
                        Delete(pageId);
                    }

                    var savingModelList = new List<PageContent>();

                    // New entities copy only the five content fields, so no keys or tracking state
                    // carry over from the incoming objects.
                    foreach (var item in contents)
                    {
                        PageContent pageContent = new PageContent()
                        {
                            PageId = item.PageId,
                            SortOrder = item.SortOrder,
                            Enable = item.Enable,
                            Title = item.Title,
                            SubContent = item.SubContent
                        };

                        savingModelList.Add(pageContent);
                    }

                    Insert(savingModelList);
                    scope.Complete();
                }
                catch (Exception ex)
                {

                    // Rethrown as a plain Exception whose message joins the original message and
                    // the inner exception's text.
                    throw new Exception($"{ex.Message}, {ex.InnerException}");
                }
            }
        }        

        /// <summary>
        /// contents alternates title and body, and each even position closes a pair with the
        /// preceding title; a trailing unpaired title is dropped. enable[c] supplies pair c's flag,
        /// and pairs beyond its length are false. With pageId 0, the first pair is forced on: [A,
        /// a, B, b] with enable [false, true] gives (true, A, a), (true, B, b).
        /// </summary>
        public List<Tuple<bool, string, string>> GetSubContents(string[] contents, string[] enable = null, int pageId = 0)
        {
            List<Tuple<bool, string, string>> tuple = new List<Tuple<bool, string, string>>();
            int count = 0;

            string title = "";
            string _disable = "";

            int c = 0;

            foreach (var item in contents)
            {
                count += 1;

                if (count % 2 == 0)
                {
                    if (enable != null && enable.Length - 1 >= c)
                    {
                        _disable = enable.ToArray()[c];
                    }

                    if (enable == null)
                    {
                        _disable = "false";
                    }

                    if (c == 0 && pageId == 0) // Add Mode, Enable first content
                    {
                        _disable = "true";
                    }

                    // The flag text must be a boolean string such as "true" or "false", or
                    // Convert.ToBoolean throws.
                    tuple.Add(new Tuple<bool, string, string>(Convert.ToBoolean(_disable), title, item));
                    // Resetting here makes the next pair fall back to false when enable has no
                    // entry for it.
                    _disable = "false";
                    c++;
                }
                else
                {
                    title = item;
                }
            }

            return new List<Tuple<bool, string, string>>(tuple);
        }

        /// <summary>
        /// SortOrder follows list position starting at 0. An empty list yields null, not an empty
        /// list.
        /// </summary>
        public List<PageContent> GetPageContents(int pageId, List<Tuple<bool, string, string>> contents)
        {
            if (contents.Any())
            {
                var pageContents = new List<PageContent>();

                int c = 0;

                foreach (var item in contents)
                {
                    PageContent pageContent = new PageContent()
                    {
                        PageId = pageId,
                        SortOrder = c,
                        Enable = item.Item1,
                        Title = item.Item2,
                        SubContent = item.Item3
                    };

                    c++;

                    pageContents.Add(pageContent);
                }

                return pageContents;
            }

            return null;
        }        
    }
}
