/*
 * Holds voice transmission settings: bitrate, update interval, frame duration, sampling rate and
 * three delay limits, with a preset default.
 */
using System;

namespace RaldaVio.Core.Config.Photon.Voice
{
    [Serializable]
    public class VoiceConfig
    {
        public int VoiceBitrate;
        public int UpdateInterval;
        public FrameDurationType FrameDuration;
        public SamplingRateType SamplingRate;

        public int MinDelaySoft;
        public int MaxDelaySoft;
        public int MaxDelayHard;

        public VoiceConfig() { }

        public VoiceConfig(int voiceBitrate, int updateInterval, FrameDurationType frameDuration, SamplingRateType samplingRate, int minDelaySoft, int maxDelaySoft, int maxDelayHard)
        {
            VoiceBitrate = voiceBitrate;
            UpdateInterval = updateInterval;
            FrameDuration = frameDuration;
            SamplingRate = samplingRate;
            MinDelaySoft = minDelaySoft;
            MaxDelaySoft = maxDelaySoft;
            MaxDelayHard = maxDelayHard;
        }

        /// <summary>
        /// The default frame is 20 ms at 48000 Hz. The soft delay window runs from 200 to 400, and
        /// the hard limit equals the soft maximum.
        /// </summary>
        public VoiceConfig GetDefault()
        {
            return new VoiceConfig(
                voiceBitrate: 85000,
                updateInterval: 50,
                frameDuration: FrameDurationType.Frame20ms,
                samplingRate: SamplingRateType.Sampling48000,
                minDelaySoft: 200,
                maxDelaySoft: 400,
                maxDelayHard: 400);
        }
    }

    /// <summary>
    /// Each value is the frame length in microseconds as its name states it, e.g. Frame2dot5ms =
    /// 2500, so a cast to int gives microseconds.
    /// </summary>
    [Serializable]
    public enum FrameDurationType : int
    {
        Frame2dot5ms = 2500,
        Frame5ms = 5000,
        Frame10ms = 10000,
        Frame20ms = 20000,
        Frame40ms = 40000,
        Frame60ms = 60000,
    }

    /// <summary>
    /// Each value is the sampling rate in hertz, so the enum casts straight to an int rate.
    /// </summary>
    [Serializable]
    public enum SamplingRateType : int
    {
        Sampling08000 = 8000,
        Sampling12000 = 12000,
        Sampling16000 = 16000,
        Sampling24000 = 24000,
        Sampling48000 = 48000
    }
}
