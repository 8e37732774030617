using System;
using System.Text;
using Newtonsoft.Json;
using RaldaVio.Backend.Avatar;
using RaldaVio.Backend.Blockchain;
using RaldaVio.Backend.Bundle.Worlds;
using RaldaVio.Backend.ExceptionDetail;
using RaldaVio.Backend.Helpers;
using RaldaVio.Backend.Launcher.Feedback;
using RaldaVio.Backend.Launcher.Login;
using RaldaVio.Backend.User;
using Xunit;

namespace RaldaVio.Tests.Core
{
	public class BackendModelTests
	{
		private const long MB = 1024 * 1024;

		[Fact]
		public void AvatarInfo_GetInfoThenParse_RoundTrips()
		{
			var info = new AvatarInfo { Type = AvatarType.BLOCKCHAIN, Id = 17, UserId = "user-9" }.GetInfo();

			var parsed = new AvatarInfo().Parse(info);

			Assert.Equal(AvatarType.BLOCKCHAIN, parsed.Type);
			Assert.Equal(17, parsed.Id);
			Assert.Equal("user-9", parsed.UserId);
		}

		[Theory]
		[InlineData("1|23", AvatarType.CUSTOM, 23)]
		[InlineData(null, AvatarType.DORRANIX, 4)]
		public void AvatarInfo_Parse_RawFormAndEmptyDefault(string info, AvatarType type, int id)
		{
			var parsed = new AvatarInfo { Type = AvatarType.BLOCKCHAIN, Id = 99 }.Parse(info);

			Assert.Equal(type, parsed.Type);
			Assert.Equal(id, parsed.Id);
		}

		[Theory]
		[InlineData(75 * MB, EthereumWorldType.S)]
		[InlineData(75 * MB + 1, EthereumWorldType.S_FE)]
		[InlineData(300 * MB, EthereumWorldType.M_FE)]
		[InlineData(750 * MB, EthereumWorldType.XL_FE)]
		[InlineData(750 * MB + 1, EthereumWorldType.MORE_MAX)]
		[InlineData(0, EthereumWorldType.NONE)]
		public void LengthToSize_PicksSmallestTierThatFits(long length, EthereumWorldType expected)
		{
			Assert.Equal(expected, WorldSizeTypeHelper.LengthToSize(length));
		}

		[Theory]
		[InlineData(BlockchainType.Ethereum, 75, BaseWorldType.S)]
		[InlineData(BlockchainType.Solana, 250, BaseWorldType.M_FE)]
		[InlineData(BlockchainType.FTX, 100, BaseWorldType.S_FE)]
		[InlineData(BlockchainType.Solana, 1, BaseWorldType.NONE)]
		[InlineData((BlockchainType)9, 75, BaseWorldType.NONE)]
		public void ConvertToBase_MapsEachBlockchainByTierName(BlockchainType chain, int size, BaseWorldType expected)
		{
			Assert.Equal(expected, WorldSizeTypeHelper.ConvertToBase(chain, size));
		}

		[Theory]
		[InlineData(0, "c", "e", "b", 412)]
		[InlineData(1, "", "e", "b", 400)]
		[InlineData(5, "c", "e", "b", 0)]
		public void FeedbackModel_Validate(int assessment, string category, string email, string body, int status)
		{
			var model = new FeedbackModel { Assessment = assessment, Category = category, Email = email, BodyOfFeedback = body };

			var ex = Record.Exception(model.Validate);

			Assert.Equal(status, (ex as ProblemDetailException)?.Status ?? (ex == null ? 0 : -1));
		}

		[Theory]
		[InlineData("old", "new", 0)]
		[InlineData("same", "same", 412)]
		[InlineData(null, null, 412)]
		public void ChangePassDTO_Validate_RejectsUnchangedPassword(string oldPass, string newPass, int status)
		{
			var ex = Record.Exception(new ChangePassDTO(oldPass, newPass).Validate);

			Assert.Equal(status, (ex as ProblemDetailException)?.Status ?? (ex == null ? 0 : -1));
		}

		[Theory]
		[InlineData("a??>")]   // '/' in base64, one '=' of padding
		[InlineData("user~?")] // '/' in base64, two '=' of padding
		[InlineData("x>>?~")]  // '+' in base64, no padding
		public void GetDecodedToken_ReadsUrlSafeUnpaddedPayload(string name)
		{
			var json = JsonConvert.SerializeObject(new { nameid = "42", unique_name = name, solanaWallet = "So1", openseaWallet = "0xAb", exp = 99 });
			var payload = Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
			var user = new DorranixUserDTO { Token = "eyJhbGciOiJIUzI1NiJ9." + payload + ".sig" };

			var token = user.GetDecodedToken();

			Assert.Equal("42", token.nameid);
			Assert.Equal(name, token.unique_name);
			Assert.Equal(99, token.exp);
			Assert.Equal(name, user.GetUserNameFromToken());
			Assert.Equal("So1", user.GetSolanaWalletFromToken());
			Assert.Equal("0xAb", user.GetOpenSeaWalletFromToken());
		}

		[Fact]
		public void DorranixUserDTO_GetLog_MasksTokenAndTakesAnUnsetPosition()
		{
			var log = new DorranixUserDTO { Token = "secret", LongId = 7 }.GetLog(false);

			Assert.Contains("Token[***]", log);
			Assert.DoesNotContain("secret", log);
			Assert.Contains("LastPositionInVR[]", log);
		}
	}
}
