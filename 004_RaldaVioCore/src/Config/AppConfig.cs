/*
 * Top-level config that groups the launcher, API and VR settings. The getters forward to Launcher
 * and return null when Launcher is null.
 */
using System;

namespace RaldaVio.Core.Config
{
    [Serializable]
    public class AppConfig
    {
        public LauncherConfig Launcher;
        public APIConfig API;
        public ClientVRConfig VRConfig;

        public string GetPatchNotesFileUrl() { return Launcher?.GetPatchNotesFileUrl(); }
        public string GetEventsListFileUrl() { return Launcher?.GetEventsListFileUrl(); }
        public string GetNewsListFileUrl() { return Launcher?.GetNewsListFileUrl(); }

        public string GetArgumentsPass => Launcher?.ArgumentsPass;
        public string GetArgumentsSeed => Launcher?.ArgumentsSeed;
    }
}
