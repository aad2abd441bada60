// Stand-in for SQL Server, which is not served here (LocalDB can't run on this machine): a small
// server that speaks TDS 7.4 to SqlClient on 127.0.0.1 and runs the statements on SQLite, one
// SQLite file for each attached database file.
// Usage: SqlServer --port N [--log FILE]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 1433;
            string log = "SqlServer.log";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else if (args[i] == "--log" && i + 1 < args.Length) log = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: SqlServer --port N [--log FILE]");
                    return 2;
                }
            }
            Log.FilePath = Path.GetFullPath(log);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            Console.Out.Flush();
            int spid = 50;
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                int id = Interlocked.Increment(ref spid);
                new Thread(() => new TdsSession(client, id).Run()) { IsBackground = true }.Start();
            }
        }
    }

    public static class Log
    {
        public static string FilePath;
        static readonly object Gate = new object();

        public static void Write(string text)
        {
            try
            {
                lock (Gate) File.AppendAllText(FilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
            }
            catch (IOException)
            {
            }
        }
    }
}
