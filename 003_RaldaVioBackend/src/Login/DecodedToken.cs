/*
 * JWT payload fields read by DorranixUserDTO.GetDecodedToken. The field names match the JSON claim
 * names.
 */
using System;

namespace RaldaVio.Backend.Login
{
	[Serializable]
	public class DecodedToken
	{
		public string nameid;
		public string unique_name;
		public string solanaWallet;
		public string openseaWallet;
		public int nbf;
		public int exp;
		public int iat;
	}
}
