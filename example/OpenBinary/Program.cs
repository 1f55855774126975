using System;
using System.IO;

namespace Workbench.Plugins.Binary.Examples
{
	/// <summary>
	/// OpenBinary &lt;plug-in folder&gt; [file]: opens the file, or with no file the Open dialog,
	/// through the plug-ins found in the folder and its subfolders.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.WriteLine("Usage: OpenBinary <plug-in folder> [file]");
				return 2;
			}
			BinaryFileHandler Handler = new BinaryFileHandler(args[0], true, "", false);
			Console.WriteLine("Filter: " + Handler.GetFileFilter());

			IBinary BI = args.Length > 1 ? Handler.OpenFile(args[1]) : Handler.OpenFile();
			if (BI == null)
			{
				Console.WriteLine("No handler found for the file.");
				return 1;
			}
			Console.WriteLine("Handler: " + BI.GetType());
			Console.WriteLine("IsBinaryOpened: " + BI.IsBinaryOpened);
			Console.WriteLine("FileName: " + BI.FileName);
			if (!BI.IsBinaryOpened)
			{
				return 1;
			}
			uint Length = (uint)Math.Min(16, new FileInfo(BI.FileName).Length);
			Console.WriteLine("First bytes: " + BitConverter.ToString(BI.GetUInt8(0, Length)));
			return 0;
		}
	}
}
