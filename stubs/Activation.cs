// Stand-in for the maker's activation library (Sage.Activation): there is no COM here, so a
// ProgId is looked up among the classes of the loaded assemblies.
using System;
using System.Runtime.InteropServices;

namespace Sage.Activation
{
	public static class TypeFactory
	{
		/// <summary>
		/// Creates the loaded class whose [ProgId] is progId, or returns null when none has it.
		/// </summary>
		public static object CreateCOMComponent(string progId)
		{
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (System.Reflection.ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type == null)
					{
						continue;
					}
					ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute), false);
					if (attribute != null && string.Equals(attribute.Value, progId, StringComparison.OrdinalIgnoreCase))
					{
						return Activator.CreateInstance(type);
					}
				}
			}
			return null;
		}
	}
}
