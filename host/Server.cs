// The stand-in server (stubs/Server): started once, on a free port of 127.0.0.1, with WWW_HOST_MAP
// pointing the game's host names at it.
using System;
using StandIns;

namespace RenriLia.Host
{
    public static class Server
    {
        static StandInServer server;

        public static void Start()
        {
            if (server == null)
                server = new StandInServer();
            Environment.SetEnvironmentVariable("WWW_HOST_MAP",
                "game-backend.example=127.0.0.1:" + server.Port + ";time-service.example=127.0.0.1:" + server.Port);
        }

        public static void Stop()
        {
            if (server != null)
                server.Dispose();
            server = null;
        }
    }
}
