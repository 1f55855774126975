using Workbench.Plugins.Binary.Examples;

namespace Workbench.Plugins.Binary.Tests
{
	/// <summary>
	/// An abstract handler base, declared before FailingBinary so that LoadPlugins meets it first
	/// and has to skip it.
	/// </summary>
	public abstract class HandlerBase : RawBinary
	{
	}

	/// <summary>
	/// The tests' second plug-in, loaded from a copy of the test assembly: an Open that always
	/// fails and records the SourceMode and key it was given, which GetErrorMsg returns.
	/// </summary>
	public class FailingBinary : HandlerBase, IBinary
	{
		private string Key = "";
		private string Seen = "";

		public new string SetKey { set { Key = value; } }
		public new string FileFilter { get { return "Hex|*.hex|Bin|*.bin"; } }

		public new bool Open(string FileName)
		{
			Seen = SourceMode + " " + Key;
			return false;
		}

		public new string GetErrorMsg()
		{
			return Seen;
		}
	}
}
