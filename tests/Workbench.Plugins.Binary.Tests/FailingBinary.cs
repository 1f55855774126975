using Workbench.Plugins.Binary.Examples;

namespace Workbench.Plugins.Binary.Tests
{
	/// <summary>
	/// The tests' second plug-in, loaded from a copy of the test assembly: an Open that always
	/// fails and records the SourceMode and key it was given, which GetErrorMsg returns.
	/// </summary>
	public class FailingBinary : RawBinary, IBinary
	{
		private string Key = "";
		private string Seen = "";

		public new string SetKey { set { Key = value; } }
		public new string FileFilter { get { return "Hex|*.hex;*.bin"; } }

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
