/*
 * Holds a page's meta description and keywords. Only the constructor sets them, they are read
 * through getter-only properties, and null values are kept as given.
 */
namespace solnovex.DataTransferObject
{
    public class PageMetadataVO
    {
        string metaDescription;
        string metaKeywords;

        public PageMetadataVO(string metaDescription, string metaKeywords)
        {
            this.metaDescription = metaDescription;
            this.metaKeywords = metaKeywords;
        }

        public string MetaDescription { get => metaDescription;}
        public string MetaKeywords { get => metaKeywords;}
    }
}
