using System.IO;
using System.IO.Compression;
using System.Text;

namespace Minerel.Asset
{
    /// <summary>
    /// UTF-8 text compressed with gzip, as the manifest is served.
    /// </summary>
    public static class TextCompressionUtil
    {
        public static string Decompress(byte[] compressed)
        {
            using (var input = new MemoryStream(compressed))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
