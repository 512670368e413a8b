// Stand-in for the game's CDN, part of the server stand-in: the catalog files that ResourceManager.RefreshMainBundleAsync reads (.hash, .catalog, the manifest bundle), listing one blank placeholder bundle, and a blank banner image.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GameServerStandIn
{
    public static class Cdn
    {
        /// <summary>The catalog's hash, as the .hash text and inside the .catalog.</summary>
        public const uint CatalogHash = 2;

        /// <summary>Marker at the start of an unpacked catalog (ResourceManager checks it).</summary>
        private const int Magic = 0x12345678;

        /// <summary>The one bundle: its name, size (of blank bytes) and hash in the manifest.</summary>
        private const string Bundle = "placeholder.unity3d";
        private const int BundleSize = 1024;
        private const string BundleHash = "00000000000000000000000000000001";

        /// <summary>A 1x1 PNG, the image of every banner (BannerDataProcess).</summary>
        private const string Banner = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";

        /// <summary>
        /// The file at path, or null when path is not a CDN file. Paths are ".../assetBundle/&lt;platform&gt;/&lt;platform&gt;"
        /// plus ".hash" or ".catalog"; the main bundle itself is the manifest, a JSON object of the bundle's
        /// hash and dependencies; ".../&lt;platform&gt;/placeholder.unity3d" is the bundle. Banners are under ".../Banner/".
        /// </summary>
        public static byte[] File(string path)
        {
            if (path.IndexOf("/Banner/", StringComparison.Ordinal) >= 0)
                return Convert.FromBase64String(Banner);
            if (path.IndexOf("/assetBundle/", StringComparison.Ordinal) < 0)
                return null;
            if (path.EndsWith(".hash", StringComparison.Ordinal))
                return Encoding.ASCII.GetBytes(CatalogHash.ToString());
            if (path.EndsWith(".catalog", StringComparison.Ordinal))
                return Catalog();
            if (path.EndsWith("/" + Bundle, StringComparison.Ordinal))
                return new byte[BundleSize];
            if (Path.GetExtension(path).Length == 0)
                return Encoding.UTF8.GetBytes("{\"" + Bundle + "\": {\"hash\": \"" + BundleHash + "\", \"dependencies\": []}}");
            return null;
        }

        /// <summary>Deflate of: int32 marker, uint32 hash, int32 bundle count (1), the bundle's name, size and asset count (0).</summary>
        private static byte[] Catalog()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (DeflateStream deflate = new DeflateStream(ms, CompressionMode.Compress, true))
                using (BinaryWriter writer = new BinaryWriter(deflate))
                {
                    writer.Write(Magic);
                    writer.Write(CatalogHash);
                    writer.Write(1);
                    writer.Write(Bundle);
                    writer.Write((uint)BundleSize);
                    writer.Write(0);
                }
                return ms.ToArray();
            }
        }
    }
}
