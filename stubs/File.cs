// Stand-in for System.IO.File off Windows, where files have no archive flag: the flag is kept in
// the file's owner-execute bit, as Samba maps it, so `chmod u+x` marks a file as new. The other
// calls are handed on to System.IO.File.
using System;
using System.IO;
using Mono.Unix;

namespace razbor_EPD_ESID
{
    static class File
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        public static void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            System.IO.File.Copy(sourceFileName, destFileName, overwrite);
        }

        public static DateTime GetCreationTime(string path)
        {
            return System.IO.File.GetCreationTime(path);
        }

        public static FileAttributes GetAttributes(string path)
        {
            FileAttributes attributes = System.IO.File.GetAttributes(path) & ~FileAttributes.Archive;
            if ((new UnixFileInfo(path).FileAccessPermissions & FileAccessPermissions.UserExecute) != 0)
                attributes |= FileAttributes.Archive;
            return attributes;
        }

        public static void SetAttributes(string path, FileAttributes attributes)
        {
            System.IO.File.SetAttributes(path, attributes & ~FileAttributes.Archive);
            UnixFileInfo info = new UnixFileInfo(path);
            if ((attributes & FileAttributes.Archive) != 0)
                info.FileAccessPermissions |= FileAccessPermissions.UserExecute;
            else
                info.FileAccessPermissions &= ~FileAccessPermissions.UserExecute;
        }
    }
}
