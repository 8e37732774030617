/*
 * Converts text, and objects serialised to JSON, to and from Base64. Encode and Decode add a
 * reversible byte shift that obscures log text before the Base64 step.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace RaldaVio.Core.Helpers
{
    public class SerialiseHelper
    {
        /// <summary>
        /// A null object gives null, while the string overload gives an empty string for null or
        /// empty input. Strings passed here bind to that overload and are not JSON-quoted.
        /// </summary>
        public static string Serialise(object obj)
        {
            if (obj == null)
                return null;

            return Serialise(JsonConvert.SerializeObject(obj));
        }

        public static string Serialise(string obj)
        {
            if (string.IsNullOrEmpty(obj))
                return string.Empty;

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(obj));
        }

        public static T Deserialise<T>(string obj) where T : new()
        {
            return JsonConvert.DeserializeObject<T>(Deserialise(obj));
        }

        public static string Deserialise(string obj)
        {
            if (string.IsNullOrEmpty(obj))
                return string.Empty;

            return Encoding.UTF8.GetString(Convert.FromBase64String(obj));
        }

        /// <summary>
        /// Even bytes gain 13 and odd bytes gain 27, which turns even into odd and odd into even.
        /// Byte arithmetic wraps at 256; e.g. 'A' (65) becomes 92.
        /// </summary>
        public static string Encode(string objToEncode)
        {
            var bytes = Encoding.UTF8.GetBytes(objToEncode);

            for (int i = 0; i < bytes.Length; i++)
            {
                if (IsEven(bytes[i]))
                    bytes[i] += 13;
                else
                    bytes[i] += 27;
            }

            return Convert.ToBase64String(bytes);
        }

        public static T Decode<T>(string encodedString)
        {
            return JsonConvert.DeserializeObject<T>(Decode(encodedString));
        }

        /// <summary>
        /// Parity shows which shift was used: even bytes came from odd originals and lose 27, odd
        /// bytes lose 13, so 92 returns to 65.
        /// </summary>
        public static string Decode(string encodedString)
        {
            var bytes = Convert.FromBase64String(encodedString);

            for (int i = 0; i < bytes.Length; i++)
            {
                if (IsEven(bytes[i]))
                    bytes[i] -= 27;
                else
                    bytes[i] -= 13;
            }

            return Encoding.UTF8.GetString(bytes);
        }

        private static bool IsEven(int value)
        {
            return (value & 1) == 0;
        }
    }
}
