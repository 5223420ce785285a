/*
 * Checks how XmlExportAddin registers itself with the in-memory host, how CanHandle screens a
 * selection, and what Execute writes. Connect passes a fresh AomAddin and no workspace data and
 * varies only the history. Each test makes its own AomApplication, so registrations never carry
 * over between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.Ets3Pro;
using HomeServerEtsExportAddIn;
using Xunit;

// The tests open Windows Forms windows, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AddinTests
{
	/// <summary>
	/// The command's name is the bar's name, a colon, and the caption that the first test checks.
	/// </summary>
	const string CommandName = "Selsatia ETS Extensions:Selsatia HomeServer XML Export";
	const string BarName = "Selsatia ETS Extensions";

	static void Connect(XmlExportAddin addin, AomApplication app, ExtHistory history)
	{
		addin.OnConnection(app, default(ExtConnectMode), history, new AomAddin(), null);
	}

	[Fact]
	public void FirstWorkspaceRegistersTheCommandOnceAndAButtonEachTime()
	{
		var app = new AomApplication();
		var addin = new XmlExportAddin();
		Connect(addin, app, ExtHistory.extHistoryFirstWorkspace);

		var command = app.Commands[CommandName];
		Assert.Equal("Selsatia HomeServer XML Export", command.Caption);
		Assert.Equal("{" + typeof(XmlExportAddin).GUID + "}", command.Handler);
		Assert.EndsWith(@"\hsexport.ico,0", command.ButtonFace);
		var buttons = (AomCommandBarControls)app.CommandBars[BarName].Controls;
		Assert.Equal(new[] { command }, buttons);

		// A second first-workspace connection returns the same command instance but adds another
		// button, so the bar lists that one command twice.
		Connect(addin, app, ExtHistory.extHistoryFirstWorkspace);
		Assert.Same(command, app.Commands[CommandName]);
		Assert.Equal(new[] { command, command }, buttons);
	}

	[Fact]
	public void OtherWorkspacesAddNothing()
	{
		var app = new AomApplication();
		// Any history other than extHistoryFirstWorkspace leaves both lookups giving null.
		Connect(new XmlExportAddin(), app, (ExtHistory)1);

		Assert.Null(app.Commands[CommandName]);
		Assert.Null(app.CommandBars[BarName]);
	}

	[Fact]
	public void CanHandleRefusesNoSourceAndAnObjectOutsideAProject()
	{
		var addin = new XmlExportAddin();
		// This part's parent is another part with no parent, so the chain ends without reaching a
		// Project.
		var part = new ProjectPart { _Parent = new ProjectPart() };

		Assert.Equal(0, addin.CanHandle(null, null, null));
		Assert.Equal(0, addin.CanHandle(new DomBaseCollection(part), null, null));
	}
}

public class ExecuteTests
{
	static readonly string FilePath = Path.Combine(Path.GetTempPath(), "execute-test.hsxml");

	static List<string> Execute(IDomBaseCollection selection, Action<Form> answer)
	{
		// The file is deleted first, so File.Exists in the cancel test reflects only this run.
		File.Delete(FilePath);
		// The first modal window goes to answer and any second one to Close.
		return ModalWindows.Answer(() => new XmlExportAddin().Execute(selection, null, null, null), answer, ModalWindows.Close);
	}

	static DomBaseCollection SelectKitchen()
	{
		return new DomBaseCollection(SampleProject.Create().ProjectParts[0].ProjectParts[0]);
	}

	[Fact]
	public void TheFileChosenForAnObjectInsideAProjectGetsThatProjectsExport()
	{
		var captions = Execute(SelectKitchen(), ModalWindows.SaveAs(FilePath));

		// The save dialog carries the command's caption, and the message box that follows has an
		// empty caption.
		Assert.Equal(new[] { "Selsatia HomeServer XML Export", "" }, captions);
		var file = new XmlDocument();
		file.Load(FilePath);
		Assert.Equal("Sample house", file.DocumentElement.GetAttribute("name"));
	}

	[Fact]
	public void ACancelledDialogOrNoSourceWritesNothing()
	{
		// Closing the dialog opens no second window and writes no file, and a null source opens no
		// window at all.
		Assert.Single(Execute(SelectKitchen(), ModalWindows.Close));
		Assert.False(File.Exists(FilePath));

		Assert.Empty(Execute(null, ModalWindows.Close));
	}
}
