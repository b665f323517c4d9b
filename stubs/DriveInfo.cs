// Stand-in for System.IO.DriveInfo off Windows, where no drive is removable: each folder named in
// USB_DRIVES (separated by ':', like PATH) is one removable drive, ready when the folder exists.
using System;
using System.IO;
using System.Linq;

namespace razbor_EPD_ESID
{
    class DriveInfo
    {
        public static DriveInfo[] GetDrives()
        {
            string folders = Environment.GetEnvironmentVariable("USB_DRIVES") ?? "";
            // The name ends with '/', as a Windows drive name "E:\" ends with '\'.
            return folders.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(folder => new DriveInfo { Name = folder.TrimEnd('/') + "/" }).ToArray();
        }

        public string Name { get; private set; }

        public DriveType DriveType { get { return DriveType.Removable; } }

        public bool IsReady { get { return Directory.Exists(Name); } }
    }
}
