// Stand-in for the mail providers' SMTP servers (Gmail's and Yahoo's, used by
// Utility.SendEmailGmail and SendEmailYahoo), which are not served here: a small SMTP server on
// 127.0.0.1 with STARTTLS (a certificate for 127.0.0.1 made at start, with a subject of its own so that a
// trust store keeps it beside those of other starts; its thumbprint is printed;
// openssl.cnf beside it lets in the TLS 1.0 that Mono's SmtpClient speaks) and AUTH LOGIN/PLAIN.
// Each message it accepts is kept, as sent with its attachments, as <folder>/<time>.eml. With --certificate
// it writes its certificate (PEM) to FILE, for a client machine to add to its trusted certificates.
// Usage: Smtp --port N [--folder DIR] [--certificate FILE]
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Smtp
{
    public static class Program
    {
        private static string folder = "Mail";
        private static X509Certificate2 certificate;

        public static int Main(string[] args)
        {
            int port = 0;
            string certificateFile = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else if (args[i] == "--folder" && i + 1 < args.Length) folder = args[++i];
                else if (args[i] == "--certificate" && i + 1 < args.Length) certificateFile = args[++i];
                else port = -1;
            }
            if (port <= 0)
            {
                Console.Error.WriteLine("usage: Smtp --port N [--folder DIR] [--certificate FILE]");
                return 2;
            }
            folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(folder);
            setenv("OPENSSL_CONF", Path.Combine(AppContext.BaseDirectory, "openssl.cnf"), 1);
            using (var rsa = RSA.Create(2048))
            {
                // The certificate is self-signed and newly made at each start, so a client accepts
                // it only after it is added to the client's trusted certificates. The providers'
                // servers present certificates from a public authority instead.
                var request = new CertificateRequest("CN=127.0.0.1, OU=" + Guid.NewGuid().ToString("N"), rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var names = new SubjectAlternativeNameBuilder();
                names.AddIpAddress(IPAddress.Loopback);
                request.CertificateExtensions.Add(names.Build());
                using (var made = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1)))
                    certificate = X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
            }
            if (certificateFile != null) File.WriteAllText(certificateFile, certificate.ExportCertificatePem() + "\n");
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Smtp listening on 127.0.0.1:" + port + ", keeping messages in " + folder + ", certificate " + certificate.Thumbprint);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Session(client)) { IsBackground = true }.Start();
            }
        }

        private static void Session(TcpClient client)
        {
            using (client)
            {
                Stream stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.Latin1);
                var writer = new StreamWriter(stream, Encoding.Latin1) { AutoFlush = true, NewLine = "\r\n" };
                bool secure = false, authenticated = false;
                string from = null, to = null;
                try
                {
                    writer.WriteLine("220 127.0.0.1 ESMTP ready");
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string verb = line.Split(' ')[0].ToUpperInvariant();
                        if (verb == "EHLO")
                            writer.Write("250-127.0.0.1\r\n250-8BITMIME\r\n" + (secure ? "" : "250-STARTTLS\r\n") + "250 AUTH LOGIN PLAIN\r\n");
                        else if (verb == "HELO" || verb == "NOOP") writer.WriteLine("250 OK");
                        else if (verb == "STARTTLS" && !secure)
                        {
                            writer.WriteLine("220 Ready to start TLS");
                            var ssl = new SslStream(stream);
                            ssl.AuthenticateAsServer(certificate);
                            stream = ssl;
                            reader = new StreamReader(stream, Encoding.Latin1);
                            writer = new StreamWriter(stream, Encoding.Latin1) { AutoFlush = true, NewLine = "\r\n" };
                            secure = true;
                            authenticated = false;
                            from = to = null;
                        }
                        else if (verb == "AUTH")
                        {
                            string[] parts = line.Split(' ');
                            string mechanism = parts.Length > 1 ? parts[1].ToUpperInvariant() : "";
                            if (mechanism == "LOGIN")
                            {
                                writer.WriteLine("334 VXNlcm5hbWU6");
                                string user = Decode(parts.Length > 2 ? parts[2] : reader.ReadLine());
                                writer.WriteLine("334 UGFzc3dvcmQ6");
                                string password = Decode(reader.ReadLine());
                                // Any non-empty user name and password is accepted, because no
                                // credentials are checked. The providers reject wrong ones with
                                // 535.
                                authenticated = user != "" && password != "";
                            }
                            else if (mechanism == "PLAIN")
                            {
                                if (parts.Length < 3) writer.WriteLine("334 ");
                                string[] plain = Decode(parts.Length > 2 ? parts[2] : reader.ReadLine()).Split('\0');
                                // As with LOGIN, any non-empty user and password pass; the
                                // authorization identity in the first field is not looked at.
                                authenticated = plain.Length == 3 && plain[1] != "" && plain[2] != "";
                            }
                            writer.WriteLine(authenticated ? "235 2.7.0 Authentication successful" : "535 5.7.8 Authentication failed");
                        }
                        else if (verb == "MAIL")
                        {
                            if (!authenticated) { writer.WriteLine("530 5.7.0 Authentication required"); continue; }
                            from = line.Substring(line.IndexOf(':') + 1).Trim();
                            to = null;
                            writer.WriteLine("250 OK");
                        }
                        else if (verb == "RCPT")
                        {
                            if (from == null) { writer.WriteLine("503 MAIL first"); continue; }
                            to = (to == null ? "" : to + ", ") + line.Substring(line.IndexOf(':') + 1).Trim();
                            writer.WriteLine("250 OK");
                        }
                        else if (verb == "DATA")
                        {
                            if (to == null) { writer.WriteLine("503 RCPT first"); continue; }
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            var message = new StringBuilder();
                            while ((line = reader.ReadLine()) != null && line != ".")
                                message.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
                            string path = Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fffffff") + ".eml");
                            // The message is only written to a file. Nothing is relayed or
                            // delivered to the addresses given in RCPT.
                            File.WriteAllText(path, message.ToString(), Encoding.Latin1);
                            writer.WriteLine("250 2.0.0 OK kept as " + Path.GetFileName(path));
                            from = to = null;
                        }
                        else if (verb == "RSET") { from = to = null; writer.WriteLine("250 OK"); }
                        else if (verb == "QUIT") { writer.WriteLine("221 Bye"); break; }
                        else writer.WriteLine("502 Command not implemented");
                    }
                }
                catch (Exception e) when (e is IOException || e is System.Security.Authentication.AuthenticationException)
                {
                }
            }
        }

        [DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        private static string Decode(string base64)
        {
            try { return Encoding.UTF8.GetString(Convert.FromBase64String(base64 ?? "")); }
            catch (FormatException) { return ""; }
        }
    }
}
