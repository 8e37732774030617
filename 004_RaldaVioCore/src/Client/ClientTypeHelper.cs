/*
 * Maps a ClientType to its short folder alias as an extension method. NONE or any undefined value
 * gives an empty string.
 */
namespace RaldaVio.Core.Client
{
    public static class ClientTypeHelper
    {
        public const string VR_CLIENT_FOLDER_ALIAS = "VR";
        public const string PC_CLIENT_FOLDER_ALIAS = "2D";

        public static string GetClientFolderAlias(this ClientType clientType)
        {
            switch (clientType)
            {
                case ClientType.VR: return VR_CLIENT_FOLDER_ALIAS;
                case ClientType.PC: return PC_CLIENT_FOLDER_ALIAS;
                default: return string.Empty;
            }
        }

    }
}
