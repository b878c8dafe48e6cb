/*
 * Row type of the Users set: login name, password, nullable active flag, two area and restriction
 * strings, and maintenance-mode settings made of an on/off flag, title, message, background colour
 * and image bytes.
 */
namespace pagebuilder.Model
{
    public class User
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public int? IsActive { get; set; }
        public string Area1 { get; set; }
        public string Area2 { get; set; }
        public string Restriction1 { get; set; }
        public string Restriction2 { get; set; }
        public bool IsOnMaintenanceMode { get; set; }
        public string MaintenanceModeTitle { get; set; }
        public string MaintenanceModeMessage { get; set; }
        public string MaintenanceModeBgColor { get; set; }
        public byte[] MaintenanceModeBackgroundImage { get; set; }
    }
}
