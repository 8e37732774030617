using RaldaVio.Backend.Login;
using RaldaVio.Backend.SerializeObject;
using RaldaVio.Backend.User;

namespace RaldaVio.Launcher.Models.User
{
    /// <summary>
    /// The signed-in account: a Dorranix user's DTO or a guest's. Empty once cleared.
    /// </summary>
    public class SignedUserInfo
    {
        private GuestUserDTO _guestInfo;

        public SignedUserInfo(SignInType typeSignIn, DorranixUserDTO userInfo)
        {
            TypeSignIn = typeSignIn;
            UserInfo = userInfo;
        }

        public SignedUserInfo(SignInType typeSignIn, GuestUserDTO guestInfo)
        {
            TypeSignIn = typeSignIn;
            _guestInfo = guestInfo;
        }

        public SignInType TypeSignIn { get; private set; }
        public DorranixUserDTO UserInfo { get; private set; }

        public bool IsEmpty => TypeSignIn == SignInType.NONE || (UserInfo == null && _guestInfo == null);

        public string Token => UserInfo?.Token;
        public string OpenSeaWallet => UserInfo?.OpenSeaWallet;
        public string NickName => UserInfo?.NickName;
        public string UserName => UserInfo != null ? UserInfo.UserName : _guestInfo?.UserName;
        public string FirstName => UserInfo?.FirstName;
        public string LastName => UserInfo?.LastName;
        public string ProfileImageUrl => UserInfo?.ProfileImageUrl;

        public Vector3DTO LastPositionInVR
        {
            get => UserInfo?.LastPositionInVR;
            set
            {
                if (UserInfo != null) UserInfo.LastPositionInVR = value;
            }
        }

        /// <summary>
        /// The DTO's ModelAvatarUrl, read by AvatarInfo.Parse.
        /// </summary>
        public string AvatarInfo
        {
            get => UserInfo?.ModelAvatarUrl;
            set
            {
                if (UserInfo != null) UserInfo.ModelAvatarUrl = value;
            }
        }

        public void Clear()
        {
            TypeSignIn = SignInType.NONE;
            UserInfo = null;
            _guestInfo = null;
        }
    }
}
