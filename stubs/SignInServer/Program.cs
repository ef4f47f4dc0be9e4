// Plain stand-in for the game's sign-in and cloud-save server: command-line start.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace SignInServer
{
    public static class Program
    {
        /// <summary>
        /// SignInServer [--port N] [--data DIR] [--upload-interval SECONDS]; env SIGNIN_PORT, SIGNIN_DATA,
        /// SIGNIN_UPLOAD_INTERVAL; defaults 18480, ./signin-data, 3600. Runs until SIGTERM/SIGINT, or until
        /// standard input closes when it is a pipe (a parent process that goes away takes the server with it).
        /// </summary>
        public static int Main(string[] args)
        {
            string Arg(string name, string env, string def)
            {
                int i = Array.IndexOf(args, name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(env) ?? def;
            }

            var server = new Server { UploadInterval = TimeSpan.FromSeconds(double.Parse(Arg("--upload-interval", "SIGNIN_UPLOAD_INTERVAL", "3600"), System.Globalization.CultureInfo.InvariantCulture)) };
            server.Start(int.Parse(Arg("--port", "SIGNIN_PORT", "18480")), Arg("--data", "SIGNIN_DATA", "signin-data"));
            Console.WriteLine("SignInServer listening on http://127.0.0.1:" + server.Port + "/ data " + server.DataDir);

            var done = new ManualResetEventSlim();
            Action<PosixSignalContext> stop = c => { c.Cancel = true; done.Set(); };
            using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, stop);
            using var intr = PosixSignalRegistration.Create(PosixSignal.SIGINT, stop);
            if (Console.IsInputRedirected && (new FileInfo("/proc/self/fd/0").LinkTarget ?? "").StartsWith("pipe:"))
                new Thread(() => { while (Console.In.Read() >= 0) { } done.Set(); }) { IsBackground = true }.Start();
            done.Wait();
            server.Stop();
            return 0;
        }
    }
}
