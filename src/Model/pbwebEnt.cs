/*
 * Entity Framework 6 context for the site database, opened from the pbwebEnt connection string,
 * with one set per entity type.
 */
using System.Data.Entity;

namespace pagebuilder.Model
{
    public class pbwebEnt : DbContext
    {
        static pbwebEnt()
        {
            // A null initializer means EF never creates or migrates the schema, so the tables must
            // already exist.
            Database.SetInitializer<pbwebEnt>(null);
        }

        public pbwebEnt() : base("name=pbwebEnt")
        {
        }

        public DbSet<Page> Pages { get; set; }
        public DbSet<Menugroup> Menugroups { get; set; }
        public DbSet<Modal> Modals { get; set; }
        public DbSet<Extlink> Extlinks { get; set; }
        public DbSet<Pdf> Pdfs { get; set; }
        public DbSet<Author> Authors { get; set; }
        public DbSet<Feed> Feeds { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<PageContent> PageContents { get; set; }
    }
}
