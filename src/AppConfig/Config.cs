/*
 * Static settings: a debug flag, version string, server address and port, CDN address and a frame
 * rate.
 */
using UnityEngine;

namespace AppConfig
{
    public static class Config
    {
        public static bool isDebug = false;

        public static string version = "0.0.0.2";

        public static string Url = "wss://game.example";
        public static int Port = 3654;
        public static string CDNUrl = "http://cdn.example/bwc";

        public static int Fps = 30;
    }
}
