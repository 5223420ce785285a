/*
 * Registers a custom command and a toolbar button in the host application when the first workspace
 * opens, and acts as a DOM operation that is offered when one selected object is a project or lies
 * under one. When run, it walks up the parent chain from the selected object to its project, asks
 * for a .hsxml file path and passes the project and path to ExportHomeServerXmlToFile.
 * OnConnection must run before AddCommands, which reads the application reference stored there;
 * OnDisconnection clears it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk;
using EIBA.Interop.Ets3Pro;

namespace HomeServerEtsExportAddIn
{
	[Guid("5FBA0638-E5BB-4673-B273-ECB9A1A31EFE")]
	[ComVisible(true)]
	public class XmlExportAddin : IEtsAddin, IDomOperation
	{
		#region IEtsAddin Members

		const string _addInName = "Selsatia ETS Extensions";
		const string _commandName = "Selsatia HomeServer XML Export";
		const EtecOperationCategory _addInCategory = default(EtecOperationCategory);
		const int _addInCapabilities = 16;

		private AomApplication _aomApplication;

		private void StartXmlExport(IProject project)
		{
			SaveFileDialog saveDialog = new SaveFileDialog();

			saveDialog.CheckPathExists = true;
			saveDialog.Title = _commandName;
			saveDialog.DefaultExt = "hsxml";
			saveDialog.Filter = "HomeServer XML export files (*.hsxml)|*.hsxml";

			DialogResult result = saveDialog.ShowDialog();
			// Cancelling the dialog exports nothing.
			if (result == DialogResult.OK)
			{
				ExportHomeServerXmlToFile export = new ExportHomeServerXmlToFile();
				export.PerformExport(project, saveDialog.FileName);
			}
		}

		public void OnConnection(AomApplication Application, ExtConnectMode ConnectMode, ExtHistory History, AomAddin AddinInstance, object WorkspaceData)
		{
			_aomApplication = Application;

			// Commands are registered only for the first workspace, so later workspaces do not
			// register them again.
			if (History == ExtHistory.extHistoryFirstWorkspace)
			{
				AddCommands();
			}
		}

		private void AddCommands()
		{
			_log.LogInfo("firstTimeWorkspace -> adding commands");

			IAomCommands commands = _aomApplication.Commands;

			// The lookup key joins both names, giving "Selsatia ETS Extensions:Selsatia HomeServer
			// XML Export".
			string completeCommandName = string.Format("{0}:{1}", _addInName, _commandName);

			// An existing command under that key is reused, so only its first creation sets the
			// caption, handler and icon.
			IAomCommand exportCommand = commands[completeCommandName];
			if (exportCommand == null)
			{
				exportCommand = commands.Add(EtsCommandType.extCustomCommand, completeCommandName);
				exportCommand.Caption = _commandName;
				// The handler is this class's GUID in braces, which points the command back to
				// this add-in.
				exportCommand.Handler = "{" + Marshal.GenerateGuidForType(GetType()) + "}";

				// We assume, that the assemlby file and the icon file are stored in the same directory.
				string basepath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				exportCommand.ButtonFace = basepath + @"\hsexport.ico,0";
			}

			IAomCommandBars commandBars = _aomApplication.CommandBars;

			IAomCommandBar parentCommandBar = commandBars[_addInName];
			if (parentCommandBar == null)
			{
				parentCommandBar = commandBars.Add(_addInName);
			}

			IAomCommandBarControls controls = parentCommandBar.Controls;

			// The button is added every time AddCommands runs, whether or not the command or bar
			// already existed.
			controls.Add(
				EtsControlType.extControlButton,
				exportCommand,
				DBNull.Value);
		}

		public void OnDisconnection(ExtDisconnectMode DisconnectMode, AomAddin AddinInstance, object WorkspaceData)
		{
			_aomApplication = null;
			return;
		}

		public void OnAddInsUpdate()
		{
			return;
		}

		public void OnStartupComplete()
		{
			return;
		}

		public void OnBeginShutdown()
		{
			return;
		}

		#endregion

		#region IDomOperation

		public int CanHandle(IDomBaseCollection Source, IDomBase Target, IDomOperationEnvironment Environment)
		{
			_log.LogVerbose("called");

			if (Source == null)
			{
				_log.LogVerbose("empty source -> no handling");
				return 0;
			}

			// Only a selection of exactly one object is handled.
			if (Source.Count != 1)
			{
				_log.LogVerbose(string.Format("only one source object ({0}) handled -> no handling", Source.Count));

				// Release the COM Interface yourself because you got it out of an Interface-Property.
				Marshal.ReleaseComObject(Source);

				return 0;
			}

			// The collection is indexed from 1, so this is the first and only selected object.
			IDomBaseObject source = Source.Item[1];

			// Climbs through parents until a project is found, so any object inside a project also
			// qualifies.
			do
			{
				if (source is IProject)
				{
					// Release the COM Interface yourself because you got it out of an Interface-Property.
					Marshal.ReleaseComObject(Source);

					return 100;	// Operation is possible with the objects
				}

				source = source._Parent;
			}
			while (source != null);

			// No project among the ancestors, so the operation is not offered.
			return 0;
		}

		public void Execute(IDomBaseCollection Source, IDomBase Target, IDomOperationEnvironment Environment, IDomOperationProgress Progress)
		{
			_log.LogVerbose(string.Format("called. Source: {0} / Target: {1}", Source, Target));

			// sollte nicht vorkommen
			if (Source == null)
			{
		_log.LogError("failed to find Source Object.");
		return;
	}

	// Takes the first selected object, as CanHandle accepted only single selections.
	IDomBaseObject source = Source.Item[1];

	// Same upward walk as CanHandle; if no project is reached, nothing is exported.
	do
	{
		if (source is IProject)
		{
			StartXmlExport((IProject)source);

			break;
		}

		source = source._Parent;
	}
	while (source != null);

	return;
}

public void ExecuteAsync(IDomBaseCollection Source, IDomBase Target, IDomOperationEnvironment Environment, IDomOperationProgress Progress)
{
	// Only the synchronous Execute is supported.
	throw new NotSupportedException();
}

public IDomOperation Clone()
{
	throw new NotSupportedException();
}

public string Name
{
	get
	{
		return _addInName;
	}
}

public EtecOperationCategory Category
{
	get
	{
		return _addInCategory;
	}
}

public int Capabilities
{
	get
	{
		return _addInCapabilities;
	}
}

#endregion

/// <summary>
/// Shared logger used by AddCommands, CanHandle and Execute.
/// </summary>
private StaticLog _log = new StaticLog();
	}
}
