/*
 * Carries a version label and patch-note bytes; GetPatchNotesData decodes them as ASCII, so any
 * byte above 127 becomes '?'.
 */
using System;
using System.Text;

namespace RaldaVio.Launcher.Models.PatchNotes
{
    [Serializable]
    public class PatchNotesData
    {
        public string Version
        {
            get;
            set;
        }

        public byte[] Value
        {
            get;
            set;
        }

        public string GetPatchNotesData()
        {
            return Encoding.ASCII.GetString(Value);
        }
    }
}
