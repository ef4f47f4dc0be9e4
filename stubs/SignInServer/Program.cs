// Plain stand-in for the game's sign-in and cloud-save server: command-line start.
using System;
using System.Threading;

namespace SignInServer
{
    public static class Program
    {
        /// <summary>SignInServer [--port N] [--data DIR]; defaults 18480, ./signin-data. Runs until the process is ended (SIGTERM).</summary>
        public static void Main(string[] args)
        {
            string Arg(string name, string def)
            {
                int i = Array.IndexOf(args, name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : def;
            }

            var server = new Server();
            server.Start(int.Parse(Arg("--port", "18480")), Arg("--data", "signin-data"));
            Console.WriteLine("SignInServer listening on http://127.0.0.1:" + server.Port + "/ data " + server.DataDir);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
