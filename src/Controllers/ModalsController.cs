/*
 * Serves and edits modal records stored through the pbwebEnt context. Image bytes are read by id
 * through a query that selects only the Img column, and are returned as JPEG files; one of the two
 * image actions is output-cached on the server for eight hours. The GET Edit action splits the
 * comma-separated Maintext, Email, Phone and Hours fields into fixed-size groups in ViewBag for
 * the editing view. The POST Edit action writes the fields picked by the imgnull code and saves.
 * It then renames the linked menu group, clears the cached image and the parent menu, and
 * redirects back to Edit.
 */
namespace pagebuilder.Controllers
{
    using pagebuilder.Model;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using pagebuilder.ViewModel;
    using System.Net;
    using System.IO;
    using System.Web.UI;

    /// <summary>
    /// Request validation is turned off for every action here, so posted fields such as titles or
    /// hours that contain markup reach model binding without being rejected.
    /// </summary>
    [RoutePrefix("Modals")]
    [ValidateInput(false)]
    public class ModalsController : CustomController
    {
        /// <summary>
        /// One context per controller instance, shared by all actions and released in Dispose.
        /// </summary>
        private readonly pbwebEnt db = new pbwebEnt();

        public ActionResult RetrieveImage(int id)
        {
            // A null result means either no modal has this id or its Img column is empty.
            byte[] cover = GetImageFromDataBase(id);
            if (cover != null)
            {
                return File(cover, "image/jpg");
            }
            else
            {
                // MVC turns a null ActionResult into an empty response, so a missing image gives
                // an empty body rather than a 404.
                return null;
            }
        }

        public byte[] GetImageFromDataBase(int Id)
        {
            // Projecting to Img loads only the image column instead of the whole entity.
            var q = db.Modals.Where(temp => temp.Id == Id).Select(temp => temp.Img);

            byte[] cover = q.FirstOrDefault();
            return cover;
        }

        [Authorize]
        public ActionResult Edit(int? id)
        {
            ViewBag.PageEdit = true;

            ViewBag.Class = "admin";

            // Starts false and becomes true only when the modal has stored image bytes.
            ViewBag.Img = false;
            ViewBag.Footer = false;

            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }

            Modal modal = db.Modals.Find(id);

            if (modal == null)
            {
                return HttpNotFound();
            }
            if (modal.Img != null)
            {
                ViewBag.Img = true;
            }

            if (modal.Maintext != null)
            {
                List<String> maintextlist = new List<String>();
                var maintext = modal.Maintext.ToString();
                // Every comma-separated piece is kept and trimmed, so "a, b" yields ["a", "b"];
                // there is no upper limit here, unlike the email, phone and hours groupings below.
                var aMaintext = maintext.Split(',');
                for (int x = 0; x < aMaintext.Length; x++)
                {
                    string MaintextStr = Convert.ToString(aMaintext[x]);
                    maintextlist.Add(MaintextStr.Trim());
                }
                ViewBag.Maintext = maintextlist;
            }
            else
            {
                ViewBag.Maintext = null;
            }

            if (modal.Email != null)
            {
                List<String> Email1 = new List<String>();
                List<String> Email2 = new List<String>();
                List<String> Email3 = new List<String>();
                List<String> Email4 = new List<String>();
                List<String> Email5 = new List<String>();
                List<String> Email6 = new List<String>();
                List<String> Sysemail = new List<String>();
                var email = modal.Email.ToString();
                var aEmails = email.Split(',');
                for (int x = 0; x < aEmails.Length; x++)
                {
                    // Any entry containing "sys_" goes to Sysemail whatever its position, but it
                    // still uses up its index, so the slots of the other groups do not shift.
                    if (aEmails[x].Trim().Contains("sys_"))
                    {
                        Sysemail.Add(aEmails[x].Trim());
                    }
                    else
                    {
                        // Indices 0–2 fill Email1, 3–5 Email2 and so on up to 15–17 for Email6.
                        // For example, "a@x, sys_b, c@x, d@x" puts a@x and c@x in Email1, d@x in
                        // Email2 and sys_b in Sysemail. Non-sys entries past index 17 are dropped.
                        if ((x == 0 | x == 1) | (x == 2))
                        {
                            Email1.Add(aEmails[x].Trim());
                        }
                        if ((x == 3 | x == 4) | (x == 5))
                        {
                            Email2.Add(aEmails[x].Trim());
                        }
                        if ((x == 6 | x == 7) | (x == 8))
                        {
                            Email3.Add(aEmails[x].Trim());
                        }
                        if ((x == 9 | x == 10) | (x == 11))
                        {
                            Email4.Add(aEmails[x].Trim());
                        }
                        if ((x == 12 | x == 13) | (x == 14))
                        {
                            Email5.Add(aEmails[x].Trim());
                        }
                        if ((x == 15 | x == 16) | (x == 17))
                        {
                            Email6.Add(aEmails[x].Trim());
                        }
                    }
                }
                ViewBag.Email1 = Email1;
                ViewBag.Email2 = Email2;
                ViewBag.Email3 = Email3;
                ViewBag.Email4 = Email4;
                ViewBag.Email5 = Email5;
                ViewBag.Email6 = Email6;
                ViewBag.Sysemail = Sysemail;
            }
            else
            {
                ViewBag.Email1 = null;
                ViewBag.Email2 = null;
                ViewBag.Email3 = null;
                ViewBag.Email4 = null;
                ViewBag.Email5 = null;
                ViewBag.Email6 = null;
                ViewBag.Sysemail = null;
            }

