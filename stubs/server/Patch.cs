// Part of the stand-in for the game's server: crc.txt, the patch list PatchManager reads, made from whatever files the
// AssetData folder holds: {"size":total,"crcs":[{"path":"table","file":"HeroData.txt","crc":CRC-32,"size":bytes},...]}.
// path is the folder under AssetData with '/' separators ("" for a file at the top), so the client fetches
// PATCH + path + "/" + file (or PATCH + file) and stores it under its own AssetData/path/file.
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace GameServer
{
    public static class Patch
    {
        public static string CrcText(string dataDir)
        {
            var files = dataDir == null || !Directory.Exists(dataDir) ? new string[0]
                : Directory.GetFiles(dataDir, "*", SearchOption.AllDirectories).OrderBy(f => f, System.StringComparer.Ordinal)
                           .Where(f => !(Path.GetDirectoryName(f) == dataDir && Path.GetFileName(f) == "crc.txt")).ToArray();
            var crcs = files.Select(f =>
            {
                byte[] bytes = File.ReadAllBytes(f);
                string dir = Path.GetRelativePath(dataDir, Path.GetDirectoryName(f)).Replace('\\', '/');
                return new { path = dir == "." ? "" : dir, file = Path.GetFileName(f), crc = (long)Crc32(bytes), size = (long)bytes.Length };
            }).ToList();
            return JsonConvert.SerializeObject(new { size = crcs.Sum(c => c.size), crcs });
        }

        // CRC-32 (IEEE 802.3, the zip one), as an unsigned value.
        static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
