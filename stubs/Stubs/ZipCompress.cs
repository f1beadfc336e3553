// Stand-in for ZipCompress of the United DM host's DatabaseExplorer add-in: writes a zip archive with System.IO.Compression.
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace United.DM.SDM.Addin.DatabaseExplorer
{
    public static class ZipCompress
    {
        public static void Compress(FileInfo[] files, DirectoryInfo[] folders, string rootFolder, string targetFolder, string zipName)
        {
            var root = Path.GetFullPath(rootFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var all = files.Concat((folders ?? new DirectoryInfo[0]).SelectMany(folder => folder.GetFiles("*", SearchOption.AllDirectories)));
            using (var archive = ZipFile.Open(Path.Combine(targetFolder, zipName), ZipArchiveMode.Create))
            {
                foreach (var file in all)
                {
                    archive.CreateEntryFromFile(file.FullName, file.FullName.Substring(root.Length).Replace('\\', '/'));
                }
            }
        }
    }
}
