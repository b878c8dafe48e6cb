/*
 * View model that is exactly Pdf, adding no members.
 */
using pagebuilder.Model;

namespace pagebuilder.ViewModel
{
    public class PdfModel : Pdf
    {
    }
}
