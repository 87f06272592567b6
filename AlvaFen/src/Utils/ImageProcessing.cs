/*
 * Converts images between GDI+ and WPF types and offers a few processing helpers. Conversions pass
 * through an in-memory encoded stream, PNG from Bitmap to WPF and BMP from WPF to Bitmap.
 * ConvertToGray averages the colour channels of Bgra32 pixels. ByteArrayToImage decodes bytes and
 * scales the result with ResizeImage to 100 pixels wide for landscape input or 120 high otherwise.
 * ImageToByteArray and CreateImageFile re-encode as JPEG, to memory or to a file in the temp
 * folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AlvaFen.Utils
{
    public class ImageProcessing
    {
        /// <summary>
        /// The stream is disposed when the method returns, so OnLoad decodes the image first;
        /// Bitmap2BitmapFramePng also uses OnLoad so it can outlive its stream.
        /// </summary>
        public BitmapImage Bitmap2BitmapImagePng(System.Drawing.Bitmap bitmapPic)
        {

            using (var memory = new System.IO.MemoryStream())
            {
                bitmapPic.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                BitmapImage bitmapImage = new BitmapImage();
                memory.Position = 0;
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = memory;
                bitmapImage.EndInit();
                return bitmapImage;
            }
        }

        public ImageSource Bitmap2BitmapFramePng(System.Drawing.Bitmap bitmapPic)
        {
            using (var memory = new System.IO.MemoryStream())
            {
                bitmapPic.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                // Rewinding is needed because Save leaves the position at the end of the PNG data.
                memory.Position = 0;

                return BitmapFrame.Create(memory, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        public System.Drawing.Bitmap BitmapImage2Bitmap(BitmapImage bitmapImage)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                // The WPF image is encoded as a single BMP frame, and GDI+ then decodes that data
                // into a Bitmap.
                System.Windows.Media.Imaging.BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);
                return new System.Drawing.Bitmap(outStream);
            }
        }


        public BitmapSource ConvertToGray(BitmapSource bsource)
        {
            BitmapSource ret = bsource;

            // Only Bgra32 sources are converted; any other pixel format returns the input
            // unchanged.
            if (ret.Format == PixelFormats.Bgra32)
            {
                // Each pixel takes 4 bytes in B, G, R, A order, so the stride is width times 4 and
                // the buffer holds height times that.
                byte[] pixels = new byte[ret.PixelHeight * ret.PixelWidth * 4];
                byte[] newpixels = new byte[pixels.Length];
                ret.CopyPixels(pixels, ret.PixelWidth * 4, 0);

                // The index i steps over the alpha bytes, so i-3, i-2 and i-1 are blue, green and
                // red. Example: B=30, G=60, R=90, A=255 sums to 180 and averages to 60, giving 60,
                // 60, 60, 255; alpha is copied unchanged.
                for (int i = 3; i < pixels.Length; i += 4)
                {
                    int lum = pixels[i - 3] + pixels[i - 2] + pixels[i - 1];
                    if (lum != 0)
                        lum /= 3;
                    newpixels[i] = pixels[i];
                    newpixels[i - 3] = (byte)lum;
                    newpixels[i - 2] = (byte)lum;
                    newpixels[i - 1] = (byte)lum;
                }

                // The new image is created at 96 DPI, whatever the source's DPI was.
                return BitmapSource.Create(ret.PixelWidth, ret.PixelHeight, 96, 96, PixelFormats.Bgra32, null,
                    newpixels, ret.PixelWidth * 4);
            }
            return bsource;
        }

        public System.Drawing.Image ByteArrayToImage(byte[] byteArrayIn)
        {
            try
            {
                // Any decode or resize failure is logged as a warning and yields null instead of
                // throwing.
                System.IO.MemoryStream ms = new System.IO.MemoryStream(byteArrayIn);
                System.Drawing.Image returnImage = System.Drawing.Image.FromStream(ms);
                return ResizeImage(returnImage, 100, 120);
            }
            catch (Exception ex)
            {
                LocalContent.GetLogger().LogIt(ex, NLog.LogLevel.Warn);
                return null;
            }
        }

        public System.Drawing.Image ResizeImage(System.Drawing.Image img, int width, int height)
        {
            float rez;
            int newWidth, newHeight;
            // Landscape input is fitted to the width and anything else to the height. Example with
            // 100 by 120: 400x200 scales by 0.25 to 100x50, 200x400 by 0.3 to 60x120, and a square
            // 200x200 goes to the else branch and becomes 120x120.
            if (img.Width > img.Height)
            {
                newWidth = width;
                rez = (float)width / (float)img.Width;
                newHeight = System.Convert.ToInt32(img.Height * rez);
            }
            else
            {
                newHeight = height;
                float rezH = (float)height / (float)img.Height;
                newWidth = System.Convert.ToInt32(img.Width * rezH);
            }
            System.Drawing.Bitmap b = new System.Drawing.Bitmap(newWidth, newHeight);
            // The Graphics object is disposed after drawing; the new Bitmap goes to the caller,
            // who then owns it.
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage((System.Drawing.Image)b);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
            g.DrawImage(img, 0, 0, newWidth, newHeight);
            g.Dispose();

            return b;
        }


        public byte[] ImageToByteArray(System.Drawing.Image imageIn)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // JPEG is lossy and has no alpha channel, so pixels and transparency change on a round
            // trip through this method.
            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            return ms.ToArray();
        }

        public string CreateImageFile(byte[] dataContent, string fileName)
        {
            MemoryStream ms = new MemoryStream(dataContent);
            // The temp path is joined with fileName by plain concatenation, and whatever format
            // the bytes hold, the data is decoded and saved again as JPEG under that name.
            var tmpName = System.IO.Path.GetTempPath() + fileName;
            using (var contactImage = System.Drawing.Image.FromStream(ms))
            {
                contactImage.Save(tmpName, System.Drawing.Imaging.ImageFormat.Jpeg);            
            }
            return tmpName;
        }       
    }
}
