using System;
using RaldaVio.Backend.Login;
using RaldaVio.Backend.User;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Launcher.Models.WebRequestClient;
using Xunit;

namespace RaldaVio.Tests.Launcher.Accounts
{
	public class AccountTests
	{
		[Fact]
		public void UserConfig_UserSignInThenSignOut()
		{
			var config = UserConfig.Instance = new UserConfig();
			int loggedOut = 0;
			Action onLoggedOut = () => loggedOut++;
			UserConfig.OnLoggedOut += onLoggedOut;
			try
			{
				config.DorranixUserLogIn(new DorranixUserDTO { Token = "a.b.c", UserName = "neo", ModelAvatarUrl = "1|7" }, false);

				Assert.True(UserConfig.IsUserLoggedIn);
				Assert.True(config.UserSignInAs(SignInType.DORRANIX_USER));
				Assert.Equal("a.b.c", UserConfig.Token);
				Assert.Equal(7, config.GetSelectedAvatarInfo.Id);

				config.UserLogOut();

				Assert.False(UserConfig.IsUserLoggedIn);
				Assert.Equal(SignInType.NONE, UserConfig.GetSignInType);
				Assert.Equal("", UserConfig.Token);
				Assert.Equal(1, loggedOut);
			}
			finally
			{
				UserConfig.OnLoggedOut -= onLoggedOut;
			}
		}

		[Fact]
		public void UserConfig_GuestSignIn_IsSignedInAndRaisesLoggedIn()
		{
			var config = UserConfig.Instance = new UserConfig();
			int loggedIn = 0;
			Action onLoggedIn = () => loggedIn++;
			UserConfig.OnLoggedIn += onLoggedIn;
			try
			{
				config.GuestUserLogIn(new GuestUserDTO { UserName = "guest-1" });

				Assert.True(UserConfig.IsUserLoggedIn);
				Assert.True(config.UserSignInAs(SignInType.DORRANIX_GUEST));
				Assert.Equal("guest-1", config.GetUserName);
				Assert.Null(config.GetUserInfo);
				Assert.Equal(1, loggedIn);
			}
			finally
			{
				UserConfig.OnLoggedIn -= onLoggedIn;
			}
		}

		[Fact]
		public void ResponseError_Read_ProblemDetailBodyOrHttpStatus()
		{
			var problem = ResponseError.Read(400, "Bad Request", "{\"Status\":412,\"Title\":\"Passwords are same\",\"Description\":\"Choose another\"}");
			var plain = ResponseError.Read(502, "Bad Gateway", "<html>proxy</html>");

			Assert.Equal(412, problem.Status);
			Assert.Equal("Choose another", problem.GetMessage());
			Assert.Equal(502, plain.Status);
			Assert.Equal("502 Bad Gateway", plain.GetDescription());
		}
	}
}
