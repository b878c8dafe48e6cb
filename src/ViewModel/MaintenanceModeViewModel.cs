/*
 * Maintenance-mode title, message and background colour for a view.
 */
namespace pagebuilder.ViewModel
{
    public class MaintenanceModeViewModel
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string BgColor { get; set; }
    }
}
