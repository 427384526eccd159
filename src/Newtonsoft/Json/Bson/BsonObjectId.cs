/*
 * Holds the raw bytes of a BSON ObjectId, rejecting null and any array whose length is not 12.
 */
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Bson
{
	public class BsonObjectId
	{
		public byte[] Value { get; private set; }

		public BsonObjectId(byte[] value)
		{
			ValidationUtils.ArgumentNotNull(value, nameof(value));
			if (value.Length != 12)
				throw new System.Exception("An ObjectId must be 12 bytes");

			Value = value;
		}
	}
}
