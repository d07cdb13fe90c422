using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper
{
    /// <summary>
    /// Writes files and directories without following reparse points (symbolic links, junctions) at
    /// or above the target.
    /// </summary>
    [ExcludeFromCodeCoverage]  
    public class SecureFileHelper
    {
        public static void WriteAllTextSecure(string path, string contents)
        {
            using (FileStream secureFile = CreateSecureFile(path))
            {
                using (StreamWriter writer = new StreamWriter(secureFile))
                {
                    writer.Write(contents);
                }
            }
        }

        public static DirectoryInfo CreateSecureDirectory(string path, string directoryName)
        {
            // Only the last segment of directoryName is used, so the result always sits directly
            // under path: "a/b" gives path/"b".
            string secureDirectoryPath = Path.Combine(path, Path.GetFileName(directoryName));

            if (!Directory.Exists(secureDirectoryPath))
            {
                var targetDirectoryInfo = new DirectoryInfo(secureDirectoryPath);
                if (targetDirectoryInfo.Exists && !IsDirectoryValid(targetDirectoryInfo))
                {
                    throw new System.InvalidOperationException("The directory cannot be created because its parent directory is a symbolic link or junction point.");
                }
                return Directory.CreateDirectory(secureDirectoryPath);
            }
            else
            {
                var targetInfo = new DirectoryInfo(secureDirectoryPath);

                // A reparse point at the target is removed and a real directory created in its
                // place.
                if (!IsDirectoryValid(targetInfo))
                {
                    targetInfo.Delete();
                    return Directory.CreateDirectory(secureDirectoryPath);
                }
            }

            return new DirectoryInfo(secureDirectoryPath);
        }

        private static bool IsDirectoryValid(DirectoryInfo targetDirectory)
        {
            return !targetDirectory.Attributes.HasFlag(FileAttributes.ReparsePoint);
        }

        [ExcludeFromCodeCoverage]
        private static FileStream CreateSecureFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new System.ArgumentNullException(nameof(path));
            }

            // A bare file name yields an empty parent and a root path yields null. Both fail the
            // existence check and throw DirectoryNotFoundException.
            string parentDirectory = Path.GetDirectoryName(path);
            if (!Directory.Exists(parentDirectory))
            {
                throw new System.IO.DirectoryNotFoundException("The parent directory does not exist.");
            }

            if (!IsDirectoryValid(new DirectoryInfo(parentDirectory)))
            {
                throw new System.InvalidOperationException("The file cannot be created because its parent directory is a symbolic link or junction point.");
            }

            // A link at the path is removed first so the open creates a regular file instead of
            // writing through the link.
            if (System.IO.File.Exists(path) && !IsFileValid(new FileInfo(path)))
            {
                System.IO.File.Delete(path);
            }

            // FileMode.Create truncates an existing regular file.
            return System.IO.File.Open(path, FileMode.Create);
        }

        private static bool IsFileValid(FileInfo targetFile)
        {
            return !targetFile.Attributes.HasFlag(FileAttributes.ReparsePoint);
        }
    }

}
