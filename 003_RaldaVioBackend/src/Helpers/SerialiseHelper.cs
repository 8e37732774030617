/*
 * Converts objects and strings to and from Base64, going through JSON for objects. Encode and
 * Decode work the same way but also shift each byte before Base64, so their output only reads back
 * through Decode.
 */
using System;
using Newtonsoft.Json;
using System.Text;

namespace RaldaVio.Backend.Helpers
{
	public class SerialiseHelper
	{
		public static string Serialise(object obj)
		{
			if (obj is null)
				return null;

			return Serialise(JsonConvert.SerializeObject(obj));
		}

		public static string Serialise(string obj)
		{
			// Null or empty strings become an empty string, while the object overload returns null
			// for null.
			if (string.IsNullOrEmpty(obj))
				return String.Empty;
			
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(obj));
		}

		public static T Deserialise<T>(string obj)
			where T: new()
		{
			return JsonConvert.DeserializeObject<T>(Deserialise(obj));
		}

		public static string Deserialise(string obj)
		{
			if (string.IsNullOrEmpty(obj))
				return String.Empty;
			
			return Encoding.UTF8.GetString(Convert.FromBase64String(obj));
		}

		public static string Encode(string objToEncode)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(objToEncode);

			for(int i = 0; i < bytes.Length; i++)
			{
				if(IsEven(bytes[i]))
				{
					// Byte addition wraps modulo 256. For example, 250 + 13 gives 7.
					bytes[i] += 13;
				}
				else
				{
					bytes[i] += 27;
				}
			}

			return Convert.ToBase64String(bytes);
		}

		public static T Decode<T>(string encodedString)
		{
			return JsonConvert.DeserializeObject<T>(Decode(encodedString));
		}

		public static string Decode(string encodedString)
		{
			byte[] bytes = Convert.FromBase64String(encodedString);

			for (int i = 0; i < bytes.Length; i++)
			{
				// Adding 13 or 27 always flips parity, so an even encoded byte came from odd + 27
				// and an odd one from even + 13. For example, 'A' (65) encodes to 92 and decodes
				// back to 65.
				if (IsEven(bytes[i]))
				{
					bytes[i] -= 27;
				}
				else
				{
					bytes[i] -= 13;
				}
			}

			return Encoding.UTF8.GetString(bytes);
		}

		private static bool IsEven(int value)
		{
			return (value & 1) == 0;
		}
	}
}