            if (modal.Phone != null)
            {
                List<String> Phone1 = new List<String>();
                List<String> Phone2 = new List<String>();
                List<String> Phone3 = new List<String>();
                List<String> Phone4 = new List<String>();
                var phone = modal.Phone.ToString();
                var aPhone = phone.Split(',');
                // Phones are taken in pairs by position: indices 0–1 go to Phone1 through 6–7 to
                // Phone4, and anything past index 7 is ignored.
                for (int x = 0; x < aPhone.Length; x++)
                {
                    if (x == 0 | x == 1)
                    {
                        Phone1.Add(aPhone[x].Trim());
                    }
                    if (x == 2 | x == 3)
                    {
                        Phone2.Add(aPhone[x].Trim());
                    }
                    if (x == 4 | x == 5)
                    {
                        Phone3.Add(aPhone[x].Trim());
                    }
                    if (x == 6 | x == 7)
                    {
                        Phone4.Add(aPhone[x].Trim());
                    }
                }
                ViewBag.PhonePrimary = Phone1;
                ViewBag.PhoneSecondary = Phone2;
                ViewBag.PhoneSThird = Phone3;
                ViewBag.PhoneSFourth = Phone4;
            }
            else
            {
                ViewBag.PhonePrimary = null;
                ViewBag.PhoneSecondary = null;
                ViewBag.PhoneSThird = null;
                ViewBag.PhoneSFourth = null;
            }

            if (modal.Hours != null)
            {
                List<String> Mon = new List<String>();
                List<String> Tue = new List<String>();
                List<String> Wed = new List<String>();
                List<String> Thu = new List<String>();
                List<String> Fri = new List<String>();
                List<String> Sat = new List<String>();
                List<String> Sun = new List<String>();
                var hours = modal.Hours.ToString();
                var aHours = hours.Split(',');
                // Hours come in triples per day, Monday first: indices 0–2 are Mon and 18–20 are
                // Sun, so a full week takes 21 comma-separated values, and extra values are
                // dropped.
                for (int x = 0; x < aHours.Length; x++)
                {
                    if (x == 0 | x == 1 | x == 2)
                    {
                        Mon.Add(aHours[x].Trim());
                    }
                    if (x == 3 | x == 4 | x == 5)
                    {
                        Tue.Add(aHours[x].Trim());
                    }
                    if (x == 6 | x == 7 | x == 8)
                    {
                        Wed.Add(aHours[x].Trim());
                    }
                    if (x == 9 | x == 10 | x == 11)
                    {
                        Thu.Add(aHours[x].Trim());
                    }
                    if (x == 12 | x == 13 | x == 14)
                    {
                        Fri.Add(aHours[x].Trim());
                    }
                    if (x == 15 | x == 16 | x == 17)
                    {
                        Sat.Add(aHours[x].Trim());
                    }
                    if (x == 18 | x == 19 | x == 20)
                    {
                        Sun.Add(aHours[x].Trim());
                    }
                }
                ViewBag.Mon = Mon;
                ViewBag.Tue = Tue;
                ViewBag.Wed = Wed;
                ViewBag.Thu = Thu;
                ViewBag.Fri = Fri;
                ViewBag.Sat = Sat;
                ViewBag.Sun = Sun;
            }
            else
            {
                ViewBag.Mon = null;
                ViewBag.Tue = null;
                ViewBag.Wed = null;
                ViewBag.Thu = null;
                ViewBag.Fri = null;
                ViewBag.Sat = null;
                ViewBag.Sun = null;
            }

            return View(modal);

        }

        [Authorize]
        [HttpPost]
        [ActionName("Edit")]
        public ActionResult EditPost(int? id, ModalViewModel model, int? imgnull)
        {
            // Reads the whole upload into memory, using ContentLength as the byte count.
            byte[] ConvertToBytes(HttpPostedFileBase file)
            {
                byte[] imageBytes = null;
                BinaryReader reader = new BinaryReader(file.InputStream);
                imageBytes = reader.ReadBytes(file.ContentLength);
                return imageBytes;
            }

            ViewBag.PageEdit = true;

            ViewBag.Class = "admin";

            ViewBag.Footer = false;

            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }

