// Stand-in for the host application's interop types (EIBA.Interop.EtecFwk): the host's log is not
// on this machine, so each line goes to the console's error stream.
using System;

namespace EIBA.Interop.EtecFwk
{
	public interface ILogSource { }

	public interface ILog
	{
		void Log(string text);
		void ErrorLog(string text);
		int IsLogOn { get; }
	}

	public class LogSourceClass : ILogSource, ILog
	{
		/// <summary>Non-zero while the host's log is on; on unless the caller sets 0.</summary>
		public int IsLogOn { get; set; } = 1;

		public void Log(string text) { Console.Error.WriteLine(text); }

		public void ErrorLog(string text) { Console.Error.WriteLine(text); }
	}
}
