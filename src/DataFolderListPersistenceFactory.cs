namespace Sage.ApplicationServices.UI
{
	/// <summary>
	/// Toss points from IDataFolderListPersistence:
	/// 1--Hide the methods on AddItem(int, string), because they use indices into a list maintained by separate
	///		instances.
	/// 2--Hide IndexOf; that's the same as 1.
	/// </summary>
	internal static class DataFolderListPersistenceFactory
	{
		/// <summary>
		/// Create the Data Folder Persistence Mechanism.
		/// </summary>
		/// <returns></returns>
		public static IDataFolderListPersistence GetDataFolderListPersistence()
		{
			// Always a new instance, so no state is shared between DataFolderList objects.
			return new DataFolderListDatabase();
		}
	}
}
