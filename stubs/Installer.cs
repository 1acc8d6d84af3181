// Stand-in for the real setup program that the launcher embeds as installer.exe, and for the app
// it installs: the setup installs a copy of its own exe as the app.
using System;
using System.IO;
using System.Reflection;

internal static class Installer
{
    const string AppRelativePath = "Next Shadow VPN\\Next Shadow VPN.exe";

    private static int Main(string[] args)
    {
        string self = Assembly.GetExecutingAssembly().Location;
        if (self.EndsWith(AppRelativePath.Substring(AppRelativePath.LastIndexOf('\\') + 1)))
        {
            Console.WriteLine("App started in " + Environment.CurrentDirectory);
            return 0;
        }
        Console.WriteLine("Setup stand-in run with: " + string.Join("|", args));
        string target = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), AppRelativePath);
        try
        {
            // Under Mono on Linux ProgramFiles is "" and '\' is part of one file name, which the
            // launcher checks; but Mono's Process.Start runs "<folder>/<file>.exe" first, so both are
            // installed. On Windows both are the same path.
            string nested = target.Replace('\\', Path.DirectorySeparatorChar);
            Directory.CreateDirectory(Path.GetDirectoryName(nested));
            File.Copy(self, nested, true);
            File.Copy(self, target, true);
            return 0;
        }
        catch (Exception e)
        {
            Console.WriteLine("Setup stand-in cannot install: " + e.Message);
            return 2;
        }
    }
}
