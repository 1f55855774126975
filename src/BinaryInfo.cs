/*
 * Holds one plugin handler's version details, assembly path, type name and dialog filter, filled
 * in by LoadPlugins.
 */
using System;

namespace Workbench.Plugins.Binary
{
	public class BinaryInfo
	{
		public string Name = "";
		public string Description = "";
		public string Company = "";
		public string Path = "";
		public string Version = "";
		public string FileFilter = "";
		public string FileExtension = "";
		public string TypeName = "";
		/// <summary>
		/// Stays -1 until LoadPlugins registers the handler, then counts registered handlers from
		/// 0.
		/// </summary>
		public int Index = -1;
	}
}
