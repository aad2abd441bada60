/*
 * Starts the API server at the URL in the url app setting, blocks until Ctrl+C or the end of
 * standard input, then stops the server.
 */
using System;
using System.Configuration;
using System.Threading;
using BusinessLogic;

namespace Console4WebAPI
{
    class Program
    {
        static void Main(string[] args)
        {
            string url = ConfigurationManager.AppSettings["url"];
            OblazoApiHelper.StartServer(url);
            Console.WriteLine("API is hosted at " + url);

            var stop = new ManualResetEvent(false);
            // Setting Cancel keeps the process alive, so Main still reaches StopServer.
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
            stop.WaitOne();

            OblazoApiHelper.StopServer();
        }
    }
}
