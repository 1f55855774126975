/*
 * Serves a file as raw bytes to the plug-in host: Open reads the whole file into memory, and
 * GetUInt8 copies slices out of that buffer. The buffer starts empty, so reads only make sense
 * after Open succeeds. A failed Open leaves IsBinaryOpened false and keeps the exception text for
 * GetErrorMsg. Through FileFilter the host picks this handler for .bin files, matching the
 * extension whole and in any letter case.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Workbench.Plugins.Binary.Examples
{
	/// <summary>
	/// Sample plug-in: a handler for raw binary images, standing for the plug-ins that callers
	/// write. It reads the whole file and gives its bytes through GetUInt8; every member that a
	/// raw image has no use for throws NotSupportedException.
	/// </summary>
	public class RawBinary : IBinary
	{
		/// <summary>
		/// Starts empty, so before a successful Open any GetUInt8 call with a nonzero Length
		/// throws.
		/// </summary>
		private byte[] Data = new byte[0];
		private string Key = "";
		private string ErrorMsg = "";

		public bool SourceMode { get; set; }
		public string SetKey { set { Key = value; } }
		public bool IsBinaryOpened { get; private set; }
		public string FileName { get; private set; } = "";
		/// <summary>
		/// A description and a pattern separated by a bar, which the host joins into its combined
		/// Open-dialog filter.
		/// </summary>
		public string FileFilter { get { return "Raw binary|*.bin"; } }

		/// <summary>
		/// Reads the file; when it can't, returns false and GetErrorMsg says why.
		/// </summary>
		public bool Open(string FileName)
		{
			// Any failure of the read, such as a missing file or denied access, is caught here
			// rather than passed to the caller.
			try
			{
				Data = File.ReadAllBytes(FileName);
				// Set only after the read succeeds, so a failed Open leaves FileName as it was.
				this.FileName = FileName;
				IsBinaryOpened = true;
			}
			catch (Exception Ex)
			{
				ErrorMsg = Ex.Message;
				IsBinaryOpened = false;
			}
			return IsBinaryOpened;
		}

		/// <summary>
		/// Returns the message of the most recent failed Open; a later successful Open does not
		/// clear it.
		/// </summary>
		public string GetErrorMsg()
		{
			return ErrorMsg;
		}

		public byte[] GetUInt8(uint Address, uint Length)
		{
			byte[] Result = new byte[Length];
			// Array.Copy takes the uint arguments as long and throws ArgumentException when
			// Address + Length passes the end. With a 3-byte file, (1, 2) gives bytes 1 and 2,
			// while (2, 2) throws. Program.cs caps Length at the file size and at 16, so its read
			// fits.
			Array.Copy(Data, Address, Result, 0, Length);
			return Result;
		}

		/// <summary>
		/// Every member from here on throws, so callers can use only Open(string), the properties
		/// above and GetUInt8; Program.cs stays within these.
		/// </summary>
		public bool IsLittleEndian => throw new NotSupportedException();
		public uint DataWidth => throw new NotSupportedException();
		public bool ContainsDebugInfo => throw new NotSupportedException();
		public bool FileEncrypted { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
		public bool Open() => throw new NotSupportedException();
		public bool OpenFromImage(string FileImage) => throw new NotSupportedException();
		public bool ContainsName(string name) => throw new NotSupportedException();
		public int GetPhysicalAddress(string name) => throw new NotSupportedException();
		public int GetVirtualAddress(string name) => throw new NotSupportedException();
		public int GetSection(string name) => throw new NotSupportedException();
		public string[] GetSections() => throw new NotSupportedException();
		public int GetSectionStart(string name) => throw new NotSupportedException();
		public int GetSectionSize(string name) => throw new NotSupportedException();
		public int[] GetArrayDimensions(string SymbolName) => throw new NotSupportedException();
		public int GetArraySize(string name) => throw new NotSupportedException();
		public int GetDataSize(string name) => throw new NotSupportedException();
		public bool IsSigned(string name) => throw new NotSupportedException();
		public BaseType GetBaseType(string name) => throw new NotSupportedException();
		public Array GetValue(string name) => throw new NotSupportedException();
		public Array GetValue(string name, uint RequestedDataWidth) => throw new NotSupportedException();
		public bool Save(string FileName) => throw new NotSupportedException();
		public bool Save() => throw new NotSupportedException();
		public UInt16[] GetUInt16(uint Address, uint Length) => throw new NotSupportedException();
		public UInt32[] GetUInt32(uint Address, uint Length) => throw new NotSupportedException();
		public UInt64[] GetUInt64(uint Address, uint Length) => throw new NotSupportedException();
		public bool SetUInt8(uint Address, byte[] data) => throw new NotSupportedException();
		public bool SetUInt16(uint Address, UInt16[] data) => throw new NotSupportedException();
		public bool SetUInt32(uint Address, UInt32[] data) => throw new NotSupportedException();
		public bool SetUInt64(uint Address, UInt64[] data) => throw new NotSupportedException();
		public bool SetValue(string name, double data, uint DefaultDataWidth) => throw new NotSupportedException();
		public bool SetValue(string name, Array data, uint DefaultDataWidth) => throw new NotSupportedException();
		public string[] GetMembers() => throw new NotSupportedException();
		public string[] GetMembers(string name) => throw new NotSupportedException();
		public List<string> GetSymbolList() => throw new NotSupportedException();
		public List<string> GetSymbolList(string[] Filter) => throw new NotSupportedException();
		public bool CreateRegion(uint Address, uint Size, double Fill) => throw new NotSupportedException();
		public bool SetEndianness(ByteOrder Endianness) => throw new NotSupportedException();
		public bool SetDataWidth(uint DataWidth) => throw new NotSupportedException();
	}
}
