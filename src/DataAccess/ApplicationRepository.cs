/*
 * Base class that gives subclasses a new pbwebEnt context on every call.
 */
using pagebuilder.Model;

namespace solnovex.DataAccess
{
    public class ApplicationRepository
    {
        protected pbwebEnt GetPageBuilderDbContext()
        {
            return new pbwebEnt();
        }
    }
}
