using System;
using System.Collections.Generic;
using System.Linq;
using RaldaVio.Backend.Achievements;
using RaldaVio.Backend.Login;
using RaldaVio.Backend.User;
using RaldaVio.Core.Arguments;
using RaldaVio.Core.Client;
using RaldaVio.Core.Config;
using RaldaVio.Core.Helpers;
using Xunit;

namespace RaldaVio.Tests.Core
{
	public class LaunchArgumentsTests
	{
		private const string Pass = "p4ss";
		private const string Seed = "s33d";

		private static Dictionary<string, string> BuildArgs(ClientVRConfig vrConfig)
		{
			var achievements = new AchievementsDTO();
			achievements.SetAchievementValue(AchievementType.WORLDS, 3);
			var user = new DorranixUserDTO { Id = "u1", Token = "tok", NickName = "Nick" };
			var api = new APIConfig { IdentityBaseURL = "http://localhost/", IdentityAPI = "id", OpenSeaAPI = new OpenSeaAPIConfig { API = "os" } };

			var line = ArgumentsHelper.GetArguments(Pass, Seed, SignInType.DORRANIX_USER, LaunchModeType.MODE_VR, achievements, user, api, vrConfig);

			// Each key starts its own space-separated token, as the client reads them.
			return line.Split(' ').ToDictionary(t => t.Substring(0, t.IndexOf(':') + 1), t => t.Substring(t.IndexOf(':') + 1));
		}

		[Fact]
		public void GetArguments_EncryptsEverythingTheClientNeeds()
		{
			var args = BuildArgs(new ClientVRConfig().GetDefault());

			Assert.Equal(new[] { "-args:", "-args_seed:", "-args_pass:" }, args.Keys);
			Assert.Equal(Seed, args["-args_seed:"]);
			Assert.Equal(Pass, args["-args_pass:"]);

			var obj = CryptoHelper.Decrypt<VRClientArgumentObjects>(args["-args:"], args["-args_pass:"], args["-args_seed:"]);
			Assert.Equal(SignInType.DORRANIX_USER, obj.SignType);
			Assert.Equal(LaunchModeType.MODE_VR, obj.ModeType);
			Assert.Equal("Nick", obj.UserDTO.NickName);
			Assert.Equal("tok", obj.UserDTO.Token);
			Assert.Equal(3, obj.UserAchievements.UserAchievements[AchievementType.WORLDS]);
			Assert.Equal("http://localhost/id", obj.API.GetIdentityAPI());
			Assert.Equal("os", obj.API.OpenSeaAPI.API);
			Assert.Equal(85000, obj.VRConfig.VoiceOptions.VoiceBitrate);
			Assert.Equal("eu", obj.VRConfig.PUNOptions.Region);
		}

		[Fact]
		public void GetArguments_WithoutVRConfig_LeavesItOut()
		{
			var args = BuildArgs(null);

			var obj = CryptoHelper.Decrypt<VRClientArgumentObjects>(args["-args:"], Pass, Seed);
			Assert.Null(obj.VRConfig);
			Assert.Equal("Nick", obj.UserDTO.NickName);
		}

		[Fact]
		public void Decrypt_WithWrongPassword_Fails()
		{
			var args = BuildArgs(null);

			Assert.ThrowsAny<Exception>(() => CryptoHelper.Decrypt<VRClientArgumentObjects>(args["-args:"], "wrong", Seed));
		}
	}
}
