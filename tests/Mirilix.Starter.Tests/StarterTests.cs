using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using Xunit;

public class StarterTests
{
    static readonly string SupportDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
        "Bluebeam Software", "Brewery", "V45", "Printer Support");

    static void MakeMicroBrew(string path, string version, string record)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        var src = "[assembly: System.Reflection.AssemblyFileVersion(\"" + version + "\")]\n" +
                  "class P { static void Main(string[] a) { System.IO.File.WriteAllText(@\"" + record + "\", \"" + version + ":\" + string.Join(\"|\", a)); } }";
        var opts = new CompilerParameters { GenerateExecutable = true, OutputAssembly = path };
        var res = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(opts, src);
        Assert.False(res.Errors.HasErrors);
    }

    [Fact]
    public void Main_StartsNewestMicroBrewOutsideTheCallingEdition_WithForwardedArguments()
    {
        string record = Path.GetTempFileName();
        File.Delete(record);
        try
        {
            MakeMicroBrew(Path.Combine(SupportDir, "ed1", "MicroBrew.exe"), "9.0.0.0", record);   // the caller's own edition: skipped
            MakeMicroBrew(Path.Combine(SupportDir, "ed2", "MicroBrew.exe"), "4.5.0.7", record);
            MakeMicroBrew(Path.Combine(SupportDir, "ed3", "MicroBrew45.exe"), "4.5.1.0", record);

            var psi = new ProcessStartInfo("mono", "\"" + typeof(StarterForm).Assembly.Location + "\" \"a b\" #ed1 c") { UseShellExecute = false };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi)) Assert.True(p.WaitForExit(60000));
            for (int i = 0; i < 600 && !File.Exists(record); i++) System.Threading.Thread.Sleep(100);
            System.Threading.Thread.Sleep(200);

            Assert.Equal("4.5.1.0:a b|c", File.ReadAllText(record));
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(SupportDir), true);
            File.Delete(record);
        }
    }
}
