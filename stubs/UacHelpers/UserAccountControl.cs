// Stand-in for the UacHelpers library (UAC process launching on Windows).
// There is no elevation here: both calls start the program with its arguments and return the process.
using System.Diagnostics;

namespace UacHelpers
{
    public static class UserAccountControl
    {
        public static Process CreateProcessAsStandardUser(string exePath, string arguments)
        {
            return Start(exePath, arguments);
        }

        public static Process CreateProcessAsAdmin(string exePath, string arguments)
        {
            return Start(exePath, arguments);
        }

        static Process Start(string exePath, string arguments)
        {
            return Process.Start(new ProcessStartInfo(exePath, arguments) { UseShellExecute = false });
        }
    }
}
