// Stands in for the game client (VR and PC), a host program that is not rebuilt here. The launcher starts
// it as the config's AppToLaunch with its launch arguments, encrypted with the config's ArgumentsPass and
// ArgumentsSeed. It reads them as the game does, prints what it read and closes when Enter is pressed, so
// the launcher comes back from the tray.
using System;
using RaldaVio.Core.Arguments;
using RaldaVio.Core.Helpers;

namespace RaldaVio.GameClient
{
    public static class Program
    {
        public static void Main()
        {
            var args = ArgumentsHelper.GetArgumentsObject<VRClientArgumentObjects>();
            if (args == null)
            {
                Console.WriteLine("No launch arguments: the game starts from the launcher.");
            }
            else
            {
                Console.WriteLine($"Mode: {args.ModeType}");
                Console.WriteLine($"Sign-in: {args.SignType}");
                Console.WriteLine($"User: {args.UserDTO?.UserName}");
                if (args.VRConfig != null)
                {
                    Console.WriteLine($"VR room: {args.VRConfig.PUNOptions?.RoomOptions?.RoomName}");
                }
            }

            Console.WriteLine("Press Enter to close the game.");
            Console.ReadLine();
        }
    }
}
