// Stand-in for the host program's object factory (Interop.tsObjectFactory), which can't be had
// here. It creates objects only for a developer ID registered with it, and refuses every other
// call. Only a test's own call registers one (RegisterDeveloperID is internal, seen by the tests
// alone); no setting, default or start does.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Interop.tsObjectFactory
{
	public interface IObjectFactory
	{
		string DeveloperID { get; set; }
		object CreateObject(string progId);
	}

	[ProgId("tsObjectFactory.Factory")]
	public class ObjectFactoryClass : IObjectFactory
	{
		private static readonly HashSet<string> _registeredIds = new HashSet<string>();

		public string DeveloperID { get; set; }

		internal static void RegisterDeveloperID(string developerId)
		{
			lock (_registeredIds)
			{
				_registeredIds.Add(developerId);
			}
		}

		public object CreateObject(string progId)
		{
			lock (_registeredIds)
			{
				if (DeveloperID == null || !_registeredIds.Contains(DeveloperID))
				{
					throw new UnauthorizedAccessException("The developer ID is not registered with the object factory.");
				}
			}
			return Sage.Activation.TypeFactory.CreateCOMComponent(progId);
		}
	}
}
