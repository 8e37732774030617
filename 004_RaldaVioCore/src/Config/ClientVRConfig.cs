/*
 * Bundles the voice and Photon network settings for the VR client. It logs itself as its full
 * JSON, optionally encoded.
 */
using System;
using RaldaVio.Core.Client;
using RaldaVio.Core.Config.Photon;
using RaldaVio.Core.Config.Photon.Voice;
using RaldaVio.Core.Helpers;
using RaldaVio.Core.Logger;
using RaldaVio.Core.Platform;
using Newtonsoft.Json;

namespace RaldaVio.Core.Config
{
    [Serializable]
    public class ClientVRConfig : ILogObject
    {
        public VoiceConfig VoiceOptions;
        public PUNConfig PUNOptions;

        public ClientVRConfig() { }

        public ClientVRConfig(VoiceConfig voiceConfig, PUNConfig punConfig)
        {
            VoiceOptions = voiceConfig;
            PUNOptions = punConfig;
        }

        /// <summary>
        /// Builds a fresh object from each part's defaults and leaves this instance unchanged.
        /// </summary>
        public ClientVRConfig GetDefault()
        {
            return new ClientVRConfig(voiceConfig: new VoiceConfig().GetDefault(), punConfig: new PUNConfig().GetDefault());
        }

        /// <summary>
        /// This method has no default for isEncode. Calls made through ILogObject default to true,
        /// while direct calls on this class must pass the flag.
        /// </summary>
        public string GetLog(bool isEncode)
        {
            if (isEncode)
                return SerialiseHelper.Encode(JsonConvert.SerializeObject(this));
            else
                return JsonConvert.SerializeObject(this);
        }
    }
}
