// Stand-in for the Gmail API client (Google.Apis.Gmail.v1), which is not served here.
// Users.Messages.Send(message, "me").Execute() keeps the message it was given: the RFC 822 text
// decoded from Raw is written as a .eml file into the folder named by the appSetting
// "GmailOutbox" (default "Mail").
using System;
using System.Configuration;
using System.IO;
using Google.Apis.Services;

namespace Google.Apis.Gmail.v1.Data
{
    public class Message
    {
        public string Id { get; set; }
        public string Raw { get; set; }
    }
}

namespace Google.Apis.Gmail.v1
{
    using Google.Apis.Gmail.v1.Data;

    public class GmailService
    {
        public static class Scope
        {
            public const string GmailSend = "https://www.googleapis.com/auth/gmail.send";
        }

        public GmailService(BaseClientService.Initializer initializer)
        {
            Users = new UsersResource();
        }

        public UsersResource Users { get; }

        public class UsersResource
        {
            public MessagesResource Messages { get; } = new MessagesResource();
        }

        public class MessagesResource
        {
            public SendRequest Send(Message body, string userId)
            {
                return new SendRequest(body);
            }
        }

        public class SendRequest
        {
            private readonly Message body;

            public SendRequest(Message body)
            {
                this.body = body;
            }

            public Message Execute()
            {
                string raw = body.Raw.Replace('-', '+').Replace('_', '/');
                raw = raw.PadRight(raw.Length + (4 - raw.Length % 4) % 4, '=');
                string folder = ConfigurationManager.AppSettings["GmailOutbox"] ?? "Mail";
                Directory.CreateDirectory(folder);
                body.Id = Guid.NewGuid().ToString("N");
                File.WriteAllBytes(Path.Combine(folder, body.Id + ".eml"), Convert.FromBase64String(raw));
                return body;
            }
        }
    }
}
