using System;
using System.Security.Principal;
using System.Windows.Forms;

namespace Session_Framework
{
	/// <summary>
	/// Checks whether a switch may run with the rights this process has. On Windows Vista and later
	/// the COM registration (HKEY_CLASSES_ROOT) needs an elevated process; elsewhere nothing is checked.
	/// </summary>
	internal class VistaTools
	{
		private static VistaTools instance = null;

		public static VistaTools getInstance()
		{
			if (instance == null)
				instance = new VistaTools();
			return instance;
		}

		private VistaTools()
		{
		}

		public bool isVista()
		{
			return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6;
		}

		/// <summary>
		/// Returns true when the operation must not run: a registration switch in a process without
		/// administrator rights on Vista or later. The user is told unless "-silent" is among the arguments.
		/// </summary>
		public bool vistaModeCheck(bool regOp, string[] args)
		{
			if (!regOp || !isVista())
				return false;
			if (new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
				return false;

			Logger.getInstance().logError("VistaTools.vistaModeCheck", "Registration needs administrator rights");
			if (Array.IndexOf(args, "-silent") < 0)
				MessageBox.Show("Please run the Midi barcode reader registration as administrator.");
			return true;
		}
	}
}
