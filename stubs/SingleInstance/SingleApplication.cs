// Stand-in for the single-instance application runner (SingleInstance.SingleApplication).
// Runs the form's message loop unless another copy of the same program already runs: each copy holds a
// lock on a file in the temp folder named after the program's path while its form runs.
using System.IO;
using System.Windows.Forms;

namespace SingleInstance
{
    public static class SingleApplication
    {
        public static bool Run(Form form)
        {
            string name = "SingleApplication" + Application.ExecutablePath.Replace('\\', '_').Replace('/', '_').Replace(':', '_') + ".lock";
            using (FileStream running = new FileStream(Path.Combine(Path.GetTempPath(), name), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                try
                {
                    running.Lock(0, 1);
                }
                catch (IOException)
                {
                    return false;
                }
                Application.Run(form);
            }
            return true;
        }
    }
}
