/*
 * Shrinks image bytes into a JPEG that fits a bounding box, with the limits chosen by the column
 * name the bytes belong to. The input is decoded first. It is returned untouched when its byte
 * length is at or under that column's threshold. Larger inputs are scaled by one aspect-preserving
 * factor, passed to resizeImage, and re-encoded with an installed JPEG encoder using the
 * progressive render setting. The two branches differ only in thresholds and box sizes.
 */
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
        /// <summary>
        /// Only the exact string "Page.Img" gets the 420x200 box and the 30000-byte threshold. Any
        /// other column value, null included, gets 1366x720 and 100000 bytes.
        /// </summary>
        internal static byte[] ResizeToJpeg(byte[] image, string column)
        {
            int byteCount = 0;



            using System.IO.MemoryStream ms = new System.IO.MemoryStream(image);
            using Image imgToResize = Image.FromStream(ms, true, true);

            // The threshold is on encoded size, not pixels, so a small file is returned even if
            // its dimensions exceed the box. Decoding has already happened, so undecodable bytes
            // throw before this check.
            byteCount = image.Length;
            if (column == "Page.Img")
            {
                if (byteCount <= 30000)
                {
                    return image;
                }
                else
                {

                    double oWidth = imgToResize.Width;
                    double oHeight = imgToResize.Height;
                    double wFactor = 420 / oWidth;
                    // Taking the smaller factor makes both sides fit: 2000x1000 gives 0.21 and
                    // 0.2, so 0.2 yields 400x200. An image smaller than the box gets a factor
                    // above 1 and is enlarged.
                    double hFactor = 200 / oHeight;
                    //Calculating new width and height    
                    double factor = Math.Min(wFactor, hFactor);
                    using Image resizedImage = resizeImage(imgToResize, new System.Drawing.Size((int)(factor * oWidth), (int)(factor * oHeight)));

                    byte[] ImageByteArray;
                    using (MemoryStream output = new MemoryStream())
                    {

                        ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
                        ImageCodecInfo ici = null;
                        foreach (ImageCodecInfo codec in codecs)
                        {
                            // When several encoders report image/jpeg, the last one in the list is
                            // kept.
                            if (codec.MimeType == "image/jpeg")
                                ici = codec;
                        }

                        EncoderParameters ep = new EncoderParameters(1);
                        // Only the render method is set, so no quality level is passed to the
                        // encoder.
                        ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.RenderMethod, (byte)EncoderValue.RenderProgressive);
                        resizedImage.Save(output, ici, ep);
                        // ToArray copies the buffer out before the stream is disposed at the end
                        // of the block.
                        ImageByteArray = output.ToArray();

                    }
                    return ImageByteArray;
                }
            }
            else
            {
                if (byteCount <= 100000)
                {
                    return image;
                }
                else
                {

                    //Calculating new width and height   
                    double oWidth = imgToResize.Width;
                    double oHeight = imgToResize.Height;
                    double wFactor = 1366 / oWidth;
                    double hFactor = 720 / oHeight;

                    // This is the same fit rule as the Page.Img branch: 2732x1440 gives 0.5 and
                    // 0.5, so 1366x720. The int casts truncate, so a side can end a pixel short.
                    double factor = Math.Min(wFactor, hFactor);
                    using Image resizedImage = resizeImage(imgToResize, new System.Drawing.Size((int)(factor * oWidth), (int)(factor * oHeight)));

                    byte[] ImageByteArray;
                    using (MemoryStream output = new MemoryStream())
                    {
                        ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
                        ImageCodecInfo ici = null;
                        foreach (ImageCodecInfo codec in codecs)
                        {
                            if (codec.MimeType == "image/jpeg")
                                ici = codec;
                        }

                        EncoderParameters ep = new EncoderParameters(1);
                        ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.RenderMethod, (byte)EncoderValue.RenderProgressive);
                        resizedImage.Save(output, ici, ep);
                        ImageByteArray = output.ToArray();

                    }
                    return ImageByteArray;
                }
            }


        }

    }
}
