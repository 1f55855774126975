using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

namespace Workbench.Plugins.Binary
{
	/// <summary>
	/// Loads format handler plug-ins from a folder, builds a combined file-open filter from them
	/// and opens a file with the handler that matches it.
	/// </summary>
	public class BinaryFileHandler
	{
		private bool _admin;
		/// <summary>
		/// Key this instance passes to its handlers before Open.
		/// </summary>
		private String _key = "";
		private Dictionary<string, BinaryInfo> Binaries = new Dictionary<string, BinaryInfo>();
		
		public BinaryFileHandler(string key, bool admin)
		{
			_key = key;
			_admin = admin;
		}

		public BinaryFileHandler(string Path, string key, bool admin)
		{
			_key = key;
			_admin = admin;
			LoadPlugins(Path, false);
		}

		public BinaryFileHandler(string Path, bool IncludeSubDirectories, string key, bool admin)
		{
			_key = key;
			_admin = admin;
			LoadPlugins(Path, IncludeSubDirectories);
		}

		public void LoadPlugins(string Path, bool IncludeSubDirectories)
		{
			Assembly assembly;
			Type[] types;
			List<FileInfo> AllFiles = GetAllFiles(Path, IncludeSubDirectories);

			// Reloading replaces every handler found earlier, and Index restarts at zero.
			Binaries.Clear();

			int Index = 0;

			foreach (FileInfo FI in AllFiles)
			{
				try
				{
					assembly = Assembly.LoadFile(FI.FullName);
					types = assembly.GetTypes();

					foreach (Type t in types)
					{
						// Only concrete types that implement IBinary are registered; an interface
						// or abstract class declaring IBinary is skipped.
						if ((t.GetInterface("IBinary") != null) && (!t.IsInterface) && (!t.IsAbstract))
						{
							// An instance is created here only to read its FileFilter; GetBinary
							// creates a fresh one later.
							Object o = Activator.CreateInstance(t);

							BinaryInfo Info = new BinaryInfo();
							FileVersionInfo VersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);

							Info.TypeName = t.ToString();
							Info.Name = VersionInfo.ProductName;
							Info.Company = VersionInfo.CompanyName;
							Info.Description = VersionInfo.FileDescription;
							Info.Version = VersionInfo.FileVersion;
							Info.FileFilter = ((IBinary)o).FileFilter;
							Info.FileExtension = GetExtensions(Info.FileFilter);
							Info.Path = assembly.Location;
							// Keyed by product name, so a second handler with the same name throws
							// and is dropped by the empty catch, as is any assembly that fails to
							// load.
							Binaries.Add(Info.Name, Info);
							// Index is taken only once the handler is registered, so it matches the
							// order the handler filters are added to the dialog filter.
							Info.Index = Index++;
						}
					}
				}
				catch
				{
				}
			}
		}

		public string GetFileFilter()
		{
			string FileFilter = "";
			string AllFileFilter = "";
			foreach (KeyValuePair<string, BinaryInfo> Bin in Binaries)
			{
				FileFilter += Bin.Value.FileFilter + '|';
				AllFileFilter += Bin.Value.FileExtension + ";";
			}

			FileFilter = FileFilter.TrimEnd('|');
			AllFileFilter = AllFileFilter.TrimEnd(';');
			if (AllFileFilter != "")
			{
				// Adds a leading "All Binary Files" entry, so in the dialog the first handler's
				// entries start at filter index 2.
				FileFilter = "All Binary Files|" + AllFileFilter + "|" + FileFilter;
			}
			return FileFilter;
		}

		public IBinary GetBinary(int index)
		{
			IBinary BI = null;
			Assembly assembly;
			foreach (KeyValuePair<string, BinaryInfo> Bin in Binaries)
			{
				if (Bin.Value.Index == index)
				{
					assembly = Assembly.LoadFile(Bin.Value.Path);
					BI = (IBinary)Activator.CreateInstance(assembly.GetType(Bin.Value.TypeName));
				}
			}

			return BI;
		}

