// Stand-in for the single-instance application runner (SingleInstance.SingleApplication).
// Runs the form's message loop unless another copy of the same program already holds its named mutex.
using System;
using System.Threading;
using System.Windows.Forms;

namespace SingleInstance
{
    public static class SingleApplication
    {
        public static bool Run(Form form)
        {
            bool first;
            using (Mutex mutex = new Mutex(true, "SingleApplication." + Application.ExecutablePath.Replace('\\', '/').Replace('/', '.'), out first))
            {
                if (!first)
                    return false;
                Application.Run(form);
                mutex.ReleaseMutex();
            }
            return true;
        }
    }
}
