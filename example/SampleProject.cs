/*
 * Builds one fixed project tree for the example program and the tests, which both select its first
 * part's first child, the kitchen. Links are set from both sides: NewCO adds each communication
 * object to its device's visible list and sets its _Parent to that device, and Link puts one
 * Association into both the object's and the group address's lists, so a walk from either side
 * reaches the same Association. The kitchen's device list holds the same Device instances as
 * project.Devices.
 */
using EIBA.Interop.EtecDOM;

/// <summary>
/// A small project made of the stand-ins: two main groups, a middle group with two group
/// addresses, two devices whose communication objects are linked to them, and a house with a
/// kitchen that holds both devices.
/// </summary>
public static class SampleProject
{
	public static Project Create()
	{
		var project = new Project { Name = "Sample house" };

		var light = new GroupAddressClass { Name = "Kitchen light", GroupAddress = 2049, CommunicationObjectLength = 0,
			ObjectType = new ObjectType { LocalName = "GroupAddress" }, Description = "Ceiling" };
		var temperature = new GroupAddressClass { Name = "Kitchen temperature", GroupAddress = 2050, CommunicationObjectLength = 8,
			ObjectType = new ObjectType { LocalName = "GroupAddress" }, Central = true, Description = "Measured", Comment = "Every 5 minutes" };
		// The middle group shares 2048 with its main group; the export test reads 2048 back as the
		// main group's addr.
		var groundFloor = new MiddleGroup { Name = "Ground floor", GroupAddress = 2048 };
		groundFloor.GroupAddresses.Add(light);
		groundFloor.GroupAddresses.Add(temperature);
		var lighting = new MainGroup { Name = "Lighting", GroupAddress = 2048 };
		lighting.MiddleGroups.Add(groundFloor);
		project.MainGroups.Add(lighting);
		// Heating gets no middle groups, so the export test's count of two main groups includes an
		// empty one.
		project.MainGroups.Add(new MainGroup { Name = "Heating", GroupAddress = 4096 });

		var actuator = NewDevice("Switch actuator", "1.1.1", 26, 18);
		Link(NewCO(actuator, 0, "Channel A", 0, new EibDataType { ID = 1, Name = "DPT_Switch" }), light, true);
		var thermostat = NewDevice("Room thermostat", "1.1.2", 4660, 1);
		Link(NewCO(thermostat, 0, "Temperature", 8, new EibDataType { ID = 9, Name = "DPT_Value_Temp" }), temperature, true);
		// This link does not send, and it leaves the light with two associations in Link's call
		// order: Channel A first, then Light.
		Link(NewCO(thermostat, 1, "Light", 0, null), light, false);
		project.Devices.Add(actuator);
		project.Devices.Add(thermostat);

		var house = new ProjectPart { Name = "House", StdText = "Building", PartType = "Building",
			_Parent = project, ProjectParts = new ProjectParts() };
		var kitchen = new ProjectPart { Name = "Kitchen", StdText = "Room", Description = "North side", PartType = "Room",
			_Parent = house, Devices = new RefDevices { actuator, thermostat }, ProjectParts = new ProjectParts() };
		house.ProjectParts.Add(kitchen);
		project.ProjectParts = new ProjectParts { house };
		return project;
	}

	static Device NewDevice(string name, string address, int deviceType, int version)
	{
		return new Device { Name = name, IndividualAddressText = address, Description = name + " in the kitchen",
			FunctionName = "Kitchen", OrderNumber = "ORD-" + address, ManufacturerName = "Sample maker",
			ApplicationProgram = new ApplicationProgram { Name = name + " program", DeviceType = deviceType, Version = version,
				Manufacturer = new Manufacturer { ID = 1 } } };
	}

	static DeviceCommunicationObject NewCO(Device device, int number, string name, short length, EibDataType dataType)
	{
		// Only object number 0 is read-enabled and only number 1 is update-enabled; the
		// thermostat's Light object therefore exports read false and update true.
		var co = new DeviceCommunicationObject { CommunicationObjectNumber = number, Name = name,
			CommunicationEnabled = true, ReadEnabled = number == 0, WriteEnabled = true, ReadOnInitEnabled = false,
			UpdateEnabled = number == 1, CommunicationObjectLength = length, EibDataType = dataType, _Parent = device };
		device.VisibleDeviceCommunicationObjects.Add(co);
		return co;
	}

	static void Link(DeviceCommunicationObject co, GroupAddressClass groupAddress, bool send)
	{
		var association = new Association { GroupAddress = groupAddress, Send = send, Parent = co };
		co.Associations.Add(association);
		groupAddress.Associations.Add(association);
	}
}