		public IBinary GetBinary(string Name)
		{
			IBinary BI = null;
			if (Binaries.ContainsKey(Name))
			{
				if (File.Exists(Binaries[Name].Path))
				{
					Assembly assembly = Assembly.LoadFile(Binaries[Name].Path);

					BI = (IBinary)Activator.CreateInstance(assembly.GetType(Binaries[Name].TypeName));
				}
			}

			return BI;
		}

		public IBinary OpenFile()
		{
			IBinary BI = null;
			OpenFileDialog OpenFileDialog1 = new OpenFileDialog();
			OpenFileDialog1.Filter = GetFileFilter();
			OpenFileDialog1.Title = "Select a source file";

			if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
			{
				Cursor.Current = Cursors.WaitCursor;
				if (OpenFileDialog1.FilterIndex > 1)
				{
					// FilterIndex is 1-based and index 1 is the "All" entry; from index 2 on, each
					// handler takes one entry per description|pattern pair of its filter. A null from
					// GetBinary makes the next line throw.
					int Entry = OpenFileDialog1.FilterIndex - 2;
					foreach (KeyValuePair<string, BinaryInfo> Bin in Binaries)
					{
						Entry -= Bin.Value.FileFilter.Split('|').Length / 2;
						if (Entry < 0)
						{
							BI = GetBinary(Bin.Key);
							break;
						}
					}
					// Access mode and key must be set before Open so that the handler can decrypt
					// while loading.
					BI.SourceMode = _admin;
                    BI.SetKey = _key;                    
                    BI.Open(OpenFileDialog1.FileName);
				}
				else
				{
					// With the "All" entry chosen, the handler is picked from the file extension.
					BI = OpenFile(OpenFileDialog1.FileName);
				}
				Cursor.Current = Cursors.Default;
			}
			OpenFileDialog1.Dispose();
			return BI;
		}

		public IBinary OpenFile(string fileName)
		{
			IBinary BI = null;
			string Extension = Path.GetExtension(fileName);
			if (Extension != null)
			{
				foreach (KeyValuePair<string, BinaryInfo> Bin in Binaries)
				{
					// A handler matches when one of its patterns ends with the extension, in any letter
					// case, so ".hex" matches "*.HEX" but not "*.hexa".
					if (Array.Exists(Bin.Value.FileExtension.Split(';'), Pattern => Pattern.EndsWith(Extension, StringComparison.OrdinalIgnoreCase)))
					{
						BI = GetBinary(Bin.Key);
						if (BI != null)
						{
                            BI.SourceMode = _admin;
                            BI.SetKey = _key;
                           
                            BI.Open(fileName);
							// When Open fails the loop tries the next matching handler; if none
							// succeeds, the last handler tried is returned in its unopened state.
							if (BI.IsBinaryOpened)
							{
								break;
							}
						}
					}
				}
			}
			return BI;
		}

		private List<FileInfo> GetAllFiles(string Path, bool IncludeSubDirectories)
		{
			List<FileInfo> FileList = new List<FileInfo>();
			DirectoryInfo DI = new DirectoryInfo(Path);
			GetAllFiles(DI, FileList, IncludeSubDirectories);
			return FileList;
		}

		private void GetAllFiles(DirectoryInfo dir, List<FileInfo> FileList, bool IncludeSubDirectories)
		{
			// Only *.dll files are searched; every other file in the folder is ignored.
			foreach (FileInfo file in dir.GetFiles("*.dll"))
			{
				FileList.Add(file);
			}
			if (IncludeSubDirectories)
			{
				foreach (DirectoryInfo directory in dir.GetDirectories())
				{
					GetAllFiles(directory, FileList, IncludeSubDirectories);
				}
			}
		}

		private string GetExtensions(string fileFilter)
		{
			string AllExt = "";
			string[] strRecords = fileFilter.Split('|');

			// The filter alternates description|pattern, so the odd entries are the patterns. For
			// "Hex|*.hex|S19|*.s19" this yields "*.hex;*.s19".
			for (int Ext = 1; Ext < strRecords.Length; Ext += 2)
			{
				AllExt += strRecords[Ext] + ";";
			}
			AllExt = AllExt.TrimEnd(';');
			return AllExt;
		}
	}
}
