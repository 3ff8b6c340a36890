/*
 * Runs one library job chosen by the first command-line word and prints what it returns to
 * standard output. An empty or unknown word prints the usage text to standard error and exits with
 * 2. A finished job exits with 0. Any exception, including one from a missing argument, is printed
 * to standard error and exits with 1.
 */
using System;
using Sage.ApplicationServices.UI;

namespace DataFolderExample
{
	/// <summary>
	/// Does the host program's part: creates the library's public classes, one job per
	/// command-line word, and prints what comes back.
	/// </summary>
	internal static class Program
	{
		private const string USAGE = "usage: DataFolderExample folders | new-company | settings <folder> | setup-warning <folder> | list"
			+ " | add <folder> | remove <folder> | publish <company> <folder> <user> <password>";

		[STAThread]
		private static int Main(string[] args)
		{
			try
			{
				// With no arguments the switch gets an empty string, which falls through to
				// default.
				switch (args.Length == 0 ? string.Empty : args[0])
				{
					case "folders":
						DataFolderList prefill = new DataFolderList();
						prefill.Load();
						ProvideFolderList folders = new ProvideFolderList();
						folders.PrefillList(prefill);
						Console.WriteLine(folders.Show());
						break;
					case "new-company":
						CreateNewDataFolder company = new CreateNewDataFolder();
						Console.WriteLine(company.Show());
						Print(company);
						break;
					case "settings":
						DataFolderSettings settings = new DataFolderSettings();
						// A missing second word makes args[1] throw IndexOutOfRangeException,
						// which the catch below turns into exit code 1; add, remove and
						// setup-warning behave the same.
						settings.Path = args[1];
						Console.WriteLine(settings.Show());
						Print(settings);
						break;
					case "setup-warning":
						SetupWizardWarning warning = new SetupWizardWarning();
						warning.Text = args[1];
						Console.WriteLine(warning.Show());
						break;
					case "list":
						DataFolderList list = new DataFolderList();
						list.Load();
						// The count comes first, then one line per item in index order; an empty
						// list prints just 0.
						Console.WriteLine(list.Count);
						for (int i = 0; i < list.Count; i++)
						{
							Print(list.GetItem(i));
						}
						break;
					case "add":
						Console.WriteLine(new PervasiveDataFolderManager().AddDataFolder(args[1]));
						break;
					case "remove":
						PervasiveDataFolderManager manager = new PervasiveDataFolderManager();
						manager.RemoveDataFolder(args[1]);
						// Prints the DataFolderExists answer for the same path after the removal.
						Console.WriteLine(manager.DataFolderExists(args[1]));
						break;
					case "publish":
						new PublishCompanyInformation().PublishCompany(args[1], args[2], args[3], args[4]);
						Console.WriteLine("published");
						break;
					default:
						Console.Error.WriteLine(USAGE);
						return 2;
				}
				return 0;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				return 1;
			}
		}

		private static void Print(IDataFolderInfo info)
		{
			Console.WriteLine("{0} | {1} | {2} | {3}", info.Path, info.CompanyName, info.Description, info.Type);
		}
	}
}
