/*
 * Holds the signed-in user's data behind a static Instance and exposes it with login checks.
 * Static members report whether anyone is signed in and how, and the instance getters return "" or
 * null instead of data when no one is. The log-in and log-out methods replace or clear
 * SignInUserInfo and raise the static events.
 */
using RaldaVio.Backend.Avatar;
using RaldaVio.Backend.Login;
using RaldaVio.Backend.User;
using System;

namespace RaldaVio.Launcher.Models.User
{
    public class UserConfig
    {
        public static Action OnLoggedIn;
        public static Action OnLoggedOut;
        public static UserConfig Instance { get; set; }

        public SignedUserInfo SignInUserInfo { get; set; }

        public static bool IsEmpty => Instance == null || Instance.SignInUserInfo == null;
        /// <summary>
        /// Needs an Instance, its SignInUserInfo, and that info not being empty. The getters below
        /// test this static state, not the object they are called on.
        /// </summary>
        public static bool IsUserLoggedIn => !IsEmpty && !Instance.SignInUserInfo.IsEmpty;

        public static SignInType GetSignInType => IsEmpty ? SignInType.NONE : Instance.SignInUserInfo.TypeSignIn;
        public static string Token => !IsUserLoggedIn ? "" : Instance.SignInUserInfo?.Token;

        public bool IsConnectedMetaMask => !string.IsNullOrEmpty(GetOpenSeaWallet);

        public string GetOpenSeaWallet => !IsUserLoggedIn ? "" : SignInUserInfo?.OpenSeaWallet;
        public string GetNickName => !IsUserLoggedIn ? "" : SignInUserInfo?.NickName;
        public string GetUserName => !IsUserLoggedIn ? "" : SignInUserInfo?.UserName;
        public string GetFirstName => !IsUserLoggedIn ? "" : SignInUserInfo?.FirstName;
        public string GetLastName => !IsUserLoggedIn ? "" : SignInUserInfo?.LastName;
        /// <summary>
        /// Backslashes are URL-encoded as "%5C".
        /// </summary>
        public string GetProfileImageUrl => !IsUserLoggedIn ? "" : SignInUserInfo?.ProfileImageUrl?.Replace("\\", "%5C");
        public RaldaVio.Backend.SerializeObject.Vector3DTO LastPositionInVR
        {
            // When no one is logged in, this yields a new default vector rather than null.
            get => !IsUserLoggedIn ? new RaldaVio.Backend.SerializeObject.Vector3DTO() : SignInUserInfo?.LastPositionInVR;
            set
            {
                if (!IsUserLoggedIn) return;

                SignInUserInfo.LastPositionInVR = value;
            }
        }

        public DorranixUserDTO GetUserInfo => !IsUserLoggedIn ? null : SignInUserInfo?.UserInfo;
        /// <summary>
        /// Parses the stored avatar string on every read, returning a new object each time.
        /// </summary>
        public AvatarInfo GetSelectedAvatarInfo => !IsUserLoggedIn ? null : new AvatarInfo().Parse(SignInUserInfo?.AvatarInfo);

        public string SetModelAvatarUrl
        {
            set
            {
                if (!IsUserLoggedIn) return;

                SignInUserInfo.AvatarInfo = value;
            }
        }

        public void DorranixUserLogIn(DorranixUserDTO userDTO, bool isSendEvent = true)
        {
            // With isSendEvent set to false, the user is replaced without raising OnLoggedIn.
            SignInUserInfo = new SignedUserInfo(SignInType.DORRANIX_USER, userDTO);

            if (isSendEvent)
            {
                OnLoggedIn?.Invoke();
            }
        }

        public void GuestUserLogIn(GuestUserDTO userDTO)
        {
            SignInUserInfo = new SignedUserInfo(SignInType.DORRANIX_GUEST, userDTO);
            OnLoggedIn?.Invoke();
        }

        public void UserLogOut(bool isSendEvent = true)
        {
            // Clears the info rather than dropping it, so IsEmpty stays false and IsUserLoggedIn
            // then depends on SignedUserInfo.IsEmpty.
            SignInUserInfo?.Clear();
            if (isSendEvent)
            {
                OnLoggedOut?.Invoke();
            }
        }

        public bool UserSignInAs(SignInType signInType)
        {
            return GetSignInType == signInType;
        }
    }
}
