using System;

namespace SQLite4Unity3d
{
	[Flags]
	public enum CreateFlags
	{
		/// <summary>
		/// These are bit flags that can be combined, with None meaning no implicit behaviour.
		/// </summary>
		None = 0x000,
		/// <summary>
		/// Create a primary key index for a property called 'Id' (case-insensitive).
		/// This avoids the need for the [PrimaryKey] attribute.
		/// </summary>
		ImplicitPK = 0x001,
		/// <summary>
		/// Create an index for a property called 'Id' or any property that ends in 'Id' (case-insensitive).
		/// This avoids the need for the [Indexed] attribute.
		/// </summary>
		ImplicitIndex = 0x002,
		/// <summary>
		/// Create a primary key index and an index for a property called 'Id' 
		/// or any property that ends in 'Id' (case-insensitive).
		/// This avoids the need for the [PrimaryKey] and [Indexed] attributes.
		/// </summary>
		AllImplicit = 0x003,
		/// <summary>
		/// Force the primary key property to be auto incrementing.
		/// This avoids the need for the [AutoIncrement] attribute.
		/// This has no effect on SetTable() as SetTable() does not need to return the value of intert id.
		/// </summary>
		AutoIncPK = 0x004,
	}
}
