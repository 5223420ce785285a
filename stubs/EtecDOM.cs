// Stand-in for the host application's interop types (EIBA.Interop.EtecDOM): the host's project
// model is not on this machine. These are plain in-memory objects that a caller fills.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EIBA.Interop.EtecDOM
{
	public enum EtecOperationCategory { }

	public interface IDomBase { }
	public interface IDomOperationEnvironment { }
	public interface IDomOperationProgress { }

	public interface IDomBaseObject : IDomBase
	{
		IDomBaseObject _Parent { get; }
	}

	public class DomObject : IDomBaseObject
	{
		public IDomBaseObject _Parent { get; set; }
	}

	public interface IDomBaseCollection
	{
		int Count { get; }
		IDomBaseCollection Item { get; }
		/// <summary>Counted from 1; Item gives the collection back, so that Item[n] reads as in COM.</summary>
		[IndexerName("ItemAt")]
		IDomBaseObject this[int n] { get; }
	}

	/// <summary>The selection handed to an operation.</summary>
	public class DomBaseCollection : IDomBaseCollection
	{
		private readonly IDomBaseObject[] _objects;

		public DomBaseCollection(params IDomBaseObject[] objects) { _objects = objects; }

		public int Count { get { return _objects.Length; } }
		public IDomBaseCollection Item { get { return this; } }
		[IndexerName("ItemAt")]
		public IDomBaseObject this[int n] { get { return _objects[n - 1]; } }
	}

	public interface IDomOperation
	{
		int CanHandle(IDomBaseCollection Source, IDomBase Target, IDomOperationEnvironment Environment);
		void Execute(IDomBaseCollection Source, IDomBase Target, IDomOperationEnvironment Environment, IDomOperationProgress Progress);
		void ExecuteAsync(IDomBaseCollection Source, IDomBase Target, IDomOperationEnvironment Environment, IDomOperationProgress Progress);
		IDomOperation Clone();
		string Name { get; }
		EtecOperationCategory Category { get; }
		int Capabilities { get; }
	}

	public interface IProject : IDomBaseObject
	{
		string Name { get; }
		ProjectParts ProjectParts { get; }
		List<Device> Devices { get; }
		List<MainGroup> MainGroups { get; }
	}

	public class Project : DomObject, IProject
	{
		public string Name { get; set; }
		public ProjectParts ProjectParts { get; set; }
		public List<Device> Devices { get; } = new List<Device>();
		public List<MainGroup> MainGroups { get; } = new List<MainGroup>();
	}

	public class ProjectParts : List<ProjectPart> { }
	public class RefDevices : List<Device> { }

	public class ProjectPart : DomObject
	{
		public string Name { get; set; }
		public string StdText { get; set; }
		public string Description { get; set; }
		public string Comment { get; set; }
		public string PartType { get; set; }
		public RefDevices Devices { get; set; }
		public ProjectParts ProjectParts { get; set; }
	}

	public interface IDevice
	{
		List<DeviceCommunicationObject> VisibleDeviceCommunicationObjects { get; }
	}

	public class Device : DomObject, IDevice
	{
		public string Name { get; set; }
		public string IndividualAddressText { get; set; }
		public string Description { get; set; }
		public string FunctionName { get; set; }
		public string OrderNumber { get; set; }
		public string ManufacturerName { get; set; }
		public ApplicationProgram ApplicationProgram { get; set; }
		public List<DeviceCommunicationObject> VisibleDeviceCommunicationObjects { get; } = new List<DeviceCommunicationObject>();
	}

	public class ApplicationProgram : DomObject
	{
		public string Name { get; set; }
		public Manufacturer Manufacturer { get; set; }
		public int DeviceType { get; set; }
		public int Version { get; set; }
	}

	public interface IManufacturer
	{
		int ID { get; }
	}

	public class Manufacturer : DomObject, IManufacturer
	{
		public int ID { get; set; }
	}

	public interface IDeviceCommunicationObject2
	{
		int CommunicationObjectNumber { get; }
		string Name { get; }
		string Description { get; }
		bool CommunicationEnabled { get; }
		bool ReadEnabled { get; }
		bool WriteEnabled { get; }
		bool ReadOnInitEnabled { get; }
		bool UpdateEnabled { get; }
		short CommunicationObjectLength { get; }
		EibDataType EibDataType { get; }
		EibDataSubtype EibDataSubtype { get; }
		List<Association> Associations { get; }
	}

	public class DeviceCommunicationObject : DomObject, IDeviceCommunicationObject2
	{
		public int CommunicationObjectNumber { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public bool CommunicationEnabled { get; set; }
		public bool ReadEnabled { get; set; }
		public bool WriteEnabled { get; set; }
		public bool ReadOnInitEnabled { get; set; }
		public bool UpdateEnabled { get; set; }
		public short CommunicationObjectLength { get; set; }
		public EibDataType EibDataType { get; set; }
		public EibDataSubtype EibDataSubtype { get; set; }
		public List<Association> Associations { get; } = new List<Association>();
	}

	public class EibDataType : DomObject
	{
		public int ID { get; set; }
		public string Name { get; set; }
	}

	public class EibDataSubtype : EibDataType { }

	/// <summary>A link between a communication object (its Parent) and a group address.</summary>
	public class Association : DomObject
	{
		public GroupAddress GroupAddress { get; set; }
		public bool Send { get; set; }
		public IDomBaseObject Parent { get; set; }
	}

	public class MainGroup : DomObject
	{
		public string Name { get; set; }
		public int GroupAddress { get; set; }
		public List<MiddleGroup> MiddleGroups { get; } = new List<MiddleGroup>();
	}

	public class MiddleGroup : DomObject
	{
		public string Name { get; set; }
		public int GroupAddress { get; set; }
		public List<GroupAddress> GroupAddresses { get; } = new List<GroupAddress>();
	}

	public class ObjectType
	{
		public string LocalName { get; set; }
	}

	/// <summary>An interface, since a class can't hold a member named like itself.</summary>
	public interface GroupAddress : IDomBaseObject
	{
		string Name { get; }
		int GroupAddress { get; }
		short CommunicationObjectLength { get; }
		ObjectType ObjectType { get; }
		bool Central { get; }
		string Description { get; }
		string Comment { get; }
		List<Association> Associations { get; }
	}

	public class GroupAddressClass : DomObject, GroupAddress
	{
		public string Name { get; set; }
		public int GroupAddress { get; set; }
		public short CommunicationObjectLength { get; set; }
		public ObjectType ObjectType { get; set; }
		public bool Central { get; set; }
		public string Description { get; set; }
		public string Comment { get; set; }
		public List<Association> Associations { get; } = new List<Association>();
	}
}
