/*
 * Guest sign-in data, holding only a user name.
 */
using System;

namespace RaldaVio.Backend.User
{
	[Serializable]
	public class GuestUserDTO
	{
		public string UserName { get; set; }
	}
}
