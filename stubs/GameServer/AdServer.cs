// Stand-in of the ad boards' image server (Config.AdServerUrl, read by AdBoard), held by the game server's stand-in:
// it has no pictures, so the file it names in the folder asked for is a blank placeholder, a 1x1 PNG.
using System;

namespace GameServerStandIn
{
    static class AdServer
    {
        const string Blank = "blank.png";
        static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

        // GET /random_file.php?folder=&extensions=&board_id= -> a file of the folder, as a path from the server's root
        public static string RandomFile(string folder)
        {
            return folder + Blank;
        }

        // GET /<folder>/blank.png -> the placeholder; null for anything else
        public static byte[] Image(string path)
        {
            return path != null && path.EndsWith("/" + Blank) ? BlankPng : null;
        }
    }
}
