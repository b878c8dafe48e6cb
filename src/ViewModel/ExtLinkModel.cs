/*
 * View model that is exactly Extlink, adding no members.
 */
using pagebuilder.Model;

namespace pagebuilder.ViewModel
{
    public class ExtLinkModel : Extlink
    {
    }
}
