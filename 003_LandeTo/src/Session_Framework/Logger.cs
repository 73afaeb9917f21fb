using System;
using System.IO;
using System.Windows.Forms;

namespace Session_Framework
{
	/// <summary>
	/// Log levels in rising order; a message is written when its level is at least Logger.LogLevel.
	/// </summary>
	public enum ENLogLevel
	{
		DEBUG,
		INFO,
		ERROR,
		CRITICAL
	}

	/// <summary>
	/// Appends timestamped lines to one log file in the user's application data folder. The file is
	/// started afresh once it grows past Defaults.DEFAULT_LOG_FILESIZE.
	/// </summary>
	internal class Logger
	{
		private static Logger instance = null;
		private ENLogLevel logLevel;
		private string logFile;

		public static Logger getInstance()
		{
			if (instance == null)
				instance = new Logger();
			return instance;
		}

		private Logger()
		{
			logLevel = Defaults.DEFAULT_LOG_LEVEL;
			logFile = Path.Combine(Application.UserAppDataPath, Defaults.APPNAME + ".log");
		}

		public ENLogLevel LogLevel
		{
			get { return logLevel; }
		}

		public string LogFile
		{
			get { return logFile; }
		}

		public void logDebug(string msg) { write(ENLogLevel.DEBUG, null, msg); }
		public void logInfo(string msg) { write(ENLogLevel.INFO, null, msg); }
		public void logInfo(string where, string msg) { write(ENLogLevel.INFO, where, msg); }
		public void logError(string where, string msg) { write(ENLogLevel.ERROR, where, msg); }
		public void logCritical(string where, string msg) { write(ENLogLevel.CRITICAL, where, msg); }

		private void write(ENLogLevel level, string where, string msg)
		{
			if (level < LogLevel)
				return;
			lock (this)
			{
				FileInfo file = new FileInfo(LogFile);
				if (file.Exists && file.Length > Defaults.DEFAULT_LOG_FILESIZE)
					file.Delete();
				File.AppendAllText(LogFile, DateTime.Now.ToString("s") + " " + level + " " +
					(where == null ? "" : where + ": ") + msg + Environment.NewLine);
			}
		}
	}
}
