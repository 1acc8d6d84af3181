using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

internal static class Launcher
{
    const string AppRelativePath = "Next Shadow VPN\\Next Shadow VPN.exe";
    const string EmbeddedInstallerResource = "installer.exe";

    [STAThread]
    private static int Main(string[] args)
    {
        try
        {
            string pf = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string expectedExe = Path.Combine(pf, AppRelativePath);
            // Checked before the installer runs, so the app is started afterwards only on a fresh
            // install, not on repair or upgrade.
            bool wasInstalled = File.Exists(expectedExe);

            // The GUID keeps concurrent runs from sharing one temp file.
            string tempExe = Path.Combine(Path.GetTempPath(), "NextShadowVPN_Installer_" + Guid.NewGuid().ToString("N") + ".exe");
            Assembly asm = Assembly.GetExecutingAssembly();
            using (Stream stream = asm.GetManifestResourceStream(EmbeddedInstallerResource)) {
                if (stream == null) return 1;
                using (FileStream fs = File.Create(tempExe))
                    stream.CopyTo(fs);
            }

            string argLine = string.Join(" ", Array.ConvertAll(args, Quote));
            var psi = new ProcessStartInfo();
            psi.FileName = tempExe;
            psi.Arguments = argLine;
            psi.UseShellExecute = true;

            using (Process p = Process.Start(psi))
            {
                // The temp copy is deleted on every path, even when no process started.
                if (p == null) { TryDelete(tempExe); return 1; }
                p.WaitForExit();
                int code = p.ExitCode;
                TryDelete(tempExe);

                // Needs success, no earlier install and the exe now present; a launch failure is
                // swallowed so the installer's code still returns.
                if (code == 0 && !wasInstalled && File.Exists(expectedExe))
                {
                    System.Threading.Thread.Sleep(500);
                    try {
                        var lpsi = new ProcessStartInfo();
                        lpsi.FileName = expectedExe;
                        lpsi.UseShellExecute = true;
                        lpsi.WorkingDirectory = Path.GetDirectoryName(expectedExe);
                        Process.Start(lpsi);
                    } catch { }
                }
                return code;
            }
        }
        catch
        {
            return 1;
        }
    }

    // Quotes an argument so that the setup's command-line parser reads it back whole.
    private static string Quote(string arg)
    {
        if (arg.Length > 0 && arg.IndexOfAny(new[] { ' ', '\t', '"' }) < 0) return arg;
        return "\"" + Regex.Replace(Regex.Replace(arg, @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1") + "\"";
    }

    private static void TryDelete(string path)
    {
        try { File.Delete(path); } catch { }
    }
}
