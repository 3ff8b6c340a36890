// Stand-in for the maker's application framework (Sage.AOF), which can't be had here: a
// process-wide set of named values, kept apart by scope.
using System.Collections.Generic;

namespace Sage.AOF
{
	public enum WorkingSetScope
	{
		Process,
		Local
	}

	public interface IClassFactory
	{
	}

	public class WorkingSet
	{
		private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public bool Contains(string key, WorkingSetScope scope)
		{
			lock (_values)
			{
				return _values.ContainsKey(scope + ":" + key);
			}
		}

		public object GetValue(string key, WorkingSetScope scope)
		{
			lock (_values)
			{
				object value;
				return _values.TryGetValue(scope + ":" + key, out value) ? value : null;
			}
		}

		public void AddValue(string key, object value, WorkingSetScope scope)
		{
			lock (_values)
			{
				_values[scope + ":" + key] = value;
			}
		}

		public void RemoveValue(string key, WorkingSetScope scope)
		{
			lock (_values)
			{
				_values.Remove(scope + ":" + key);
			}
		}
	}
}
