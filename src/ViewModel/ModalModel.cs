/*
 * View model that is exactly Modal, adding no members.
 */
using pagebuilder.Model;

namespace pagebuilder.ViewModel
{
    public class ModalModel : Modal
    {
    }
}
