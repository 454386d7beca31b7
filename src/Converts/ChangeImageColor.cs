/*
 * Tints an image: the stream is decoded, converted to 32-bit BGRA, and each pixel's blue, green
 * and red channels are raised by the given color. ChangeImage does the decoding and format
 * conversion. ChangeArray builds the tinted byte buffer, copies it into a new bitmap and assigns
 * that bitmap to the supplied Image control.
 */
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WpfApp.Converts
{
    public static class ChangeImageColor
    {
        public static WriteableBitmap ChangeImage(Stream stream, Color color, Image img)
        {
            //改变界面图片的颜色
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();

            bitmapImage.StreamSource = stream;

            bitmapImage.EndInit();

            FormatConvertedBitmap newFormatedBitmapSource = new FormatConvertedBitmap();

            newFormatedBitmapSource.BeginInit();

            newFormatedBitmapSource.Source = bitmapImage;
            newFormatedBitmapSource.DestinationFormat = PixelFormats.Bgra32;

            newFormatedBitmapSource.EndInit();

            WriteableBitmap ip = new WriteableBitmap(newFormatedBitmapSource);

            return ChangeArray(ip, color, img);
        }


        unsafe static WriteableBitmap ChangeArray(WriteableBitmap _writeableBitmap, Color color, Image img)
        {
            WriteableBitmap writeableBitmap = _writeableBitmap;
            if (writeableBitmap == null)
            {
                return null;
            }
            writeableBitmap?.Lock();
            // Size of the pixel buffer in bytes; Bgra32 uses 32 bits per pixel, so a 10 by 10
            // image gives 400 bytes.
            int length = (int)((writeableBitmap.PixelWidth * writeableBitmap.PixelHeight * writeableBitmap.Format.BitsPerPixel) / 8);


            byte* pData = (byte*)writeableBitmap.BackBuffer;
            byte[] pixels = new byte[length];

            for (int i = 0; i + 3 < length; i += 4)
            {

                byte color_b = *(pData + i);
                byte color_g = *(pData + i + 1);
                byte color_r = *(pData + i + 2);
                byte color_a = *(pData + i + 3);

                // Channels saturate instead of wrapping: a blue of 200 plus a tint of 100 gives
                // 255, not 44.
                color_b = (byte)System.Math.Min(255, color_b + (int)color.B);
                color_g = (byte)System.Math.Min(255, color_g + (int)color.G);
                color_r = (byte)System.Math.Min(255, color_r + (int)color.R);
                // Alpha is doubled and capped at 255, so 100 becomes 200, while fully transparent
                // pixels (0) stay transparent.
                color_a = (byte)System.Math.Min(255, color_a + color_a);

                // 结果写入
                pixels[i] = color_b;
                pixels[i + 1] = color_g;
                pixels[i + 2] = color_r;
                pixels[i + 3] = color_a;

            }
            writeableBitmap?.Unlock();

            // 重新创建个新的图像
            WriteableBitmap newImage = new WriteableBitmap(writeableBitmap.PixelWidth, writeableBitmap.PixelHeight, 96, 96, writeableBitmap.Format, writeableBitmap.Palette);
            newImage?.Lock();
            // The tinted bytes are copied using the source's row stride; the new bitmap keeps the
            // source's size, format and palette but is fixed at 96 DPI.
            newImage.WritePixels(new System.Windows.Int32Rect(0, 0, writeableBitmap.PixelWidth, writeableBitmap.PixelHeight), pixels, writeableBitmap.BackBufferStride, 0);
            newImage.AddDirtyRect(new System.Windows.Int32Rect(0, 0, writeableBitmap.PixelWidth, writeableBitmap.PixelHeight));
            newImage?.Unlock();

            // The caller's Image shows the result as a side effect, in addition to the return
            // value.
            img.Source = newImage;
            return newImage;

        }
    }
}
