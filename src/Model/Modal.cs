/*
 * Row type of the Modals set: title, summary, main text, hours, phone, email and Google fields,
 * image bytes, icon, and nullable navbar and menu group ids.
 */
namespace pagebuilder.Model
{
    public class Modal
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public string Maintext { get; set; }
        public string Hours { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Google { get; set; }
        public int? NavbarId { get; set; }
        public byte[] Img { get; set; }
        public string Icon { get; set; }
        public int? MenugroupId { get; set; }
    }
}
