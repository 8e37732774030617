using System;
using System.Text;
using Newtonsoft.Json;
using RaldaVio.Backend.Avatar;
using RaldaVio.Backend.Bundle;
using RaldaVio.Backend.Launcher.Events;
using RaldaVio.Backend.Launcher.News;
using RaldaVio.Launcher.Models.PatchNotes;
using Xunit;

namespace RaldaVio.Tests.Launcher.News
{
	// The JSON the main page, the live map and the avatar page read, in the shapes the stand-in server serves.
	public class NewsDataTests
	{
		[Fact]
		public void NewsEventsAndPatchNotes_ReadTheServedJson()
		{
			var news = JsonConvert.DeserializeObject<NewsList>("{\"News\":[{\"Date\":\"01-02-2024\",\"Url\":\"http://127.0.0.1:5080/news/1\",\"Title\":\"T\"}]}");
			var events = JsonConvert.DeserializeObject<EventsList>("{\"Events\":[{\"ImageUrl\":\"ftp://127.0.0.1:2121/e.png\",\"PageUrl\":\"http://127.0.0.1:5080/e\"}]}");
			var rtf = "{\\rtf1 Notes}";
			var notes = JsonConvert.DeserializeObject<PatchNotesData>("{\"Version\":\"1.2.3\",\"Value\":\"" + Convert.ToBase64String(Encoding.ASCII.GetBytes(rtf)) + "\"}");

			Assert.False(news.IsEmpty);
			Assert.Equal("T", news.News[0].Title);
			Assert.Equal("ftp://127.0.0.1:2121/e.png", events.Events[0].ImageUrl);
			Assert.Equal("1.2.3", notes.Version);
			Assert.Equal(rtf, notes.GetPatchNotesData());
			Assert.True(JsonConvert.DeserializeObject<NewsList>("{}").IsEmpty);
			Assert.True(JsonConvert.DeserializeObject<EventsList>("{\"Events\":[]}").IsEmpty);
		}

		[Theory]
		[InlineData("Blockchain", AvatarType.BLOCKCHAIN)]
		[InlineData("custom", AvatarType.CUSTOM)]
		public void BundleInfo_BecomesAvatarInfoWithSameModelUrl(string typeInfo, AvatarType type)
		{
			var bundle = JsonConvert.DeserializeObject<BundleInfoDTO>(
				"{\"Id\":31,\"Name\":\"N\",\"Gender\":4,\"ContentType\":2,\"UserId\":\"u1\",\"AvatarTypeInfo\":\"" + typeInfo + "\"}");

			var info = new AvatarInfo(bundle);

			Assert.Equal(type, info.Type);
			Assert.Equal(AvatarGenderType.MALE, info.Gender);
			Assert.Equal(BundleObjectType.AVATAR, bundle.ContentType);
			Assert.Equal(bundle.GetModelAvatarUrl(), info.GetInfo());
		}

		[Fact]
		public void BundleInfo_MissingAvatarTypeIsCustom()
		{
			Assert.Equal(AvatarType.CUSTOM, new BundleInfoDTO().GetAvatarType());
		}

		[Fact]
		public void GenderAlias_TitleCasesTheName()
		{
			Assert.Equal("Female, male", (AvatarGenderType.FEMALE | AvatarGenderType.MALE).GetAvatarGenderAlias());
		}
	}
}
