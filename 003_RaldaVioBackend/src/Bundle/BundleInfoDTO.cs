/*
 * Describes an uploaded bundle and its metadata. From these fields it derives the avatar type, an
 * encoded avatar string and typed extra data.
 */
using RaldaVio.Backend.Avatar;
using RaldaVio.Backend.Helpers;
using Newtonsoft.Json;
using System;

namespace RaldaVio.Backend.Bundle
{
	[Serializable]
	public class BundleInfoDTO
	{
		public int Id;
		public string Name;
		public string Description;
		public AvatarGenderType Gender;
		public BundleObjectType ContentType;
		public string PreviewContent;
		public string FileLink;
		public string UserId;
		public bool IsPublic;
		public string Author;
		public string AvatarTypeInfo;
		public string Data;
		public int Version;

		public AvatarType GetAvatarType()
		{
			// Missing AvatarTypeInfo means CUSTOM. Otherwise the upper-cased name is parsed, and
			// an unknown name throws.
			if (string.IsNullOrEmpty(AvatarTypeInfo))
				return AvatarType.CUSTOM;
			return (AvatarType)Enum.Parse(typeof(AvatarType), AvatarTypeInfo.ToUpper());
		}

		public string GetModelAvatarUrl()
		{
			// Builds the same Base64 type|id|userId string as AvatarInfo.GetInfo, so
			// AvatarInfo.Parse can read it back.
			return SerialiseHelper.Serialise(((int)GetAvatarType()).ToString() + '|' + Id.ToString() + '|' + UserId);
		}

		public T GetAdditionalData<T>()
			where T: class
		{
			// Data holds JSON. Empty Data gives null rather than a default object.
			if(string.IsNullOrEmpty(Data))
				return null;

			return JsonConvert.DeserializeObject<T>(Data);
		}
	}
}
