// Stand-in for the host program's data connection component (Interop.tsDataConnection), which
// can't be had here: a connection is to one existing data folder.
using System.IO;
using System.Runtime.InteropServices;

namespace Interop.tsDataConnection
{
	public interface IDataConnection
	{
		void Connect(string path);
	}

	public interface IRequireDataConnection
	{
		IDataConnection DataConnection { get; set; }
	}

	[ProgId("Timberline.GoldDataConnection.DataConnection")]
	public class DataConnectionClass : IDataConnection
	{
		public string DataPath { get; private set; }

		public void Connect(string path)
		{
			if (!Directory.Exists(path))
			{
				throw new DirectoryNotFoundException("No data folder at " + path);
			}
			DataPath = path;
		}
	}
}
