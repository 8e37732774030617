/*
 * Describes an avatar by type, id and owning user, and converts it to and from a Base64 string of
 * the form type|id|userId. GetInfo produces that string. Parse reads it back and also accepts
 * plain pipe-separated text. The BundleInfoDTO constructor copies the fields from a bundle record.
 */
using System;
using RaldaVio.Backend.Bundle;
using RaldaVio.Backend.Helpers;
using System.Security.Cryptography;

namespace RaldaVio.Backend.Avatar
{
	public class AvatarInfo
	{
		public AvatarType Type;
		public AvatarGenderType Gender;
		public int Id;
		public string UserId;
		public string Name;
		public string Description;

		public AvatarInfo()
		{

		}

		public AvatarInfo(BundleInfoDTO item)
		{
			Id = item.Id;
			UserId = item.UserId;
			Name = item.Name;
			Description = item.Description;
			// The type name is upper-cased before parsing, so "custom" maps to CUSTOM. A null or
			// unknown name throws.
			Type = (AvatarType)Enum.Parse(typeof(AvatarType), item.AvatarTypeInfo.ToUpper());
			Gender = item.Gender;
		}

		public AvatarInfo Parse(string info)
		{
			// Empty input falls back to the DORRANIX avatar with Id 4.
			if (string.IsNullOrEmpty(info))
			{
				Type = AvatarType.DORRANIX;
				Id = 4;
				return this;
			}

			try
			{
				// Plain text that already contains a pipe is read directly, and only the type and
				// id are taken.
				if (info.Contains("|"))
				{
					var arr = info?.Split('|');

					if (arr == null || arr.Length == 0)
						return this;

					Type = (AvatarType)int.Parse(arr[0]);
					Id = int.Parse(arr[1]);
					return this;
				}

				// Otherwise the text is treated as GetInfo output. A malformed part is caught and
				// logged, and any fields set before the failure keep their new values.
				var data = SerialiseHelper.Deserialise(info)?.Split('|');

				if (data == null || data.Length == 0)
					return this;

				Type = (AvatarType)int.Parse(data[0]);
				Id = int.Parse(data[1]);
				UserId = data[2];
			}
			catch (Exception exc)
			{
				Console.WriteLine($"Can`t serialise AvatarInfoObject [{info}]\n{exc}");
			}

			return this;
		}

		public string Log()
		{
			return $"Generated avatar info {Id} {Type} {Gender} {UserId}";
		}

		public string GetInfo()
			=> SerialiseHelper.Serialise(((int)Type).ToString() + "|" + Id.ToString() + "|" + UserId);
	}
}
