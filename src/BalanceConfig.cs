using System;

[Serializable]
public class BalanceConfig
{
	/// <summary>
	/// The version number for the balance config.
	/// </summary>
	public int version;

	/// <summary>
	/// Serialized field names act as data keys, so renaming this stops existing balance data from
	/// loading.
	/// </summary>
	public string[] BalanceFiles;
}
