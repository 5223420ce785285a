// Does the host application's part, which is not on this machine: loads the add-in, prints the
// command bar it made, and runs its command on an object selected inside the sample project.
using System;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.Ets3Pro;
using HomeServerEtsExportAddIn;

static class Program
{
	[STAThread]
	static void Main()
	{
		var application = new AomApplication();
		var addin = new XmlExportAddin();
		addin.OnConnection(application, default(ExtConnectMode), ExtHistory.extHistoryFirstWorkspace, new AomAddin(), null);

		// The add-in names its command bar after itself.
		Console.WriteLine("Command bar " + addin.Name + ":");
		foreach (AomCommand command in (AomCommandBarControls)application.CommandBars[addin.Name].Controls)
		{
			Console.WriteLine("  button: name {0}, caption {1}, handler {2}, button face {3}",
				command.Name, command.Caption, command.Handler, command.ButtonFace);
		}

		// Pressing the button runs the command on the host's selection, here the kitchen.
		Project project = SampleProject.Create();
		addin.Execute(new DomBaseCollection(project.ProjectParts[0].ProjectParts[0]), null, null, null);

		addin.OnBeginShutdown();
		addin.OnDisconnection(default(ExtDisconnectMode), null, null);
	}
}
