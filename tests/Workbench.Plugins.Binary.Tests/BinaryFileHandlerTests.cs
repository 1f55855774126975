using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Workbench.Plugins.Binary.Examples;
using Xunit;

namespace Workbench.Plugins.Binary.Tests
{
	/// <summary>
	/// One test a job of BinaryFileHandler, on plug-in folders laid out under a temporary folder:
	/// the example's RawBinary, and the test assembly itself for FailingBinary.
	/// </summary>
	public class BinaryFileHandlerTests : IDisposable
	{
		private const string RawName = "RawBinary";
		private const string FailingName = "Workbench.Plugins.Binary.Tests";
		private static readonly string RawDll = typeof(RawBinary).Assembly.Location;
		private static readonly string FailingDll = typeof(FailingBinary).Assembly.Location;
		private readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		/// <summary>
		/// Copies a plug-in to a path under Root and returns the folder it lies in.
		/// </summary>
		private string Place(string Plugin, string RelativePath)
		{
			string Target = Path.Combine(Root, RelativePath);
			Directory.CreateDirectory(Path.GetDirectoryName(Target));
			File.Copy(Plugin, Target);
			return Path.GetDirectoryName(Target);
		}

		private string SampleFile(string Name)
		{
			string FileName = Path.Combine(Root, Name);
			File.WriteAllBytes(FileName, new byte[] { 1, 2, 3 });
			return FileName;
		}

		public void Dispose()
		{
			Directory.Delete(Root, true);
		}

		[Fact]
		public void LoadPlugins_FindsSubfoldersOnlyWhenAskedAndReplacesEarlierHandlers()
		{
			Place(RawDll, "RawBinary.dll");
			string Sub = Place(FailingDll, "sub/Failing.dll");

			BinaryFileHandler TopOnly = new BinaryFileHandler(Root, "key", false);
			Assert.NotNull(TopOnly.GetBinary(RawName));
			Assert.Null(TopOnly.GetBinary(FailingName));

			BinaryFileHandler Handler = new BinaryFileHandler(Root, true, "key", false);
			Assert.NotNull(Handler.GetBinary(RawName));
			Assert.NotNull(Handler.GetBinary(FailingName));

			Handler.LoadPlugins(Sub, false);
			Assert.Null(Handler.GetBinary(RawName));
			Assert.NotNull(Handler.GetBinary(FailingName));
		}

		[Fact]
		public void GetFileFilter_PutsAllBinaryFilesFirstThenEachHandler()
		{
			Place(RawDll, "RawBinary.dll");
			Place(FailingDll, "sub/Failing.dll");

			Assert.Equal("All Binary Files|*.bin;*.hex;*.bin|Raw binary|*.bin|Hex|*.hex|Bin|*.bin",
				new BinaryFileHandler(Root, true, "key", false).GetFileFilter());
			Assert.Equal("", new BinaryFileHandler("key", false).GetFileFilter());
		}

		[Fact]
		public void GetBinary_GivesAFreshUnopenedHandlerByNameAndIndex()
		{
			// The same plug-in twice: the second copy is dropped and takes no index.
			Place(RawDll, "a.dll");
			Place(RawDll, "b.dll");
			Place(FailingDll, "sub/Failing.dll");
			BinaryFileHandler Handler = new BinaryFileHandler(Root, true, "key", false);

			IBinary ByName = Handler.GetBinary(RawName);
			Assert.True(ByName.Open(SampleFile("x.bin")));
			Assert.False(Handler.GetBinary(RawName).IsBinaryOpened);
			IBinary ByIndex = Handler.GetBinary(0);
			Assert.IsType(ByName.GetType(), ByIndex);
			Assert.NotSame(ByIndex, Handler.GetBinary(0));
			Assert.False(ByIndex.IsBinaryOpened);

			Assert.Equal("Hex|*.hex|Bin|*.bin", Handler.GetBinary(1).FileFilter);

			Assert.Null(Handler.GetBinary("Unknown"));
			Assert.Null(Handler.GetBinary(2));
		}

		[Fact]
		public void OpenFile_SetsModeAndKeyBeforeOpenAndTriesTheNextHandler()
		{
			Place(FailingDll, "Failing.dll");
			Place(RawDll, "sub/RawBinary.dll");
			BinaryFileHandler Handler = new BinaryFileHandler(Root, true, "key-A", true);
			// A later instance with another key leaves this one's key as it is.
			new BinaryFileHandler("key-B", false);
			string Bin = SampleFile("x.bin");

			IBinary Opened = Handler.OpenFile(Bin);
			Assert.True(Opened.IsBinaryOpened);
			Assert.Equal(Bin, Opened.FileName);
			Assert.True(Opened.SourceMode);

			IBinary Failed = Handler.OpenFile(Path.Combine(Root, "x.hex"));
			Assert.False(Failed.IsBinaryOpened);
			Assert.Equal("True key-A", Failed.GetErrorMsg());

			Assert.Null(Handler.OpenFile(Path.Combine(Root, "x.txt")));
			// The extension is matched whole against each pattern, in any letter case.
			Assert.True(Handler.OpenFile(SampleFile("Y.BIN")).IsBinaryOpened);
			Assert.Null(Handler.OpenFile(SampleFile("y.b")));
		}

		[Fact]
		public void OpenFileDialog_OpensByExtensionOrWithTheChosenHandler()
		{
			Place(RawDll, "RawBinary.dll");
			Place(FailingDll, "sub/Failing.dll");
			BinaryFileHandler Handler = new BinaryFileHandler(Root, true, "key", false);
			string Bin = SampleFile("x.bin");

			IBinary ByExtension = ChooseInDialog(Handler, Bin, 1);
			Assert.True(ByExtension.IsBinaryOpened);
			Assert.Equal(Bin, ByExtension.FileName);

			IBinary ByEntry = ChooseInDialog(Handler, Bin, 3);
			Assert.False(ByEntry.IsBinaryOpened);
			Assert.Equal("False key", ByEntry.GetErrorMsg());
			// The handler's second filter entry picks the same handler.
			Assert.Equal("False key", ChooseInDialog(Handler, Bin, 4).GetErrorMsg());
		}

		/// <summary>
		/// Runs OpenFile() and, inside the dialog's loop, picks the filter entry (1-based), types
		/// the file name and clicks Open.
		/// </summary>
		private static IBinary ChooseInDialog(BinaryFileHandler Handler, string FileName, int FilterIndex)
		{
			Timer Clicker = new Timer { Interval = 100 };
			Clicker.Tick += (Sender, Args) =>
			{
				Clicker.Stop();
				Form Dialog = Application.OpenForms[0];
				AllControls(Dialog).OfType<ComboBox>().First(C => C.Text == "All Binary Files").SelectedIndex = FilterIndex - 1;
				Dialog.ActiveControl.Text = FileName;
				AllControls(Dialog).OfType<Button>().First(B => B.Text == "Open").PerformClick();
			};
			Clicker.Start();
			return Handler.OpenFile();
		}

		private static IEnumerable<Control> AllControls(Control Parent)
		{
			foreach (Control Child in Parent.Controls)
			{
				yield return Child;
				foreach (Control Descendant in AllControls(Child))
				{
					yield return Descendant;
				}
			}
		}
	}
}
