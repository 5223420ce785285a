/*
 * Redirects the console error stream, where LogSourceClass writes, to see which StaticLog lines
 * get through after the log is switched off. The stream is restored in finally, so a failing call
 * can't leave later output redirected.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using EIBA.Interop.EtecFwk;
using HomeServerEtsExportAddIn;
using Xunit;

public class StaticLogTests
{
	[Fact]
	public void ErrorLinesAlwaysReachTheLogAndInfoAndVerboseLinesOnlyWhileItIsOn()
	{
		var written = new StringWriter();
		var error = Console.Error;
		Console.SetError(written);
		try
		{
			var log = new StaticLog();
			log.LogInfo("info");
			log.LogVerbose("verbose");
			((LogSourceClass)log.Log).IsLogOn = 0;
			log.LogInfo("info while off");
			log.LogVerbose("verbose while off");
			log.LogError("error while off");
			log.LogError(new InvalidOperationException("failed"));
		}
		finally
		{
			Console.SetError(error);
		}

		// Each line starts with the current thread's hash code and a space.
		string thread = Thread.CurrentThread.GetHashCode() + " ";
		var lines = written.ToString().TrimEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
		Assert.Equal(new[] { thread + "info", thread + "verbose", thread + "error while off" }, lines.Take(3));
		Assert.StartsWith(thread + "Source() Message:failed", lines[3]);
		// Exactly four lines come out, because the info and verbose lines written while the log
		// was off are dropped.
		Assert.Equal(4, lines.Length);
	}
}
