/*
 * Serializable pair of two strings; the parameterless constructor sets both to empty, not null.
 */
using System;

[Serializable]
public class PairStringString
{
	public string key;

	public string value;

	public PairStringString()
	{
		key = string.Empty;
		value = string.Empty;
	}

	public PairStringString(string key, string value)
	{
		this.key = key;
		this.value = value;
	}
}
