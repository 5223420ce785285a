/*
 * Writes an open ETS project to an XML file in three sections inside one project element: group
 * addresses, then devices with their communication objects and associations, then the building
 * structure. PerformExport sets the shared _project and _xmlWriter fields and shows the progress
 * form, then calls the section writers in order; each writer relies on those fields and pairs
 * every start element with an end element in the same method. Writers report counts to the
 * progress form in batches, and a cancel raised there unwinds to PerformExport, which shows it and
 * releases the writer and form in finally.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;
using System.Reflection;
using System.Xml;

using EIBA.Interop.Ets3Pro;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk;

namespace HomeServerEtsExportAddIn
{
	/// <summary>
	/// This class "walks" the project, gathers the data and
	/// exports it to a given XML file
	/// </summary>
	class ExportHomeServerXmlToFile
	{
		#region Fields

		// dom-project-object
		private IProject _project = null;

		// handle to XML-file which contains the export
		private XmlWriter _xmlWriter = null;

		// progress status - only a little bitty bit
		private static uint projectPartExportCurrentObjCounter = 0;

		private ExportProgress _progressForm = null;

		#endregion

		#region Constructor

		public ExportHomeServerXmlToFile()
		{
		}

		#endregion

		#region Helper functions
		/// <summary>
		/// Codes 0 to 7 give the code plus one bits (3 gives 4), codes 8 to 14 give the listed
		/// widths (9 gives 24), and any other code gives 0, which is then written as sizeinbit.
		/// </summary>
		private static uint GetSizeInBit(short objectLength)
		{
			switch (objectLength)
			{
				case 0: return 1;
				case 1: return 2;
				case 2: return 3;
				case 3: return 4;
				case 4: return 5;
				case 5: return 6;
				case 6: return 7;
				case 7: return 8;
				case 8: return 16;
				case 9: return 24;
				case 10: return 32;
				case 11: return 48;
				case 12: return 64;
				case 13: return 80;
				case 14: return 112;
			}
			return 0;
		}
		#endregion

		#region Export-function

		/// <summary>
		/// Every exception, including the cancel raised by the progress form, ends in a message box
		/// rather than being rethrown, so this method returns normally on success, error and
		/// cancel. The resource base name must match the embedded resources that hold exportSuccess
		/// and exportError.
		/// </summary>
		public void PerformExport(
			IProject    project,
			string      xmlFilename)
		{
			// Make resource manager to resolve translations
			ResourceManager rm = new ResourceManager("HSEts3ExportAddIn.ExportHomeServerXmlToFile", Assembly.GetExecutingAssembly());

			try
			{
				_project = project;
				// The file is created or overwritten here, before any project data is read.
				_xmlWriter = new XmlTextWriter (xmlFilename, System.Text.Encoding.GetEncoding("ISO-8859-1"));
				_xmlWriter.WriteStartDocument ();

				// The form must exist before the section writers run, because they call
				// IncreaseNumberObjectsExported on it without a null check.
				_progressForm = new ExportProgress();
				_progressForm.Show();
				_progressForm.Refresh();

				_xmlWriter.WriteStartElement ("project");
				_xmlWriter.WriteAttributeString ("name", project.Name);

				// This call order is the element order in the file; all three read _project, so it
				// must be set first.
				ExportGroupAddresses();
				ExportDevicesCOsAndAssociations();
				ExportBuildingStructure();

				// project-tag
				_xmlWriter.WriteEndElement ();

				// document-tag
				_xmlWriter.WriteEndDocument ();

				MessageBox.Show (rm.GetString("exportSuccess"));
			}
			catch (Exception ex)
			{
				MessageBox.Show(
					rm.GetString("exportError") + Environment.NewLine + ex.Message,
					"HomeServer ETS Exporter",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error
					);
			}
			finally // restore handles to COM-objects
			{
				// Both fields are cleared so that a later call does not reuse a stale form or
				// writer.
				if (_progressForm != null)
				{
					_progressForm.Dispose();
					_progressForm = null;
				}

				_project = null;

				if (_xmlWriter != null)
				{
					_xmlWriter.Close();
					_xmlWriter = null;
				}
			}
		}

		private void ExportBuildingStructure()
		{
			_xmlWriter.WriteStartElement ("building-structure");
			ExportProjectPartsChildren (_project.ProjectParts);
			_xmlWriter.WriteEndElement ();
		}

		/// <summary>
		/// Recurses into sub-parts inside a children element, so the XML depth follows the part
		/// tree. A children element is written whenever the sub-part list is non-null, even if that
		/// list is empty.
		/// </summary>
		private void ExportProjectPartsChildren (
			ProjectParts  partList)
		{
			if (partList == null)
				return;

			foreach (ProjectPart part in partList)
			{
				_xmlWriter.WriteStartElement ("part");
				_xmlWriter.WriteAttributeString ("name", part.Name);
				_xmlWriter.WriteAttributeString ("text", part.StdText);
				_xmlWriter.WriteAttributeString ("description", part.Description);
				_xmlWriter.WriteAttributeString ("comment", part.Comment);
				_xmlWriter.WriteAttributeString ("type", part.PartType);

				ExportProjectPartDeviceList (part.Devices);

				if (part.ProjectParts != null)
				{
					_xmlWriter.WriteStartElement ("children");
					ExportProjectPartsChildren (part.ProjectParts);
					_xmlWriter.WriteEndElement ();
				}
				_xmlWriter.WriteEndElement ();

				// Reports every tenth part across all recursion levels. The counter is static, so
				// parts not yet reported carry over into the next export in the same process.
				if (++projectPartExportCurrentObjCounter % 10 == 0)
				{
					_progressForm.IncreaseNumberObjectsExported(projectPartExportCurrentObjCounter);
					projectPartExportCurrentObjCounter = 0;
				}
			}
		}

		private void ExportProjectPartDeviceList (
			RefDevices  devices)
		{
			if (devices == null)
				return;

			_xmlWriter.WriteStartElement ("devices");
			foreach (Device dev in devices)
			{
				_xmlWriter.WriteStartElement ("device");
				_xmlWriter.WriteAttributeString ("address", dev.IndividualAddressText);
				_xmlWriter.WriteAttributeString ("name", dev.Name);
				_xmlWriter.WriteAttributeString ("description", dev.Description);
				_xmlWriter.WriteEndElement ();
			}
			_xmlWriter.WriteEndElement ();
		}

		private void ExportDevicesCOsAndAssociations()
		{
			_xmlWriter.WriteStartElement ("devices");

			uint devCounter = 0;
			foreach (Device dev in _project.Devices)
			{
				_xmlWriter.WriteStartElement ("dev");
				_xmlWriter.WriteAttributeString ("name", dev.Name);
				_xmlWriter.WriteAttributeString ("addr", dev.IndividualAddressText);
				_xmlWriter.WriteAttributeString ("description", dev.Description);
				_xmlWriter.WriteAttributeString ("function", dev.FunctionName);
				_xmlWriter.WriteAttributeString ("ordernumber", dev.OrderNumber);
				_xmlWriter.WriteAttributeString ("manufacturer", dev.ManufacturerName);

				if (dev.ApplicationProgram != null)
				{
					_xmlWriter.WriteAttributeString ("appprg-name", dev.ApplicationProgram.Name);
					if (dev.ApplicationProgram.Manufacturer != null)
						_xmlWriter.WriteAttributeString ("manufacturer-id", ((IManufacturer)dev.ApplicationProgram.Manufacturer).ID.ToString());
					// X4 and X2 give upper-case hex padded to four and two digits, so a device
					// type of 26 becomes 001A and a version of 16 becomes 10.
					_xmlWriter.WriteAttributeString ("appprg-devtype", dev.ApplicationProgram.DeviceType.ToString("X4"));
					_xmlWriter.WriteAttributeString ("appprg-version", dev.ApplicationProgram.Version.ToString("X2"));
				}

				ExportCOsAndAssociations (dev);
				_xmlWriter.WriteEndElement ();

				// Reports in pairs: with five devices the form receives 2 and then 2, and the
				// fifth device is not added.
				if (++devCounter % 2 == 0) // refresh for every second device
				{
					_progressForm.IncreaseNumberObjectsExported(devCounter);
					devCounter = 0;
				}
			}
			_xmlWriter.WriteEndElement ();
		}

		private void ExportCOsAndAssociations (
			IDevice dev)
		{
			_xmlWriter.WriteStartElement ("communication-objects");

			uint counter = 0;
			foreach (DeviceCommunicationObject co in dev.VisibleDeviceCommunicationObjects)
			{
				WriteCO (co, true);

				if (++counter % 2 == 0) // refresh for every second CO
				{
					_progressForm.IncreaseNumberObjectsExported(counter);
					counter = 0;
				}
			}

			_xmlWriter.WriteEndElement ();
		}

		/// <summary>
		/// Called per device and per group address, so the same object can appear in both places in
		/// the file. XmlConvert writes the flags as true or false.
		/// </summary>
		private void WriteCO(IDeviceCommunicationObject2 co, bool exportAssociations)
		{
			_xmlWriter.WriteStartElement ("co");
			_xmlWriter.WriteAttributeString ("nr", co.CommunicationObjectNumber.ToString ());
			_xmlWriter.WriteAttributeString ("name", co.Name);
			_xmlWriter.WriteAttributeString ("description", co.Description);
			_xmlWriter.WriteAttributeString ("com-flag", XmlConvert.ToString (co.CommunicationEnabled));
			_xmlWriter.WriteAttributeString ("read-flag", XmlConvert.ToString (co.ReadEnabled));
			_xmlWriter.WriteAttributeString ("write-flag", XmlConvert.ToString (co.WriteEnabled));
			_xmlWriter.WriteAttributeString ("readoninit-flag", XmlConvert.ToString (co.ReadOnInitEnabled));
			_xmlWriter.WriteAttributeString ("update-flag", XmlConvert.ToString (co.UpdateEnabled));
			_xmlWriter.WriteAttributeString ("objectlength", XmlConvert.ToString(co.CommunicationObjectLength));
			_xmlWriter.WriteAttributeString ("sizeinbit", XmlConvert.ToString(GetSizeInBit(co.CommunicationObjectLength)));
			if (co.EibDataType != null)
			{
				_xmlWriter.WriteAttributeString ("dpt-id", XmlConvert.ToString(co.EibDataType.ID));
				_xmlWriter.WriteAttributeString ("dpt", co.EibDataType.Name);
			}

			// something is wrong with EIBDatatypeSubType 
			// - sometimes it is null and sometimes it is not which makes all exports fail
			if ((co.EibDataSubtype != null) && !this.IsComObjectNullWithSpecialCheck(co.EibDataSubtype))
			{
				// A NullReferenceException here is swallowed so that the co element is still
				// written; if it comes from ID, dpt-sub stays in the file without dpt-sub-id.
				try
				{
					_xmlWriter.WriteAttributeString("dpt-sub", co.EibDataSubtype.Name);
					_xmlWriter.WriteAttributeString("dpt-sub-id", XmlConvert.ToString(co.EibDataSubtype.ID)); 
				}
				catch(NullReferenceException) { }
				
			}

			if (exportAssociations)
				ExportAssociations (co);
			_xmlWriter.WriteEndElement (); // co
		}

		/// <summary>
		/// Returns true for null and also for any object that is not a COM wrapper, so WriteCO
		/// writes the subtype only for a live COM object.
		/// </summary>
		private bool IsComObjectNullWithSpecialCheck(object comObj)
		{
			if (comObj == null) return true;

			if (!Marshal.IsComObject(comObj)) return true;

			return false; // this object is valid COM-object
		}

		/// <summary>
		/// Returns before any element is opened, so no empty associations element appears.
		/// </summary>
		private void ExportAssociations (
			IDeviceCommunicationObject2 co)
		{
			if (co.Associations.Count == 0)
				return;

			_xmlWriter.WriteStartElement ("associations");

			uint counter = 0;
			foreach (EIBA.Interop.EtecDOM.Association assoc in co.Associations)
			{
				_xmlWriter.WriteStartElement ("assoc");
				_xmlWriter.WriteAttributeString ("addr", assoc.GroupAddress.GroupAddress.ToString ());
				_xmlWriter.WriteAttributeString ("send", XmlConvert.ToString (assoc.Send));
				_xmlWriter.WriteEndElement ();

				if (++counter % 2 == 0) // refresh for every second Assoc
				{
					_progressForm.IncreaseNumberObjectsExported(counter);
					counter = 0;
				}
			}

			_xmlWriter.WriteEndElement ();
		}

		/// <summary>
		/// Under each group address, writes the communication objects linked to it through WriteCO
		/// with associations turned on, so each nested co lists all of its own group addresses
		/// again.
		/// </summary>
		private void ExportGroupAddresses ()
		{
			_xmlWriter.WriteStartElement ("group-addresses");

			uint counter = 0;
			foreach (MainGroup mg in _project.MainGroups)
			{
				_xmlWriter.WriteStartElement ("main-group");
				_xmlWriter.WriteAttributeString ("name", mg.Name);
				_xmlWriter.WriteAttributeString ("addr", mg.GroupAddress.ToString());
				++counter;

				foreach (MiddleGroup midg in mg.MiddleGroups)
				{
					_xmlWriter.WriteStartElement ("middle-group");
					_xmlWriter.WriteAttributeString ("name", midg.Name);
					_xmlWriter.WriteAttributeString ("addr", midg.GroupAddress.ToString());
					++counter;

					foreach (GroupAddress ga in midg.GroupAddresses)
					{
						_xmlWriter.WriteStartElement ("ga");
						_xmlWriter.WriteAttributeString ("name", ga.Name);
						_xmlWriter.WriteAttributeString ("addr", ga.GroupAddress.ToString());
						_xmlWriter.WriteAttributeString ("objectlength", XmlConvert.ToString(ga.CommunicationObjectLength));
						_xmlWriter.WriteAttributeString ("sizeinbit", XmlConvert.ToString(GetSizeInBit(ga.CommunicationObjectLength)));
						_xmlWriter.WriteAttributeString ("type", ga.ObjectType.LocalName);
						_xmlWriter.WriteAttributeString ("central", XmlConvert.ToString(ga.Central)); 
						_xmlWriter.WriteAttributeString ("description", ga.Description);
						_xmlWriter.WriteAttributeString ("comment", ga.Comment);
						
						
						if (ga.Associations.Count > 0)
						{
							_xmlWriter.WriteStartElement ("associated-co");
							foreach (EIBA.Interop.EtecDOM.Association association in ga.Associations)
							{
								// If Parent is not a communication object, the failed cast ends
								// the whole export through the catch in PerformExport.
								WriteCO (
									(IDeviceCommunicationObject2)association.Parent,
									true);

								++counter;
							}
							_xmlWriter.WriteEndElement ();
						}

						_xmlWriter.WriteEndElement ();

						// Checked once per group address, after its associated objects were
						// counted. Starting from 0, a group address with three associations brings
						// the counter to 4 and nothing is reported.
						if (++counter >= 5) // update form only after 5 objects
						{
							_progressForm.IncreaseNumberObjectsExported(counter);
							counter = 0;
						}
					}
					_xmlWriter.WriteEndElement ();
				}
				_xmlWriter.WriteEndElement ();
			}
			_xmlWriter.WriteEndElement ();
			
			// force form to be updated in any case since
			// there might happen no refreh because of a value which is not exact
			// the the boundaries of 5/10 objects exported
			_progressForm.IncreaseNumberObjectsExported(counter);
		}
		#endregion
	}
}
