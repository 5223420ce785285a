/*
 * Wraps the ETS log source in a logger that is created on first use and prefixes each line with
 * the calling thread's hash code. If the source cannot be created, Log stays null, so every method
 * writes nothing and creation is tried again on the next access.
 */
using System;
using EIBA.Interop.EtecFwk;
using System.Threading;

namespace HomeServerEtsExportAddIn
{
	public class StaticLog
	{
		private ILogSource _log = null;

		//constructor
		public StaticLog()
		{
		}

		~StaticLog()
		{
			if (_log != null)
			{
				_log = null;
			}
		}

		public void LogError(string text)
		{
			if (LoggingEnabled)
				Log.ErrorLog(Thread.CurrentThread.GetHashCode() + " " + text);
		}

		public void LogError(Exception ex)
		{
			if (LoggingEnabled)
			{
				Log.ErrorLog(
					Thread.CurrentThread.GetHashCode().ToString() + 
					" Source(" + ex.Source +") " +
					"Message:" + ex.Message +
					" " + ex.StackTrace
					);
			}
		}

		public bool InfoLogOn
		{
			// Info lines also need IsLogOn to be non-zero; error lines do not.
			get { return (LoggingEnabled && Log.IsLogOn != 0); }
		}

		public void LogInfo(string text)
		{
			if (LoggingEnabled && InfoLogOn)
				Log.Log(Thread.CurrentThread.GetHashCode() + " " + text);
		}

		public void LogVerbose(string text)
		{
			// A verbose line goes where an info line goes, under the same conditions.
			LogInfo(text);
		}

		private bool LoggingEnabled
		{
			get { return (Log != null); }
		}

		public ILog Log 
		{
			get 
			{
				if (_log == null)
				{
					lock (this)
					{
						try
						{
							_log = new LogSourceClass();
						}
						catch(Exception) 
						{
						}
					}
				}
				return (ILog)_log; 
			}
		}
	}
}
