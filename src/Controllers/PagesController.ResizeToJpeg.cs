using pagebuilder.ViewModel;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;

using System.Data.Entity;



using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core.Objects;
using System.Runtime.CompilerServices;
using System.Drawing.Text;

using System.Security.Principal;

using Page = pagebuilder.Model.Page;






namespace pagebuilder.Controllers
{
    public partial class PagesController : CustomController
    {
        internal static byte[] ResizeToJpeg(byte[] image, string column)
        {
            byte[] pagesImg1 = image;
            Image pagesImg1a = null;
            int byteCount = 0;



            System.IO.MemoryStream ms2 = new System.IO.MemoryStream(pagesImg1);
            pagesImg1a = Image.FromStream(ms2, true, true);

            byteCount = pagesImg1.Length;
            if (column == "Page.Img")
            {
                if (byteCount <= 30000)
                {
                    return pagesImg1;
                }
                else
                {

                    double istwi2 = Convert.ToDouble(pagesImg1a.Width);
                    double istheht2 = Convert.ToDouble(pagesImg1a.Height);
                    double isdofin2 = 420 / istwi2;
                    double isheright2 = 200 / istheht2;
                    //Calculating new width and height    
                    double lec2 = Math.Min(isdofin2, isheright2);
                    pagesImg1a = resizeImage(pagesImg1a, new System.Drawing.Size((int)(lec2 * istwi2), (int)(lec2 * istheht2)));

                    byte[] binaryres3;
                    using (MemoryStream origin = new MemoryStream())
                    {

                        ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
                        ImageCodecInfo ici = null;
                        foreach (ImageCodecInfo codec in codecs)
                        {
                            if (codec.MimeType == "image/jpeg")
                                ici = codec;
                        }

                        EncoderParameters ep = new EncoderParameters(1);
                        ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.RenderMethod, (byte)11);
                        pagesImg1a.Save(origin, ici, ep);
                        binaryres3 = origin.ToArray();

                    }
                    return binaryres3;
                }
            }
            else
            {
                if (byteCount <= 100000)
                {
                    return pagesImg1;
                }
                else
                {

                    //Calculating new width and height   
                    double istwi2 = Convert.ToDouble(pagesImg1a.Width);
                    double istheht2 = Convert.ToDouble(pagesImg1a.Height);
                    double isdofin2 = 1366 / istwi2;
                    double isheright2 = 720 / istheht2;

                    double lec2 = Math.Min(isdofin2, isheright2);
                    pagesImg1a = resizeImage(pagesImg1a, new System.Drawing.Size((int)(lec2 * istwi2), (int)(lec2 * istheht2)));

                    byte[] binaryres3;
                    using (MemoryStream origin = new MemoryStream())
                    {
                        ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
                        ImageCodecInfo ici = null;
                        foreach (ImageCodecInfo codec in codecs)
                        {
                            if (codec.MimeType == "image/jpeg")
                                ici = codec;
                        }

                        EncoderParameters ep = new EncoderParameters(1);
                        ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.RenderMethod, (byte)11);
                        pagesImg1a.Save(origin, ici, ep);
                        binaryres3 = origin.ToArray();

                    }
                    return binaryres3;
                }
            }


        }

    }
}
