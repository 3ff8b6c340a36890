// Stand-in for the host program's control file component (Interop.tsGoldControlFile), which
// can't be had here. A data folder's control file ts.ctl is kept as plain "Key=Value" lines;
// the data folder component (DataFolder.cs) reads and writes the same file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Interop.tsDataConnection;

namespace Interop.tsGoldControlFile
{
	public struct ControlDef
	{
		public string CompanyName;
		public string AddressOne;
		public string AddressTwo;
		public string City;
		public string State;
		public string Zip;
		public string Phone;
		public string Fax;
		public string Email;
		public string WebAddress;
		public short AcctMethod;
		public short BatchTotals;
		public string DataFolderDescription;
	}

	public interface IControlInterfaceDef
	{
	}

	public class ControlInterfaceDef : IControlInterfaceDef
	{
	}

	public interface IControlFile
	{
		bool Open(bool exclusive);
		ControlDef ControlDef { get; set; }
		void Write();
		void Close();
		object get_InterfaceDef(string appAbbr);
		void set_InterfaceDef(string appAbbr, ControlInterfaceDef interfaceDef);
	}

	/// <summary>
	/// Reads and writes a file of "Key=Value" lines, such as a folder's ts.ctl.
	/// </summary>
	internal static class ControlFileText
	{
		public static string FileOf(string folder)
		{
			return Path.Combine(folder, "ts.ctl");
		}

		/// <summary>
		/// Empty when there is no such file.
		/// </summary>
		public static Dictionary<string, string> Read(string file)
		{
			Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			if (File.Exists(file))
			{
				foreach (string line in File.ReadAllLines(file))
				{
					int equals = line.IndexOf('=');
					if (equals > 0)
					{
						values[line.Substring(0, equals)] = line.Substring(equals + 1);
					}
				}
			}
			return values;
		}

		public static void Write(string file, Dictionary<string, string> values)
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in values)
			{
				lines.Add(pair.Key + "=" + pair.Value.Replace('\r', ' ').Replace('\n', ' '));
			}
			File.WriteAllLines(file, lines.ToArray());
		}
	}

	[ProgId("TsGoldControlFile.ControlFile")]
	public class ControlFileClass : IControlFile, IRequireDataConnection
	{
		private Dictionary<string, string> _values;
		private ControlDef _def;
		private readonly Dictionary<string, ControlInterfaceDef> _interfaceDefs = new Dictionary<string, ControlInterfaceDef>(StringComparer.OrdinalIgnoreCase);

		public IDataConnection DataConnection { get; set; }

		private string Folder
		{
			get { return ((DataConnectionClass)DataConnection).DataPath; }
		}

		/// <summary>
		/// False when the connected folder has no control file.
		/// </summary>
		public bool Open(bool exclusive)
		{
			if (!File.Exists(ControlFileText.FileOf(Folder)))
			{
				return false;
			}
			_values = ControlFileText.Read(ControlFileText.FileOf(Folder));
			object def = new ControlDef();
			foreach (FieldInfo field in typeof(ControlDef).GetFields())
			{
				string text;
				_values.TryGetValue(field.Name, out text);
				field.SetValue(def, field.FieldType == typeof(string) ? (text ?? string.Empty) : Convert.ChangeType(text ?? "0", field.FieldType));
			}
			_def = (ControlDef)def;
			return true;
		}

		public ControlDef ControlDef
		{
			get { CheckOpen(); return _def; }
			set { CheckOpen(); _def = value; }
		}

		public void Write()
		{
			CheckOpen();
			foreach (FieldInfo field in typeof(ControlDef).GetFields())
			{
				_values[field.Name] = Convert.ToString(field.GetValue(_def)) ?? string.Empty;
			}
			ControlFileText.Write(ControlFileText.FileOf(Folder), _values);
		}

		public void Close()
		{
			_values = null;
		}

		public object get_InterfaceDef(string appAbbr)
		{
			CheckOpen();
			return _interfaceDefs[appAbbr];
		}

		public void set_InterfaceDef(string appAbbr, ControlInterfaceDef interfaceDef)
		{
			CheckOpen();
			_interfaceDefs[appAbbr] = interfaceDef;
		}

		private void CheckOpen()
		{
			if (_values == null)
			{
				throw new InvalidOperationException("The control file is not open.");
			}
		}
	}
}
