using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using razbor_EPD_ESID;
using Xunit;

// Runs the real exe as a user starts it: a copy beside its own config.xml, from the folder that
// holds the keyword lists, with its drive folder in USB_DRIVES and standard input closed.
public class ProgramTests : IDisposable
{
    /// <summary>
    /// A new Guid per instance keeps tests apart, as xUnit builds one instance per test; Dispose
    /// removes the whole tree.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "razbor" + Guid.NewGuid().ToString("N"));
    string In { get { return Path.Combine(dir, "in"); } }
    string Out { get { return Path.Combine(dir, "usb", "CB_IN"); } }

    public ProgramTests()
    {
        Directory.CreateDirectory(In);
        Directory.CreateDirectory(Out);
        System.IO.File.Copy(typeof(clsSettings).Assembly.Location, Path.Combine(dir, "razbor_EPD_ESID.exe"));
        System.IO.File.WriteAllText(Path.Combine(dir, "config.xml"), "<clsSettings><FolderInFile>" + In + "</FolderInFile></clsSettings>");
        // The lists differ from the input texts in case and padding, so the expected matches
        // require keyword matching that ignores both.
        System.IO.File.WriteAllText(Path.Combine(dir, "epd.txt"), "ПЛАТЁЖ\n\n");
        System.IO.File.WriteAllText(Path.Combine(dir, "esid.txt"), "  Реестр \n");
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    void Input(string name, string text, bool marked)
    {
        string path = Path.Combine(In, name);
        System.IO.File.WriteAllText(path, text);
        System.IO.File.SetLastWriteTime(path, new DateTime(2020, 1, 5));
        if (marked)
            Exit("chmod", "u+x " + path);
    }

    static int Exit(string command, string arguments)
    {
        using (Process process = Process.Start(command, arguments))
        {
            process.WaitForExit();
            return process.ExitCode;
        }
    }

    string Run()
    {
        ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(dir, "razbor_EPD_ESID.exe"))
        {
            WorkingDirectory = dir, UseShellExecute = false,
            RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8
        };
        // MONO_IOMAP lets Windows-style paths resolve under Mono; LANG and the UTF-8 reader keep
        // the Cyrillic messages intact.
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        start.EnvironmentVariables["USB_DRIVES"] = Path.Combine(dir, "usb");
        start.EnvironmentVariables["LANG"] = "C.UTF-8";
        using (Process program = Process.Start(start))
        {
            // Closed input ends any console read at once; reading output to the end before
            // WaitForExit keeps a full pipe from stalling the child.
            program.StandardInput.Close();
            string output = program.StandardOutput.ReadToEnd();
            program.WaitForExit();
            return output;
        }
    }

    string Log()
    {
        // Single fails unless the run left exactly one log file.
        return System.IO.File.ReadAllText(Directory.GetFiles(dir, "log*.txt").Single());
    }

    [Fact]
    public void CopiesMarkedFilesToTheDriveByKeywordOnce()
    {
        Input("acp1.dat", "header\nплатёж № 1\n", true);
        Input("acp12.dat", "РЕЕСТР\n", true);
        Input("acp3.dat", "реестр\nплатёж\n", true);
        Input("acp4.dat", "платёж\n", false);

        string output = Run();

        // The suffix is the input's number padded to three digits (acp12.dat gives _012); acp3,
        // holding both keywords, is expected as .esd, and the unmarked acp4 is left out.
        Assert.Equal(new[] { "a0506960_001.epd", "a0506960_003.esd", "a0506960_012.esd" },
            Directory.GetFiles(Out).Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal));
        Assert.Equal("реестр\nплатёж\n", System.IO.File.ReadAllText(Path.Combine(Out, "a0506960_003.esd")));
        Assert.Contains("Всего скопировано: 3 файлов.", output);
        Assert.Contains("Всего скопировано: 3 файлов.", Log());
        // Every input, marked or not, must end with the flag cleared, which is why a second run
        // copies nothing.
        Assert.All(Directory.GetFiles(In), path => Assert.NotEqual(0, Exit("test", "-x " + path)));
        Assert.Contains("Всего скопировано: 0 файлов.", Run());
    }

    [Theory]
    [InlineData("epd.txt", "платёж", "Файл epd.txt не найден!")]
    [InlineData("esid.txt", "платёж", "Файл esid.txt не найден!")]
    [InlineData("in", "платёж", "не найдена!")]
    [InlineData("usb/CB_IN", "платёж", "USB-Диск не найден!")]
    [InlineData("", "другое", "Файл acp1.dat не определен тип, обратитесь в ОИТ")]
    public void StopsWithItsMessageAndCopiesNothing(string missing, string text, string message)
    {
        Input("acp1.dat", text, true);
        // Each case removes one prerequisite or writes text found in neither list; removing
        // usb/CB_IN keeps the drive folder, so only the target folder is missing.
        if (missing == "in" || missing == "usb/CB_IN")
            Directory.Delete(Path.Combine(dir, missing), true);
        else if (missing != "")
            System.IO.File.Delete(Path.Combine(dir, missing));

        Assert.Contains(message, Run());
        Assert.Contains(message, Log());
        Assert.Empty(Directory.GetFiles(Path.Combine(dir, "usb"), "*", SearchOption.AllDirectories));
    }
}
