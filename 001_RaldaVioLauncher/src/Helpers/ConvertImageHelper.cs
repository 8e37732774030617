/*
 * Converts images between encoded bytes and WPF BitmapImage objects. Bytes are decoded into a
 * frozen bitmap on a thread-pool task that the caller waits on. A bitmap is re-encoded as a
 * single-frame PNG.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace RaldaVio.Launcher.Helpers
{
    public class ConvertImageHelper
    {
        public BitmapImage TryConvertImage(byte[] image)
        {
            return Task.Run(async () =>
            {
                var mediaStream = new MemoryStream();
                await mediaStream.WriteAsync(image, 0, image.Length);
                // Rewinds the stream; after the write the position sits at the end, and the
                // decoder would find no data.
                mediaStream.Seek(0, SeekOrigin.Begin);
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.StreamSource = mediaStream;
                // OnLoad decodes the whole image during EndInit, which is why the stream can be
                // closed right after. Freeze lets this bitmap, built on a pool thread, be used
                // from the UI thread.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.EndInit();
                
                bi.Freeze();
                
                mediaStream.Close();
                mediaStream.Dispose();
                return bi;
            }).Result;
        }
        
        public byte[] TryConvertImage(BitmapImage image)
        {
            var pngBitmapEncoder = new PngBitmapEncoder();
            pngBitmapEncoder.Frames.Add(BitmapFrame.Create(image));
            var memoryStream = new MemoryStream();
            pngBitmapEncoder.Save(memoryStream);
            return memoryStream.ToArray();
        }
    }
}
