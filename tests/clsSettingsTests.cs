/*
 * Checks that the settings singleton, with no config.xml beside the test assembly, takes its
 * defaults and writes them out, and that a saved clone replaces them after a reload.
 */
using System;
using System.IO;
using razbor_EPD_ESID;
using Xunit;

public class clsSettingsTests
{
    [Fact]
    public void InstanceWritesTheDefaultsAndReadsBackASavedClone()
    {
        string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml");
        System.IO.File.Delete(config);
        clsSettings.Reload();

        Assert.Equal(@"c:\uarm3\stg\acp", clsSettings.Instance.FolderInFile);
        string written = System.IO.File.ReadAllText(config);
        Assert.Contains(@"<FolderInFile>c:\uarm3\stg\acp</FolderInFile>", written);
        Assert.Contains("<FileESIDFile>esid.txt</FileESIDFile>", written);
        Assert.Contains("<FileEPDFile>epd.txt</FileEPDFile>", written);
        Assert.Contains("<FolderOutFile>CB_IN</FolderOutFile>", written);

        clsSettings clone = clsSettings.GetClone();
        clone.FolderOutFile = "OUT";
        // Changing the clone must leave Instance untouched, so GetClone has to return a separate
        // object.
        Assert.Equal("CB_IN", clsSettings.Instance.FolderOutFile);

        clsSettings.NewConfig(clone).SaveOption();
        clsSettings.Reload();
        Assert.Equal("OUT", clsSettings.Instance.FolderOutFile);
        // Fields not changed on the clone survive the save and reload.
        Assert.Equal("epd.txt", clsSettings.Instance.FileEPDFile);
    }
}
