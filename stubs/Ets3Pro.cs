// Stand-in for the host application's interop types (EIBA.Interop.Ets3Pro): the host is not on
// this machine. It holds the commands and command bars that an add-in registers, in memory.
using System.Collections.Generic;

namespace EIBA.Interop.Ets3Pro
{
	public enum ExtConnectMode { }
	public enum ExtDisconnectMode { }
	public enum ExtHistory { extHistoryFirstWorkspace }
	public enum EtsCommandType { extCustomCommand }
	public enum EtsControlType { extControlButton }

	public interface IEtsAddin
	{
		void OnConnection(AomApplication Application, ExtConnectMode ConnectMode, ExtHistory History, AomAddin AddinInstance, object WorkspaceData);
		void OnDisconnection(ExtDisconnectMode DisconnectMode, AomAddin AddinInstance, object WorkspaceData);
		void OnAddInsUpdate();
		void OnStartupComplete();
		void OnBeginShutdown();
	}

	public class AomAddin { }

	public class AomApplication
	{
		public IAomCommands Commands { get; } = new AomCommands();
		public IAomCommandBars CommandBars { get; } = new AomCommandBars();
	}

	public interface IAomCommand
	{
		string Caption { get; set; }
		string Handler { get; set; }
		string ButtonFace { get; set; }
	}

	public class AomCommand : IAomCommand
	{
		public AomCommand(string name) { Name = name; }
		public string Name { get; }
		public string Caption { get; set; }
		public string Handler { get; set; }
		public string ButtonFace { get; set; }
	}

	/// <summary>Items by name; null for a name that was never added.</summary>
	public class AomNamedItems<T> where T : class
	{
		private readonly Dictionary<string, T> _items = new Dictionary<string, T>();

		public T this[string name]
		{
			get { T item; _items.TryGetValue(name, out item); return item; }
		}

		protected T Put(string name, T item)
		{
			_items.Add(name, item);
			return item;
		}
	}

	public interface IAomCommands
	{
		IAomCommand this[string name] { get; }
		IAomCommand Add(EtsCommandType type, string name);
	}

	public class AomCommands : AomNamedItems<IAomCommand>, IAomCommands
	{
		public IAomCommand Add(EtsCommandType type, string name) { return Put(name, new AomCommand(name)); }
	}

	public interface IAomCommandBars
	{
		IAomCommandBar this[string name] { get; }
		IAomCommandBar Add(string name);
	}

	public class AomCommandBars : AomNamedItems<IAomCommandBar>, IAomCommandBars
	{
		public IAomCommandBar Add(string name) { return Put(name, new AomCommandBar()); }
	}

	public interface IAomCommandBar
	{
		IAomCommandBarControls Controls { get; }
	}

	public class AomCommandBar : IAomCommandBar
	{
		public IAomCommandBarControls Controls { get; } = new AomCommandBarControls();
	}

	public interface IAomCommandBarControls
	{
		void Add(EtsControlType type, IAomCommand command, object before);
	}

	/// <summary>The buttons in the order they were added, each as the command it runs.</summary>
	public class AomCommandBarControls : List<IAomCommand>, IAomCommandBarControls
	{
		public void Add(EtsControlType type, IAomCommand command, object before) { Add(command); }
	}
}