            // Find returns a tracked entity, so the property assignments below are picked up by
            // SaveChanges.
            var modal = db.Modals.Find(id);
            if (modal == null)
            {
                return HttpNotFound();
            }

            // imgnull picks which request fields are copied onto the entity before TryUpdateModel
            // binds the other posted values; a missing imgnull falls through to the default
            // branch.
            switch (imgnull)
            {
                case 0:
                    // Only this branch reads the title from the "Title" key; the other title
                    // branches read "modalTitle".
                    modal.Title = Request["Title"];
                    if (TryUpdateModel(modal))
                    {
                        db.Entry(modal).State = EntityState.Modified;
                    }
                    break;

                case 1:
                    modal.Title = Request["modalTitle"];
                    if (TryUpdateModel(modal))
                    {
                        db.Entry(modal).State = EntityState.Modified;
                    }
                    break;

                case 2:
                    modal.Title = Request["modalTitle"];

                    // Case 2 replaces the stored image with the uploaded "fileImg" file.
                    HttpPostedFileBase image = Request.Files["fileImg"];
                    modal.Img = ConvertToBytes(image);
                    if (TryUpdateModel(modal))
                    {
                        db.Entry(modal).State = EntityState.Modified;
                    }
                    break;

                case 3:
                    // Hours and phone are stored as the raw comma-separated strings that the GET
                    // Edit action later splits by position.
                    modal.Hours = Request["LocationHours"];
                    modal.Phone = Request["ConcactPhone"];
                    if (TryUpdateModel(modal))
                    {
                        db.Entry(modal).State = EntityState.Modified;
                    }
                    break;
                case 4:
                    modal.Email = Request["modalEmails"];
                    if (TryUpdateModel(modal))
                    {
                        db.Entry(modal).State = EntityState.Modified;
                    }
                    break;
                case 5:
                    modal.Title = Request["modalTitle"];
                    if (TryUpdateModel(modal))
                    {
                        db.Entry(modal).State = EntityState.Modified;
                    }
                    break;
                default:
                    modal.Hours = Request["LocationHours"];
                    if (TryUpdateModel(modal))
                    {
                        db.Entry(modal).State = EntityState.Modified;
                    }
                    break;
            }

            // This runs whichever branch was taken, even when TryUpdateModel returned false, so
            // the fields set directly above are still saved.
            db.SaveChanges();

            //Update Associated Menu Entity 
            var modalMenuGroup = db.Menugroups.FirstOrDefault(m => m.ModalId == id);

            // The menu entry that points at this modal mirrors its title, so a title change
            // renames the menu item too.
            modalMenuGroup.Name = modal.Title;

            db.Entry(modalMenuGroup).State = EntityState.Modified;
            // A second SaveChanges persists the menu rename on its own, after the modal changes
            // are already saved.
            db.SaveChanges();

            //Menu Modal Edit Clear Cache
            RemoveOutputCacheItem("ModalImages", "Modals", new { id = id });

            //Clear parent menu from output cache
            var parentMenuGroup = db.Menugroups.FirstOrDefault(m => m.Id == modalMenuGroup.ParentId);

            // Finds the parent of the modal's menu group so that menu's cached output can be
            // cleared as well.
            if (parentMenuGroup != null)
            {
                if (parentMenuGroup.Name == "Footer")
                {
                    // A "Footer" parent is replaced by its own parent, one level up; if that
                    // lookup finds nothing, the Footer group is kept.
                    parentMenuGroup = db.Menugroups.FirstOrDefault(m => m.Id == parentMenuGroup.ParentId) ?? parentMenuGroup;
                }
                ClearParentMenu(parentMenuGroup);
            }

            // The action name has the id built into it, and menucollapse is passed back as a route
            // value so the form keeps its menu state.
            return RedirectToAction("Edit/" + id, "Modals",
                new
                {
                    menucollapse = Request["menucollapse"]
                }
            );
        }

        /// <summary>
        /// Caches each id's image on the server for 28800 seconds (eight hours); EditPost clears
        /// this entry by id so an updated image shows at once.
        /// </summary>
        [OutputCache(Duration = 28800, VaryByParam = "id", Location = OutputCacheLocation.Server)]
        public ActionResult ModalImages(int id)
        {
            byte[] cover = GetModalImageFromDataBase(id);
            if (cover != null)
            {
                return File(cover, "image/jpg");
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Runs the same Img-only query as GetImageFromDataBase and returns null when no modal has
        /// this id.
        /// </summary>
        public byte[] GetModalImageFromDataBase(int Id)
        {
            var q = db.Modals.Where(temp => temp.Id == Id).Select(temp => temp.Img);

            byte[] cover = q.FirstOrDefault();
            return cover;
        }

        protected override void Dispose(bool disposing)
        {
            // The context is released only on a managed dispose, before the base controller cleans
            // up.
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
