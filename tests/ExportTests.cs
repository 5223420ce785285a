/*
 * Runs ExportHomeServerXmlToFile.PerformExport on built projects and checks the written XML with
 * XPath. Export closes the single message box that each export shows and returns its caption,
 * which is empty after success and "HomeServer ExportTests Exporter" after a failure. At reloads
 * the file on each call and wraps the expression in string(), so counts and concatenations all
 * come back as strings. Every test writes to the same temporary path.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;
using EIBA.Interop.EtecDOM;
using HomeServerEtsExportAddIn;
using Xunit;

public class ExportTests
{
	static readonly string ExportPath = Path.Combine(Path.GetTempPath(), "export-test.hsxml");

	/// <summary>Exports the project and closes the message box; gives back its caption.</summary>
	static string Export(Project project, string path)
	{
		return ModalWindows.Answer(() => new ExportHomeServerXmlToFile().PerformExport(project, path), ModalWindows.Close)[0];
	}

	/// <summary>Reads an XPath expression's value as a string from the exported file.</summary>
	static string At(string xpath)
	{
		var file = new XmlDocument();
		file.Load(ExportPath);
		return (string)file.CreateNavigator().Evaluate("string(" + xpath + ")");
	}

	[Fact]
	public void TheProjectIsWrittenAsGroupAddressesDevicesAndBuildingStructure()
	{
		Assert.Equal("", Export(SampleProject.Create(), ExportPath));

		// The raw text is checked because a loaded XmlDocument shows neither the declared encoding
		// nor that no whitespace separates the elements.
		Assert.StartsWith("<?xml version=\"1.0\" encoding=\"iso-8859-1\"?><project name=\"Sample house\"><group-addresses>", File.ReadAllText(ExportPath));
		Assert.Equal("2", At("count(/project/group-addresses/main-group)"));
		Assert.Equal("Lighting 2048 Ground floor", At("concat(//main-group/@name, ' ', //main-group/@addr, ' ', //middle-group/@name)"));
		// These pairs give the length mapping for two values: length 0 becomes 1 bit and length 8
		// becomes 16 bits.
		Assert.Equal("0 1 8 16", At("concat(//ga[1]/@objectlength, ' ', //ga[1]/@sizeinbit, ' ', //ga[2]/@objectlength, ' ', //ga[2]/@sizeinbit)"));
		Assert.Equal("Kitchen temperature 2050 GroupAddress true Measured Every 5 minutes",
			At("concat(//ga[2]/@name, ' ', //ga[2]/@addr, ' ', //ga[2]/@type, ' ', //ga[2]/@central, ' ', //ga[2]/@description, ' ', //ga[2]/@comment)"));
		// The co elements follow the order in which SampleProject added the light's associations.
		Assert.Equal("Channel A,Light", At("concat(//ga[1]/associated-co/co[1]/@name, ',', //ga[1]/associated-co/co[2]/@name)"));

		Assert.Equal("2", At("count(/project/devices/dev)"));
		// Device type 26 and version 18 are expected in hexadecimal: 001A, padded to four digits,
		// and 12.
		Assert.Equal("Switch actuator program 1 001A 12", At("concat(//dev[1]/@appprg-name, ' ', //dev[1]/@manufacturer-id, ' ', //dev[1]/@appprg-devtype, ' ', //dev[1]/@appprg-version)"));
		// This is the thermostat's object number 1. It is not read-enabled but is update-enabled,
		// and its one association points at 2049 without sending.
		Assert.Equal("1 Light true false true false true 0 1 2049 false",
			At("concat(//dev[2]//co[2]/@nr, ' ', //dev[2]//co[2]/@name, ' ', //dev[2]//co[2]/@com-flag, ' ', //dev[2]//co[2]/@read-flag, ' ', //dev[2]//co[2]/@write-flag, ' ', "
				+ "//dev[2]//co[2]/@readoninit-flag, ' ', //dev[2]//co[2]/@update-flag, ' ', //dev[2]//co[2]/@objectlength, ' ', //dev[2]//co[2]/@sizeinbit, ' ', "
				+ "//dev[2]//co[2]/associations/assoc/@addr, ' ', //dev[2]//co[2]/associations/assoc/@send)"));
		Assert.Equal("9 DPT_Value_Temp", At("concat(//dev[2]//co[1]/@dpt-id, ' ', //dev[2]//co[1]/@dpt)"));

		Assert.Equal("House Building Building", At("concat(/project/building-structure/part/@name, ' ', /project/building-structure/part/@text, ' ', /project/building-structure/part/@type)"));
		Assert.Equal("Kitchen North side 1.1.1 Switch actuator 1.1.2",
			At("concat(//part/children/part/@name, ' ', //part/children/part/@description, ' ', //children/part/devices/device[1]/@address, ' ', "
				+ "//children/part/devices/device[1]/@name, ' ', //children/part/devices/device[2]/@address)"));
	}

	[Fact]
	public void MissingProgramsDeviceListsAndAssociationsLeaveTheirElementsOut()
	{
		// This device has no application program, its object has no data type or links, and the
		// part below has a null Devices list.
		var device = new Device { Name = "Bare" };
		device.VisibleDeviceCommunicationObjects.Add(new DeviceCommunicationObject { Name = "Unlinked", CommunicationObjectLength = 15 });
		var project = new Project { Name = "Branches", ProjectParts = new ProjectParts { new ProjectPart { Name = "Empty", ProjectParts = new ProjectParts() } } };
		project.Devices.Add(device);

		Assert.Equal("", Export(project, ExportPath));

		// A missing program drops every appprg- attribute rather than writing them empty.
		Assert.Equal("0", At("count(//dev/@*[starts-with(name(), 'appprg-')])"));
		// Length 15 is expected to give sizeinbit 0, and an object with no associations gets no
		// child element.
		Assert.Equal("15 0 0", At("concat(//co/@objectlength, ' ', //co/@sizeinbit, ' ', count(//co/*))"));
		// A null device list drops the devices element, while an empty child list still writes an
		// empty children element.
		Assert.Equal("0 1 0", At("concat(count(//part/devices), ' ', count(//part/children), ' ', count(//part/children/*))"));
	}

	[Fact]
	public void AFailureEndsInTheErrorMessageAndKeepsWhatWasWritten()
	{
		var project = SampleProject.Create();
		// A link whose parent is a device, not a communication object.
		project.MainGroups[0].MiddleGroups[0].GroupAddresses[1].Associations.Add(new Association { Parent = project.Devices[0] });

		Assert.Equal("HomeServer ETS Exporter", Export(project, ExportPath));
		string written = File.ReadAllText(ExportPath);
		// The failure comes while the temperature address is being written, so its element and its
		// first link stay in the file and the device section is never reached.
		Assert.Contains("<ga name=\"Kitchen temperature\"", written);
		Assert.Contains("<co nr=\"0\" name=\"Temperature\"", written);
		Assert.DoesNotContain("<dev ", written);

		// ExportPath is a file by now, so a path beneath it can't be created and fails with the
		// same caption.
		Assert.Equal("HomeServer ETS Exporter", Export(project, Path.Combine(ExportPath, "missing", "export.hsxml")));
	}

	[Fact]
	public void TheProgressWindowAddsUpTheCountAndACancelClickThrowsFromTheNextUpdate()
	{
		using (var progress = new ExportProgress())
		{
			progress.Show();
			progress.IncreaseNumberObjectsExported(3);
			progress.IncreaseNumberObjectsExported(4);
			// The label holds the running total: 3 + 4 gives 7.
			Assert.Equal("7", progress.Controls["labelNumObjects"].Text);

			// The click waits in the message queue until the update pumps it.
			progress.BeginInvoke((MethodInvoker)((Button)progress.Controls["buttonCancel"]).PerformClick);
			// The add-in's own OperationCanceledException is named in full to keep it apart from
			// System's.
			Assert.Throws<HomeServerEtsExportAddIn.OperationCanceledException>(() => progress.IncreaseNumberObjectsExported(1));
		}
	}
}
