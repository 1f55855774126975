using System;
using System.Collections.Generic;

namespace Workbench.Plugins.Binary
{
	/// <summary>
	/// Byte Order
	/// </summary>
	public enum ByteOrder
	{
		/// <summary>
		/// Left to Right 0x12345678
		/// </summary>
		BigEndian,
		/// <summary>
		/// Right to Left 0x78563412
		/// </summary>
		LittleEndian
	};

	/// <summary>
	/// Numbering starts at T_VOID = 0 and counts up by one, so inserting a member changes every
	/// value after it.
	/// </summary>
	public enum BaseType { T_VOID = 0, T_SCHAR1, T_CHAR, T_SHORT, T_INT, T_LONG, T_FLOAT, T_DOUBLE, T_STRUCT, T_UNION, T_ENUM, T_LDOUBLE, T_UCHAR, T_USHORT, T_UINT, T_ULONG };

	/// <summary>
	/// Contract every format handler plug-in implements. Plug-ins are created with
	/// Activator.CreateInstance, so they need a public parameterless constructor.
	/// </summary>
	public interface IBinary
	{
		/// <summary>
		/// Indicates the byte order
		/// </summary>
		bool IsLittleEndian { get; }

		/// <summary>
		/// Indicates the binary's native data width; CHAR (8) SHORT (16) INT (32) LONG (64) 
		/// </summary>
		uint DataWidth { get; }

		/// <summary>
		/// Indicates if the binary program contains debrugging information (symbols, variables, labels, structures and typedefs)
		/// </summary>
		bool ContainsDebugInfo { get; }

		/// <summary>
		/// Gets or sets source mode. In source mode variables can be viewed and edited, in inspector mode it cannot
		/// </summary>
		bool SourceMode { get; set; }

        /// <summary>
        /// Gets or sets the file encryption. 
        /// </summary>
        bool FileEncrypted { get; set; }
        /// <summary>
        /// Sets key to decrypt and encrypt.
        /// </summary>
        string SetKey { set; }
        /// <summary>
		/// Indicates if a binary is opened
		/// </summary>
		bool IsBinaryOpened { get; }

		/// <summary>
		/// Name of opened file
		/// </summary>
		string FileName { get; }

		/// <summary>
		/// Gets the filter used by the file dialog
		/// </summary>
		/// <value>Filter string</value>
		string FileFilter { get; }

		/// <summary>
		/// Callers check the result or IsBinaryOpened; BinaryFileHandler moves on to the next
		/// handler when IsBinaryOpened is false.
		/// </summary>
		bool Open(string FileName);
        bool Open();
		/// <summary>
		/// Opens a S-Record or an Intel Hex representation of the binary. For debugging purposes normally
		/// </summary>
		/// <param name="FileImage">String representing the file's image</param>
		/// <returns>True if succecssfull</returns>
		bool OpenFromImage(string FileImage);

		/// <summary>
		/// Determines whether the specified name is contained in the worksheet
		/// The name can be a memory location or alias/label if the binary has debugging information
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>
		/// 	<c>true</c> if the specified name is exists; otherwise, <c>false</c>.
		/// </returns>
		bool ContainsName(string name);
		/// <summary>
		/// A name can be a memory location or, with debug information, a symbol or label.
		/// </summary>
		int GetPhysicalAddress(string name);
		int GetVirtualAddress(string name);
		int GetSection(string name);
		string[] GetSections();
		int GetSectionStart(string name);
		int GetSectionSize(string name);
		int[] GetArrayDimensions(string SymbolName);
		int GetArraySize(string name);
		int GetDataSize(string name);
		bool IsSigned(string name);
		BaseType GetBaseType(string name);
		Array GetValue(string name);
		/// <summary>
		/// RequestedDataWidth asks for elements of that width instead of the symbol's own size.
		/// </summary>
		Array GetValue(string name, uint RequestedDataWidth);

		bool Save(string FileName);
        bool Save();
		/// <summary>
		/// Length is a count of elements of the method's width, read from Address on.
		/// </summary>
		byte[] GetUInt8(uint Address, uint Length);
		UInt16[] GetUInt16(uint Address, uint Length);
		UInt32[] GetUInt32(uint Address, uint Length);
		UInt64[] GetUInt64(uint Address, uint Length);

		/// <summary>
		/// Writes data starting at Address and returns false when the write fails; GetErrorMsg
		/// gives the reason.
		/// </summary>
		bool SetUInt8(uint Address, byte[] data);
		bool SetUInt16(uint Address, UInt16[] data);
		bool SetUInt32(uint Address, UInt32[] data);
		bool SetUInt64(uint Address, UInt64[] data);

        /// <summary>
        /// Set a value in a given binary symbol name (variable)
        /// </summary>
        /// <param name="name">Name of symbol</param>
        /// <param name="data">Data to be written</param>
        /// <param name="DefaultDataWidth">Data width to be used if the byte width of the symbol is unknown (assuming node will be empty)</param>
        /// <returns></returns>
        bool SetValue(string name, double data, uint DefaultDataWidth);

        /// <summary>
        /// Array form of SetValue; DefaultDataWidth applies when the symbol's byte width is
        /// unknown.
        /// </summary>
        bool SetValue(string name, Array data, uint DefaultDataWidth);
        
		string[] GetMembers();
		string[] GetMembers(string name);
		List<string> GetSymbolList();
		List<string> GetSymbolList(string[] Filter);
		string GetErrorMsg();
		/// <summary>
		/// Fill is a double; each handler chooses how to store it in the region.
		/// </summary>
		bool CreateRegion(uint Address, uint Size, double Fill);
		bool SetEndianness(ByteOrder Endianness);
		bool SetDataWidth(uint DataWidth);
	}
}
