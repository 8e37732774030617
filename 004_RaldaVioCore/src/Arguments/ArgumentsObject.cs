/*
 * Carries the launch data that ArgumentsHelper encrypts into a client's command line: sign-in
 * type, launch mode, user data, achievements and API settings, with a VR subclass that adds the VR
 * config. Both types also render that data as a log line, which can be passed through
 * SerialiseHelper.Encode.
 */
using System;
using Newtonsoft.Json;
using RaldaVio.Backend.Achievements;
using RaldaVio.Backend.Login;
using RaldaVio.Backend.User;
using RaldaVio.Core.Arguments;
using RaldaVio.Core.Client;
using RaldaVio.Core.Config;
using RaldaVio.Core.Helpers;
using RaldaVio.Core.Logger;

namespace RaldaVio.Core.Arguments
{
    [Serializable]
    public class ArgumentsObject : ILogObject
    {
        public SignInType SignType;
        public LaunchModeType ModeType;
        public DorranixUserDTO UserDTO;

        public AchievementsDTO UserAchievements;
        public APIConfig API { get; set; }

        /// <summary>
        /// Nested GetLog calls get the same flag, so with isEncode true their already encoded text
        /// is encoded again as part of the whole line. Null parts print as empty.
        /// </summary>
        public virtual string GetLog(bool isEncode = true)
        {
            var log = $"SignType : {SignType}" +
                $"\nLaunchModeType : {ModeType}" +
                $"\n{UserDTO?.GetLog(isEncode)}" +
                $"\nUA : {UserAchievements?.GetLog(isEncode)}" +
                $"\n{API?.GetLog(isEncode)}";

            return isEncode ? SerialiseHelper.Encode(log) : log;
        }
    }

    [Serializable]
    public class VRClientArgumentObjects : ArgumentsObject
    {
        public ClientVRConfig VRConfig;

        /// <summary>
        /// VRConfig is dereferenced without a null check, so it must be set before logging.
        /// </summary>
        public override string GetLog(bool isEncode = true)
        {
            return $"VRConfig : {VRConfig.GetLog(isEncode)}" + "\n" + base.GetLog(isEncode);
        }
    }
}
