/*
 * View model that is exactly Page, adding no members.
 */
using pagebuilder.Model;

namespace pagebuilder.ViewModel
{
    public class PageModel : Page
    {
    }
}
