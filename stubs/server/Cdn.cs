// Stand-in for the game's CDN, part of the server stand-in: the catalog files that ResourceManager.RefreshMainBundleAsync reads (.hash, .catalog, the manifest bundle), listing no bundles.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GameServerStandIn
{
    public static class Cdn
    {
        /// <summary>The catalog's hash, as the .hash text and inside the .catalog.</summary>
        public const uint CatalogHash = 1;

        /// <summary>Marker at the start of an unpacked catalog (ResourceManager checks it).</summary>
        private const int Magic = 0x12345678;

        /// <summary>
        /// The file at path, or null when path is not a CDN file. Paths are ".../assetBundle/&lt;platform&gt;/&lt;platform&gt;"
        /// plus ".hash" or ".catalog"; the main bundle itself is the manifest, an empty JSON object.
        /// </summary>
        public static byte[] File(string path)
        {
            if (path.IndexOf("/assetBundle/", StringComparison.Ordinal) < 0)
                return null;
            if (path.EndsWith(".hash", StringComparison.Ordinal))
                return Encoding.ASCII.GetBytes(CatalogHash.ToString());
            if (path.EndsWith(".catalog", StringComparison.Ordinal))
                return Catalog();
            if (Path.GetExtension(path).Length == 0)
                return Encoding.UTF8.GetBytes("{}");
            return null;
        }

        /// <summary>Deflate of: int32 marker, uint32 hash, int32 bundle count (0).</summary>
        private static byte[] Catalog()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (DeflateStream deflate = new DeflateStream(ms, CompressionMode.Compress, true))
                using (BinaryWriter writer = new BinaryWriter(deflate))
                {
                    writer.Write(Magic);
                    writer.Write(CatalogHash);
                    writer.Write(0);
                }
                return ms.ToArray();
            }
        }
    }
}
