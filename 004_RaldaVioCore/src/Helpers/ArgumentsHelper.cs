/*
 * Passes launch data to a client through the command line. GetArguments fills an ArgumentsObject,
 * or its VR subclass when a VR config is given, encrypts it with CryptoHelper and appends the seed
 * and pass under their own keys. GetArgumentsObject reads those three values back from the process
 * arguments and decrypts them.
 */
using System;
using RaldaVio.Backend.Achievements;
using RaldaVio.Core.Arguments;
using RaldaVio.Core.Client;
using RaldaVio.Backend.Login;
using RaldaVio.Core.Config;
using RaldaVio.Backend.User;

namespace RaldaVio.Core.Helpers
{
    public static class ArgumentsHelper
    {
        private const string ARGS_KEY = "-args:";
        private const string SEED_KEY = "-args_seed:";
        private const string PASS_KEY = "-args_pass:";

        public static string GetLaunchArgs()
        {
            return GetLineArgsValue(ARGS_KEY);
        }

        /// <summary>
        /// Returns the first argument that contains the key, with every occurrence of the key
        /// removed, e.g. -args_seed:abc gives abc. Because -args: is not a substring of the seed or
        /// pass keys, the three keys do not collide.
        /// </summary>
        public static string GetLineArgsValue(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;

            string[] args = Environment.GetCommandLineArgs();

            for (int i = 0; i < args.Length; i++)
                if (args[i].Contains(key))
                    return args[i].Replace(key, string.Empty);

            return string.Empty;
        }

        public static T GetArgumentsObject<T>() where T : class
        {
            var argObj = GetLaunchArgs();
            var seed = GetLineArgsValue(SEED_KEY);
            var pass = GetLineArgsValue(PASS_KEY);

            // If any of the three values is missing, the result is null rather than an exception.
            // A wrong seed or pass surfaces as an exception during decryption or JSON parsing
            // instead.
            if (string.IsNullOrEmpty(argObj) || string.IsNullOrEmpty(seed) || string.IsNullOrEmpty(pass))
                return null;

            return CryptoHelper.Decrypt<T>(argObj, pass, seed);
        }

        public static string GetArguments(
            string pass,
            string seed,
            SignInType signInType,
            LaunchModeType modeType,
            AchievementsDTO userAchievements,
            DorranixUserDTO userDTO,
            APIConfig apiConfig,
            ClientVRConfig clientVRConfig = null)
        {
            // The object is serialised from its runtime type, so VRConfig is recovered only when
            // the reader asks for VRClientArgumentObjects.
            ArgumentsObject args = new ArgumentsObject();

            if (clientVRConfig != null)
                args = new VRClientArgumentObjects { VRConfig = clientVRConfig };

            args.SignType = signInType;
            args.ModeType = modeType;
            args.UserAchievements = userAchievements;
            args.UserDTO = userDTO;
            args.API = apiConfig;

            return ARGS_KEY + CryptoHelper.EncryptString(args, pass, seed) + $" {SEED_KEY}" + seed + $" {PASS_KEY}" + pass;
        }
    }
}
