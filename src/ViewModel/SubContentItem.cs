/*
 * Read-only item whose id, title and content are fixed once by the constructor.
 */
namespace pagebuilder.ViewModel
{
    public class SubContentItem
    {
        public SubContentItem(int id, string title, string content)
        {
            Id = id;
            Title = title;
            Content = content;
        }

        public int Id { get; }
        public string Title { get; }
        public string Content { get; }
    }
}
