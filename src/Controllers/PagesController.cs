/*
 * Runs the admin side of pages: editing, deleting and password-protecting them. EditPost first
 * stores the posted sub-content blocks, then binds a whitelist of page fields, optionally resizes
 * an uploaded image, and copies SEO meta onto the page and its descendants before one SaveChanges.
 * It then syncs the linked menu group and evicts cached output. The password actions go through
 * PagesBusinessService and keep each successful check in Session under keys built by PagesUtils.
 * The unlock is read back from Session on later prompts and cleared again when a password changes.
 */
using pagebuilder.Model;
using pagebuilder.Repositories;
using pagebuilder.Services;
using pagebuilder.ViewModel;
using solnovex.BusinessService;
using solnovex.DataTransferObject;
using solnovex.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace pagebuilder.Controllers
{
 public partial class PagesController : CustomController
 {
  private readonly PagesBusinessService pagesBusinessService;
  private readonly PageContentsService pageContentsService;
  private readonly PagesRepository pagesRepository;
  private readonly MenuGroupsBusinessService menuGroupsBusinessService;

  public PagesController(PagesBusinessService pagesBusinessService, PageContentsService pageContentsService, PagesRepository pagesRepository, MenuGroupsBusinessService menuGroupsBusinessService)
  {
   this.pagesBusinessService = pagesBusinessService;
   this.pageContentsService = pageContentsService;
   this.pagesRepository = pagesRepository;
   this.menuGroupsBusinessService = menuGroupsBusinessService;
  }

  /// <summary>
  /// id missing gives 400 and an unknown id gives 404. imgnull picks the branch: 0 binds fields
  /// without Img, 1 also processes the "upload" file, and any other value skips field binding and
  /// meta, though sub-content and the menu group are still saved.
  /// </summary>
  [AcceptVerbs("POST")]
  [Authorize]
  [ActionName("Edit")]
  public ActionResult EditPost(int? id, PageViewModel model, int? imgnull)
  {
   ViewBag.PageEdit = true;
   ViewBag.Class = "admin";
   ViewBag.PagePanelActive = "active";
   if (!id.HasValue)
   {
    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
   }

   Page page = db.Pages.Find(id);
   if (page == null)
   {
    return HttpNotFound();
   }

   // Falls back to an empty Menugroup so later reads of SubHome and ParentId don't hit null; a
   // SubHome of 1 skips sub-content handling and adds the Subhome cache eviction.
   Menugroup pageMenu = db.Menugroups.Where(p => p.PageId == id).FirstOrDefault() ?? new Menugroup();

   if (pageMenu.SubHome != 1)
   {
    // Overwritten below by the flattened string; only kept if the loop yields nothing.
    page.SubContent = Request["subcontent"];
    var subcontentpost = Request.Form.GetValues("subcontent");
    var subcontent_enab = Request.Form.GetValues("enablecontent");

    var trackSubcontent = new List<string>();
    // Sub-contents are persisted through PageContentsService first, independent of the flattened
    // SubContent string built next.
    var allSubContents = pageContentsService.GetSubContents(subcontentpost, subcontent_enab, page.Id);

    pageContentsService.SavePageContent(
        pageContentsService.GetPageContents(page.Id, allSubContents)
        );

    // Positions count from 1: odd items are contents followed by "_ONC_", even items are subtitles
    // followed by "_TWC_". Posting ["Intro", "", "Body"] gives "Intro_ONC_** Add Subtitle
    // **_TWC_Body_ONC_". Only "" and a single space count as blank.
    int in_iter = 0;
    foreach (var item in subcontentpost)
    {
     in_iter = in_iter + 1;
     if (in_iter % 2 == 0)
     {

      if (item.ToString() == "" || item.ToString() == " ")
      {
       trackSubcontent.Add("** Add Subtitle **");
      }
      else
      {
       trackSubcontent.Add(item.ToString());
      }

      trackSubcontent.Add("_TWC_");
     }
     else
     {
      if (item.ToString() == "" || item.ToString() == " ")
      {
       trackSubcontent.Add("** Add Content **");
      }
      else
      {
       trackSubcontent.Add(item.ToString());
      }
      trackSubcontent.Add("_ONC_");
     }
    }

    page.SubContent = string.Join("", trackSubcontent.ToArray());
   }

   // The whitelist limits which posted properties bind; Img is absent here, so the stored image
   // stays as it was.
   if (imgnull == 0)
   {
    if (TryUpdateModel(page, "", new string[] { "Title", "Summary", "ShowSum", "Maintext", "Created", "MetaDescription", "MetaKeywords", "Publish", "AuthorId", "ImageId", "NavbarId", "SidenavId", "menuitems", "ImgHome" }))
    {

     db.Entry(page).State = EntityState.Modified;
    }
    // If either keyword or description is empty or null, both are inherited rather than taken from
    // the form; otherwise the form values are copied down.
    if (model.MetaKeywords == "" || model.MetaKeywords == null || model.MetaDescription == "" || model.MetaDescription == null)
    {
     // Get the parent page
     int? pId = Convert.ToInt32(pagesRepository.GetParentPageId(id));
     // With a parent id below 3, meta comes from the "Homepage Contents" modal, whose Maintext is
     // split on '@': part 0 is keywords and part 1 is description, so "a,b@Site text" gives
     // keywords "a,b". The text needs at least one '@' or homeMeta[1] throws.
     if (pId < 3)
     {
      var modalget = db.Modals.Where(s => s.Title.Equals("Homepage Contents")).FirstOrDefault();
      string modalstring = modalget.Maintext;
      string[] homeMeta = modalstring.Split('@');
      // The list holds the page and its descendants; ids of 0 are skipped, and each match is a
      // tracked entity saved at the SaveChanges below.
      var pageAndDescendantPagesIds = pagesRepository.GetCurrentPageAndDescendantPagesIds(id, 5);
      foreach (var item in pageAndDescendantPagesIds)
      {
       var mId = item.Value;
       if (mId != 0)
       {
        var descendantPage = db.Pages.Where(s => s.Id == mId).FirstOrDefault();
        descendantPage.MetaDescription = homeMeta[1];
        descendantPage.MetaKeywords = homeMeta[0];
       }
      }

     }
     else
     {
      // Find Parent Page and get all meta details of Parent
      var getmeta = db.Pages.Where(s => s.Id == pId).FirstOrDefault();
      // Get the current page's meta Description and Keywords and update
      var pageAndDescendantPagesIds = pagesRepository.GetCurrentPageAndDescendantPagesIds(id, 5);
      // Each page in the list takes both meta fields from the parent page.
      foreach (var item in pageAndDescendantPagesIds)
      {
       var mId = item.Value;
       if (mId != 0)
       {
        var descendantPage = db.Pages.Where(s => s.Id == mId).FirstOrDefault();
        descendantPage.MetaDescription = getmeta.MetaDescription;
        descendantPage.MetaKeywords = getmeta.MetaKeywords;
       }
      }
     }
    }
    else
    {
     // Both fields were supplied, so the form values are pushed to the page and every listed
     // descendant.
     var pageAndDescendantPagesIds = pagesRepository.GetCurrentPageAndDescendantPagesIds(id, 5);
     foreach (var item in pageAndDescendantPagesIds)
     {
      var mId = item.Value;
      if (mId != 0)
      {
       var descendantPage = db.Pages.Where(s => s.Id == mId).FirstOrDefault();
       descendantPage.MetaDescription = model.MetaDescription;
       descendantPage.MetaKeywords = model.MetaKeywords;
      }
     }
    }

   }

   // The resized images are assigned before binding, and Img joins the whitelist in this branch.
   if (imgnull == 1)
   {
    HttpPostedFileBase file = Request.Files["upload"];
    byte[] img = ConvertToBytes(file);

    // Both sizes come from the same upload bytes, each with its own thresholds in Resize.
    page.ImgHome = Resize(img, "Page.ImgHome");
    page.Img = Resize(img, "Page.Img");

    if (TryUpdateModel(page, "", new string[] { "Title", "Summary", "ShowSum", "Maintext", "Created", "MetaDescription", "MetaKeywords", "Publish", "AuthorId", "ImageId", "NavbarId", "SidenavId", "Img", "menuitems", "ImgHome" }))
    {
     db.Entry(page).State = EntityState.Modified;
    }
    // Same meta inheritance as the branch above.
    if (model.MetaKeywords == "" || model.MetaKeywords == null || model.MetaDescription == "" || model.MetaDescription == null)
    {
     // Get the parent page
     int? pId = Convert.ToInt32(pagesRepository.GetParentPageId(id));
     if (pId < 3)
     {
      var modalget = db.Modals.Where(s => s.Title.Equals("Homepage Contents")).FirstOrDefault();
      string modalstring = modalget.Maintext;
      string[] homeMeta = modalstring.Split('@');
      var pageAndDescendantPagesIds = pagesRepository.GetCurrentPageAndDescendantPagesIds(id, 5);
      foreach (var item in pageAndDescendantPagesIds)
      {
       var mId = item.Value;
       if (mId != 0)
       {
        var descendantPage = db.Pages.Where(s => s.Id == mId).FirstOrDefault();
        descendantPage.MetaDescription = homeMeta[1];
        descendantPage.MetaKeywords = homeMeta[0];
       }
      }

     }
     else
     {
      // Find Parent Page and get all meta details of Parent
      var getmeta = db.Pages.Where(s => s.Id == pId).FirstOrDefault();
      // Get the current page's meta Description and Keywords and update
      var pageAndDescendantPagesIds = pagesRepository.GetCurrentPageAndDescendantPagesIds(id, 5);
      foreach (var item in pageAndDescendantPagesIds)
      {
       var mId = item.Value;
       if (mId != 0)
       {
        var descendantPage = db.Pages.Where(s => s.Id == mId).FirstOrDefault();
        descendantPage.MetaDescription = getmeta.MetaDescription;
        descendantPage.MetaKeywords = getmeta.MetaKeywords;
       }
      }
     }
    }
    else
    {
     var pageAndDescendantPagesIds = pagesRepository.GetCurrentPageAndDescendantPagesIds(id, 5);
     foreach (var item in pageAndDescendantPagesIds)
     {
      var mId = item.Value;
      if (mId != 0)
      {
       var descendantPage = db.Pages.Where(s => s.Id == mId).FirstOrDefault();
       descendantPage.MetaDescription = model.MetaDescription;
       descendantPage.MetaKeywords = model.MetaKeywords;
      }
     }
    }
   }

   // One save commits the bound fields, images and every descendant's meta together.
   db.SaveChanges();

   // The menu entry takes the page title as its name and the Publish value as its enabled flag;
   // any exception from this save is swallowed, so the redirect still happens.
   if (pageMenu != null)
   {
    try
    {
     pageMenu.Name = model.Title;
     pageMenu.Enb = Convert.ToInt32(model.Publish);
     db.Entry(pageMenu).State = EntityState.Modified;
     db.SaveChanges();
    }
    catch (Exception) { }
   }

   // Now Clear the Output which was recently changed - otherwise the updates don't show
   RemoveOutputCacheItem("Detail", "Pages", new { id });
   // Cached image output for this id is evicted too, so a new upload shows at once.
   RemoveOutputCacheItem("PageImages", "Pages", new { id });
   RemoveOutputCacheItem("RetrieveImage", "Pages", new { id });

   if (pageMenu.SubHome == 1)
   {
    RemoveOutputCacheItem("Index", "Subhome", new { id });
   }

   // The parent menu is looked up by ParentId and passed to ClearParentMenu when found.
   var parentMenu = db.Menugroups.Where(m => m.Id == pageMenu.ParentId).FirstOrDefault();
   if (parentMenu != null)
   {
    ClearParentMenu(parentMenu);
   }
   // menucollapse is sent back as a route value so the editor keeps its state.
   return RedirectToAction("Edit/" + id, "Pages", new
   {
    menucollapse = Request["menucollapse"]
   });
  }

  /// <summary>
  /// Scales to exactly the given size; callers work out proportional sizes themselves.
  /// </summary>
  public static Image resizeImage(Image imgToResize, Size size)
  {
   return new Bitmap(imgToResize, size);
  }

  /// <summary>
  /// Published pages sorted by title, exposed as ViewBag.PageID.
  /// </summary>
  private void PopulatePagesDropDownList(object selectedPage = null)
  {
   var pagesQuery = from p in db.Pages
       where p.Publish == 1
       orderby p.Title
       select p;
   ViewBag.PageID = new SelectList(pagesQuery, "Id", "Title", selectedPage);
  }
  /// <summary>
  /// Menu groups with IsParent of 1, sorted by name, exposed as ViewBag.MenuParents.
  /// </summary>
  private void PopulateMenuDropDownList(object selectedMenu = null)
  {
   var menuQuery = from p in db.Menugroups
       where p.IsParent == 1
       orderby p.Name
       select p;
   ViewBag.MenuParents = new SelectList(menuQuery, "Id", "Name", selectedMenu);
  }

  /// <summary>
  /// Removes the page and its linked menu group, if any, in one SaveChanges; an unknown id gives
  /// 404.
  /// </summary>
  [Authorize]
  [Route("Index")]
  [HttpGet]
  public ActionResult Delete(int? id)
  {
   Page pageget = db.Pages.Find(id);
   if (pageget == null)
   {
    return HttpNotFound();
   }

   // Selects pages collection with id 
   Page pages = db.Pages
      .Where(s => s.Id == id)
      .FirstOrDefault();

   Menugroup pageMenu = db.Menugroups
      .Where(d => d.PageId == id)
      .FirstOrDefault();

   db.Pages.Remove(pageget);
   if (pageMenu != null)
   {
    db.Menugroups.Remove(pageMenu);
   }

   db.SaveChanges();

   return RedirectToAction("Index");
  }


  /// <summary>
  /// id 0 gives 400; only the page row is removed, not a linked menu group.
  /// </summary>
  [HttpPost]
  [Authorize]
  [ActionName("Delete")]
  public ActionResult DeletePost(int id)
  {
   if (id == 0)
   {
    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
   }
   Page page = db.Pages.Find(id);
   if (page == null)
   {
    return HttpNotFound();
   }
   db.Pages.Remove(page);
   db.SaveChanges();
   return RedirectToAction("Index");
  }

  /// <summary>
  /// Reads exactly ContentLength bytes from the upload stream.
  /// </summary>
  internal static byte[] ConvertToBytes(HttpPostedFileBase image)
  {
   byte[] imageBytes = null;
   BinaryReader reader = new BinaryReader(image.InputStream);
   imageBytes = reader.ReadBytes(image.ContentLength);
   return imageBytes;
  }

  /// <summary>
  /// "Page.Img" is resized only when the upload exceeds 30000 bytes, to fit 420x200; any other
  /// column fits 1366x720 above 100000 bytes. Smaller files come back unchanged.
  /// </summary>
  static byte[] Resize(byte[] image, string column)
  {
   using Image imgToResize = Image.FromStream(new MemoryStream(image),
             true, // use embedded color management
             true); // validate image data
   // The threshold tests the byte count of the upload, not its pixel dimensions.
   var ogsize = image.Length;
   if (column == "Page.Img")
   {
    if (ogsize > 30000)
    {
     // Now resize the image - means width of 420
     double oWidth = imgToResize.Width;
     double oHeight = imgToResize.Height;
     double wFactor = 420.0 / oWidth;
     double hFactor = 200.0 / oHeight;
     // The smaller factor keeps the aspect ratio: 2000x1000 gives 0.21 and 0.2, so 400x200. The
     // factor can exceed 1, so a 300x100 file over the byte limit grows to 420x140.
     double factor = Math.Min(wFactor, hFactor);
     using Image resizedImage = resizeImage(imgToResize, new Size((int)(factor * oWidth), (int)(factor * oHeight)));
     // Save the image
     byte[] ImageByteArray;
     using (var ms = new MemoryStream())
     {
      ImageCodecInfo myImageCodecInfo;
      // The JPEG encoder is found by MIME type, so a PNG upload comes back as JPEG bytes;
      // progressive rendering is requested.
      ImageCodecInfo[] arrayICI = ImageCodecInfo.GetImageEncoders();
      ImageCodecInfo imageCodecInfoJpeg = null;
      foreach (ImageCodecInfo ici in arrayICI)
      {
       if (ici.MimeType == "image/jpeg")
       {
        imageCodecInfoJpeg = ici;
        break;
       }
      }
      myImageCodecInfo = image.Length <= 30000 ? ImageCodecInfo.GetImageEncoders()[1] : imageCodecInfoJpeg;
      EncoderParameters myEncoderParameters = new EncoderParameters(1);
      myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.RenderMethod, (byte)EncoderValue.RenderProgressive);
      resizedImage.Save(ms, myImageCodecInfo, myEncoderParameters);
      ImageByteArray = ms.ToArray();

     }
     return ImageByteArray;
    }
    return image;
   }
   else
   {
    // Covers "Page.ImgHome" as called above: 2732x1440 gives factors 0.5 and 0.5, so 1366x720.
    if (ogsize > 100000)
    {
     // Now resize the image - means width of 1366
     double oWidth = imgToResize.Width;
     double oHeight = imgToResize.Height;
     double wFactor = 1366.0 / oWidth;
     double hFactor = 720.0 / oHeight;
     double factor = Math.Min(wFactor, hFactor);
     using Image resizedImage = resizeImage(imgToResize, new Size((int)(factor * oWidth), (int)(factor * oHeight)));
     // Save the image
     byte[] ImageByteArray;
     using (var ms = new MemoryStream())
     {
      ImageCodecInfo myImageCodecInfo;
      ImageCodecInfo[] arrayICI = ImageCodecInfo.GetImageEncoders();
      ImageCodecInfo imageCodecInfoJpeg = null;
      foreach (ImageCodecInfo ici in arrayICI)
      {
       if (ici.MimeType == "image/jpeg")
       {
        imageCodecInfoJpeg = ici;
        break;
       }
      }
      myImageCodecInfo = image.Length <= 30000 ? ImageCodecInfo.GetImageEncoders()[1] : imageCodecInfoJpeg;
      EncoderParameters myEncoderParameters = new EncoderParameters(1);
      myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.RenderMethod, (byte)EncoderValue.RenderProgressive);
      resizedImage.Save(ms, myImageCodecInfo, myEncoderParameters);
      ImageByteArray = ms.ToArray();

     }
     return ImageByteArray;
    }

    return image;
   }

  }


  /// <summary>
  /// Sets the password through the business service, then drops the cached unlocks for the page and
  /// its child pages so the new password takes effect. Failures return 500 with the exception
  /// message in the JSON.
  /// </summary>
  [HttpPost]
  [Authorize]
  public ActionResult AddPassword(Page page)
  {
   Console.WriteLine("Now adding a password for Page pageId: " + page.Id);
   string msgToReturn = "ERROR: Password not Created / Changed";
   try
   {
    pagesBusinessService.MassChangePagePassword(page.Id, page.Password);
    ClearCachedPageValidationDetails(page.Id);
    msgToReturn = "SUCCESS: Password was Created / Changed";
   }
   catch (Exception ex)
   {
    Console.WriteLine(ex);
    Response.StatusCode = (int)HttpStatusCode.InternalServerError;
    msgToReturn = "ERROR: Password not Created / Changed: " + ex.Message;
   }

   Console.WriteLine("Now sending Response from `PagesController#AddPassword`");
   return Json(new { message = msgToReturn });
  }


  // This will not check if the actual user has the right to edit page 
  [HttpPost]
  public ContentResult listdesc(int id)
  {
   // Returns the ids joined by ", "; a null entry becomes an empty slot, so [4, null, 7] gives "4,
   // , 7".
   List<int?> pageAndDescendantPagesIds = pagesRepository.GetCurrentPageAndDescendantPagesIds(id, 5);
   string stringList = string.Join(", ", pageAndDescendantPagesIds);
   return Content(stringList);
  }


  /// <summary>
  /// Defaults to true, so an exception still tells the client to prompt, with status 500. When no
  /// prompt is needed the result is cached, so later checks are answered from the cached
  /// validations.
  /// </summary>
  [HttpPost]
  public ActionResult PageNeedsPasswordPrompt(int pageId)
  {
   bool needsPromptingForPassword = true;
   try
   {

    var cachedSuccessfulPageValidations = GetCachedSuccessfulPageValidations();
    needsPromptingForPassword = pagesBusinessService.VerifyPageNeedsPasswordPrompt(pageId, cachedSuccessfulPageValidations);

    if (needsPromptingForPassword == false)
    {
     CachePageValidation(pageId);
    }
   }
   catch (Exception)
   {
    Response.StatusCode = (int)HttpStatusCode.InternalServerError;
   }

   return Json(needsPromptingForPassword);
  }

  /// <summary>
  /// A correct password is cached in Session for this page; a wrong one returns the retry message,
  /// and an exception keeps the default error with 500.
  /// </summary>
  [HttpPost]
  public ActionResult VerifyPassword(Page page)
  {
   string msgToReturn = "ERROR: Password not verified";
   try
   {
    bool isPagePasswordVerified = pagesBusinessService.VerifyPagePassword(page.Id, page.Password);

    msgToReturn = isPagePasswordVerified == true ? "SUCCESS: Password Verified" : "ERROR: Password is not Correct. Enter a Different Password";
    if (isPagePasswordVerified == true)
    {
     CachePageValidation(page.Id);
    }

   }
   catch (Exception)
   {
    Response.StatusCode = (int)HttpStatusCode.InternalServerError;
   }

   return Json(new { message = msgToReturn });
  }

  /// <summary>
  /// Title prefix search; GET is allowed for the JSON, and on error an empty list is returned with
  /// 500.
  /// </summary>
  public ActionResult QueryForPage(string pageTitleSearchTerm)
  {
   List<QueriedPageVO> foundPages = new List<QueriedPageVO>();
   try
   {

    foundPages = pagesBusinessService.RetrievePagesViaTitleStartsWith(pageTitleSearchTerm);
   }
   catch (Exception)
   {
    Response.StatusCode = (int)HttpStatusCode.InternalServerError;
   }

   return Json(foundPages, JsonRequestBehavior.AllowGet);
  }

  /// <summary>
  /// Null ids from the business service are skipped; each other id has its session key removed.
  /// </summary>
  private void ClearCachedPageValidationDetails(int pageId)
  {
   var allPagesAndDescendantsIds = pagesBusinessService.RetrieveCurrentPageAndChildrenPagesIds(pageId);
   foreach (var currentPageId in allPagesAndDescendantsIds)
   {
    if (currentPageId.HasValue)
    {

     var pageValidationKey = PagesUtils.CachedPageValidationKeyOf(currentPageId);
     Session.Remove(pageValidationKey);
    }
   }
  }

  /// <summary>
  /// Gathers every session entry whose key contains the validation marker; an entry of another type
  /// is added as null because of the "as" cast.
  /// </summary>
  private List<PageValidationVO> GetCachedSuccessfulPageValidations()
  {
   var pageValidationVoList = new List<PageValidationVO>();

   foreach (string key in Session.Keys)
   {
    if (key.Contains(PagesUtils.CACHED_PAGED_VALIDATION_STRING))
    {
     var pageValidation = Session[key] as PageValidationVO;
     pageValidationVoList.Add(pageValidation);
    }
   }
   return pageValidationVoList;
  }

  /// <summary>
  /// Overwrites any earlier validation for the same page key.
  /// </summary>
  private void CachePageValidation(int pageId)
  {
   var pageValidationKey = PagesUtils.CachedPageValidationKeyOf(pageId);
   var pageValidationVO = pagesBusinessService.CreateCachedPageValidationVO(pageId);
   Session[pageValidationKey] = pageValidationVO;
  }
 }
}
