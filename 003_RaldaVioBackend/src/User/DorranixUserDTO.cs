/*
 * Holds a signed-in user's profile, wallets, avatar string, positions and access token. Each token
 * getter decodes the token's payload into DecodedToken again and returns one claim. GetLog builds
 * a multi-line summary and by default passes it through SerialiseHelper.Encode.
 */
using Newtonsoft.Json;
using RaldaVio.Backend.Helpers;
using RaldaVio.Backend.Logger;
using RaldaVio.Backend.Login;
using RaldaVio.Backend.SerializeObject;
using System;
using System.Collections.Generic;

namespace RaldaVio.Backend.User
{
	[Serializable]
	public class DorranixUserDTO : ILogObject
	{
		public string Id { get; set; }
		public long LongId { get; set; }
		public string Token { get; set; }
		public string UserName { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string ProfileImageUrl { get; set; }
		public string NickName { get; set; }
		public string OpenSeaWallet { get; set; }
		public string ModelAvatarUrl { get; set; }
		public string SolanaWallet { get; set; }
		public Vector3DTO LastPositionInVR { get; set; }
		public LastLocationDTO LastLocation { get; set; }

		public string GetUserIdFromToken()
			=> GetDecodedToken()?.nameid;

		public string GetUserNameFromToken()
			=> GetDecodedToken()?.unique_name;

		public string GetSolanaWalletFromToken()
			=> GetDecodedToken()?.solanaWallet;

		public string GetOpenSeaWalletFromToken()
			=> GetDecodedToken()?.openseaWallet;

		public DecodedToken GetDecodedToken(Dictionary<string, string> replacedChar = null)
		{
			// Takes the second dot-separated part, the JWT payload. A null Token or one without a
			// dot throws here.
			string encodedString = Token.Split('.')[1];
			
			//fix Base-64 string format
			int mod4 = encodedString.Length % 4;
			// Pads the length to a multiple of four. For example, length 10 gives mod4 2, so two
			// '=' are appended.
			if (mod4 > 0)
			{
				encodedString += new string('=', 4 - mod4);
			}

			//base-64 symbols doesn`t match to JWT token symbols
			if (replacedChar is null || replacedChar.Count <= 0)
			{
				// JWT uses base64url, so '-' and '_' are mapped back to '+' and '/'. A
				// caller-supplied map replaces this default instead of adding to it.
				replacedChar = new Dictionary<string, string>() { { "-", "+" }, { "_", "/" } };
			}

			if(replacedChar != null || replacedChar.Count > 0)
			{
				foreach(var symbol in replacedChar)
				{
					encodedString = encodedString.Replace(symbol.Key, symbol.Value);
				}
			}

			// The payload is decoded from Base64 to UTF-8 JSON and then deserialised into
			// DecodedToken.
			return SerialiseHelper.Deserialise<DecodedToken>(encodedString);
		}

		public virtual string GetLog(bool isEncode = true)
		{
			// The token is masked as "***" so it never appears in logs; an unset LastPositionInVR
			// logs as empty.
			string msg =
				$"UDC \n[\nToken[{(string.IsNullOrEmpty(Token) ? string.Empty : "***")}]" +
				$"\nLongId[{LongId.ToString()}]" +
				$"\nOpenSeaWallet[{OpenSeaWallet}]" +
				$"\nModelAvatarUrl[{ModelAvatarUrl}]" +
				$"\nLastPositionInVR[{LastPositionInVR?.ToString()}]" +
				$"\n]";

			// Encoded output can only be read back through SerialiseHelper.Decode.
			if (isEncode)
				return SerialiseHelper.Encode(msg);
			else 
				return msg;
		}
	}
}
