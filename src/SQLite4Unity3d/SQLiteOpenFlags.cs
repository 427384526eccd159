using System;

namespace SQLite4Unity3d
{
	/// <summary>
	/// Choose ReadOnly or ReadWrite, not both. Create only has an effect together with ReadWrite.
	/// </summary>
	[Flags]
	public enum SQLiteOpenFlags
	{
		/// <summary>
		/// Open the database for reading only.
		/// </summary>
		ReadOnly = 0x00000001, 
		/// <summary>
		/// Open the database for reading and writing.
		/// </summary>
		ReadWrite = 0x00000002, 
		/// <summary>
		/// When opening, create the database if it doesn't exist.
		/// </summary>
		Create = 0x00000004,
		/// <summary>
		/// The database connection will not use a "mutex" to
		/// serialize threads that share the database connection.
		/// </summary>
		NoMutex = 0x00008000,
		/// <summary>
		/// The database connection will use a "mutex" to
		/// serialize threads that share the database connection.
		/// </summary>
		FullMutex = 0x00010000,
		/// <summary>
		/// The database connection will use a SQLite boolean "global" (shared) cache,
		/// such that the database can be shared across threads.
		/// </summary>
		SharedCache = 0x00020000,
		/// <summary>
		/// The database connection will NOT check the process SQLite boolean "global" (shared) cache,
		/// preventing the database from being shared across threads.
		/// </summary>
		PrivateCache = 0x00040000,
		/// <summary>
		/// iOS only. Uses NSFileProtectionComplete data protection mode for the database file. 
		/// </summary>
		ProtectionComplete = 0x00100000,
		/// <summary>
		/// iOS only. Uses NSFileProtectionCompleteUnlessOpen data protection mode for the database file. 
		/// </summary>
		ProtectionCompleteUnlessOpen = 0x00200000,
		/// <summary>
		/// iOS only. Uses NSFileProtectionCompleteUntilFirstUserAuthentication data protection mode for the database file. 
		/// </summary>
		ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
		/// <summary>
		/// iOS only. Uses NSFileProtectionNone data protection mode for the database file. 
		/// </summary>
		ProtectionNone = 0x00400000
	}
}
