/*
 * Recursive folder helpers: one copies a whole directory tree, the other empties a directory but
 * keeps it.
 */
using System.IO;
using System.Windows.Forms;

namespace DalneTec.Utils
{
    public static class FileSystemUtil
    {
        /// <summary>
        /// Creates the destination if needed, copies files with overwrite on, then recurses into
        /// each subfolder.
        /// </summary>
        public static void CopyFolder(string sourceFolder,string destFolder)
        {
            if (!Directory.Exists(destFolder))
            {
                Directory.CreateDirectory(destFolder);
            }
            string[] files = Directory.GetFiles(sourceFolder);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                File.Copy(file, Path.Combine(destFolder, name), true);
            }
            string[] folders = Directory.GetDirectories(sourceFolder);
            foreach (string folder in folders)
            {
                string name = Path.GetFileName(folder);
                CopyFolder(folder, Path.Combine(destFolder, name));
            }
        }
        /// <summary>
        /// Deletes every file, then each subfolder recursively; the folder itself remains.
        /// </summary>
        internal static void ClearFolder(string folder)
        {
            DirectoryInfo di = new DirectoryInfo(folder);
            foreach (var file in di.GetFiles())
            {
                file.Delete();
            }
            foreach (var di2 in di.GetDirectories())
            {
                di2.Delete(true);
            }
        }
    }

}
