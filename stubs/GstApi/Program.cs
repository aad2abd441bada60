// Stand-in for the GST e-invoice and e-way bill services (the GSP's e-invoice and e-way bill API and
// the NIC e-invoice portal), which are not served here: a small HTTP server on 127.0.0.1 that answers
// the calls GSTApiController makes, in the shapes that controller sends and reads. It issues auth
// tokens, registers invoices (IRN = SHA-256 hex of seller GSTIN + financial year + document type +
// document number; acknowledgement number and date; invoice and QR text signed RS256 with a key it
// makes at start), looks invoices up by IRN, generates e-way bills (validity from the distance) and
// answers the heartbeat pings. What it registers is kept in memory for the run.
// Usage: GstApi --port N
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using QRCoder;

namespace GstApi
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else port = -1;
            }
            if (port <= 0)
            {
                Console.Error.WriteLine("usage: GstApi --port N");
                return 2;
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var service = new Service();
            Console.WriteLine("GstApi listening on http://127.0.0.1:" + port + "/");
            while (true)
            {
                var context = listener.GetContext();
                Task.Run(() => service.Handle(context));
            }
        }
    }

    public class Reply
    {
        public readonly int Code;
        public readonly string Body;

        public Reply(int code, string body)
        {
            Code = code;
            Body = body;
        }
    }

    public class Token
    {
        public string Value;
        public string Sek;
        public DateTime Expiry;
    }

    public class Registered
    {
        public string Irn;
        public string Gstin;
        public long AckNo;
        public string AckDt;
        public JsonNode Invoice;
        public JsonObject QrData;
        public string SignedInvoice;
        public string SignedQRCode;
        public EwayBill EwayBill;
    }

    public class EwayBill
    {
        public long Number;
        public DateTime Date;
        public DateTime? ValidUpto;
    }

    public class Service
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private const string EInvoiceDate = "yyyy-MM-dd HH:mm:ss";
        private const string EWayBillDate = "dd/MM/yyyy hh:mm:ss tt";

        /// <summary>
        /// The key is created fresh on each start and its public half is served nowhere, so
        /// SignedInvoice and SignedQRCode verify only against this run's key, never against the
        /// portal's published signing certificate, and a signature from an earlier run cannot be
        /// checked.
        /// </summary>
        private readonly RSA key = RSA.Create(2048);
        private readonly string keyId;
        private readonly object sync = new object();
        private readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
        private readonly Dictionary<string, Token> tokens = new Dictionary<string, Token>();
        /// <summary>
        /// Tokens, passwords, registered invoices and e-way bills exist only in these dictionaries,
        /// so a restart forgets every login and IRN, which the portal keeps; a document registered
        /// before a restart can be registered again afterwards.
        /// </summary>
        private readonly Dictionary<string, Registered> invoices = new Dictionary<string, Registered>();
        private readonly Dictionary<string, EwayBill> ewayBills = new Dictionary<string, EwayBill>();
        private long lastAck;
        private long lastEwayBill = 111000000000;

        public Service()
        {
            keyId = Hex(SHA256.HashData(key.ExportSubjectPublicKeyInfo())).Substring(0, 16);
        }

        public void Handle(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (sync) reply = Route(context.Request, body);
            }
            catch (Exception ex)
            {
                reply = new Reply(500, JsonSerializer.Serialize(new { Status = 0, ErrorDetails = new[] { new { ErrorCode = "5000", ErrorMessage = ex.Message } } }));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply.Body);
            context.Response.StatusCode = reply.Code;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private Reply Route(HttpListenerRequest request, string body)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            if (path.EndsWith("/api/heartbeat/ping")) return Ping(request);
            if (path == "/eivital/dec/v1.04/auth") return EInvoiceToken(request);
            if (path == "/ewaybillapi/dec/v1.03/auth" || path == "/v1.03/dec/auth") return EWayBillToken(request);
            if (path == "/ewaybillapi/dec/v1.03/ewayapi" || path == "/v1.03/dec/ewayapi") return EWayApi(request, body);
            if (path == "/eicore/dec/v1.03/Invoice" && request.HttpMethod == "POST") return GenerateIrn(request, body);
            const string byIrn = "/eicore/dec/v1.03/Invoice/irn/";
            if (path.StartsWith(byIrn) && request.HttpMethod == "GET") return GetByIrn(request, Uri.UnescapeDataString(path.Substring(byIrn.Length)));
            return new Reply(404, JsonSerializer.Serialize(new { Status = 0, ErrorDetails = new[] { new { ErrorCode = "404", ErrorMessage = "No such service: " + request.HttpMethod + " " + path } } }));
        }

        // ---------------- health and tokens

        private Reply Ping(HttpListenerRequest request)
        {
            bool gsp = Value(request, "aspid") != null;
            if (gsp && (Value(request, "password") == null || !ValidGstin(Value(request, "Gstin"))))
                return new Reply(401, EInvoiceError("1004", "ASP id, password and a valid GSTIN are required"));
            return new Reply(200, Json(new JsonObject
            {
                ["Status"] = 1,
                ["Data"] = new JsonObject { ["Service"] = gsp ? "GSP" : "NIC", ["Status"] = "Up", ["ServerTime"] = DateTime.Now.ToString(EInvoiceDate) },
            }));
        }

        private Reply EInvoiceToken(HttpListenerRequest request)
        {
            string gstin = Value(request, "Gstin"), user = Value(request, "user_name");
            string error = Login("EINV", request, gstin, user, Value(request, "eInvPwd"));
            if (error != null) return new Reply(401, EInvoiceError("1005", error));
            Token token = NewToken("EINV", gstin, user);
            return new Reply(200, Json(new JsonObject
            {
                ["Status"] = 1,
                ["Data"] = new JsonObject
                {
                    ["ClientId"] = Value(request, "aspid"),
                    ["UserName"] = user,
                    ["AuthToken"] = token.Value,
                    ["Sek"] = token.Sek,
                    ["TokenExpiry"] = token.Expiry.ToString(EInvoiceDate),
                },
                ["ErrorDetails"] = null,
                ["InfoDtls"] = null,
            }));
        }

        private Reply EWayBillToken(HttpListenerRequest request)
        {
            string gstin = Value(request, "gstin"), user = Value(request, "username");
            string error = Value(request, "action") != "ACCESSTOKEN" ? "Unknown action" : Login("EWB", request, gstin, user, Value(request, "ewbpwd"));
            if (error != null) return new Reply(401, EWayBillError(error));
            Token token = NewToken("EWB", gstin, user);
            return new Reply(200, Json(new JsonObject { ["status"] = "1", ["authtoken"] = token.Value, ["sek"] = token.Sek }));
        }

        /// <summary>
        /// A user's first login sets the password the later ones must give.
        /// </summary>
        private string Login(string system, HttpListenerRequest request, string gstin, string user, string password)
        {
            // Any non-blank ASP id and password pass here, whereas the provider checks them
            // against the client it registered.
            if (Value(request, "aspid") == null || Value(request, "password") == null) return "ASP id and password are required";
            if (!ValidGstin(gstin)) return "Invalid GSTIN " + gstin;
            if (user == null || password == null) return "User name and password are required";
            string login = system + "|" + gstin + "|" + user;
            if (passwords.TryGetValue(login, out string known) && known != password) return "Invalid user name or password";
            passwords[login] = password;
            return null;
        }

        private Token NewToken(string system, string gstin, string user)
        {
            var token = new Token
            {
                Value = Base64Url(RandomNumberGenerator.GetBytes(15)),
                Sek = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)),
                Expiry = DateTime.Now.AddHours(6),
            };
            tokens[system + "|" + gstin + "|" + user] = token;
            return token;
        }

        private bool ValidToken(string system, string gstin, string user, string value)
        {
            return value != null && tokens.TryGetValue(system + "|" + gstin + "|" + user, out Token token)
                && token.Value == value && token.Expiry > DateTime.Now;
        }

        // ---------------- e-invoice

        private Reply GenerateIrn(HttpListenerRequest request, string body)
        {
            string gstin = Value(request, "Gstin");
            if (Value(request, "aspid") == null || !ValidToken("EINV", gstin, Value(request, "user_name"), Value(request, "AuthToken")))
                return new Reply(200, EInvoiceError("1005", "Invalid Token"));
            JsonNode invoice;
            try { invoice = JsonNode.Parse(body); }
            catch (JsonException ex) { return new Reply(200, EInvoiceError("2000", "Invalid JSON: " + ex.Message)); }
            if (invoice == null) return new Reply(200, EInvoiceError("2000", "Invoice is missing"));

            // Far fewer checks than the portal makes: an HSN code only has to be present, states,
            // pincodes and GSTIN status are not looked up, and each total passes when it differs
            // from the sum of the items by at most 1.
            var errors = new List<string>();
            string type = Str(invoice["DocDtls"]?["Typ"]), number = Str(invoice["DocDtls"]?["No"]);
            DateTime date = DocumentDate(Str(invoice["DocDtls"]?["Dt"]), errors);
            string seller = Str(invoice["SellerDtls"]?["Gstin"]);
            if (Str(invoice["Version"]) == null) errors.Add("Version is required");
            if (Str(invoice["TranDtls"]?["SupTyp"]) == null) errors.Add("Supply type is required");
            if (type != "INV" && type != "CRN" && type != "DBN") errors.Add("Document type should be INV, CRN or DBN");
            if (number == null || !Regex.IsMatch(number, "^[a-zA-Z1-9][a-zA-Z0-9/-]{0,15}$")) errors.Add("Invalid document number " + number);
            if (seller != gstin) errors.Add("Supplier GSTIN " + seller + " is not the GSTIN of the user " + gstin);
            if (Str(invoice["TranDtls"]?["SupTyp"]) == "B2B" && !ValidGstin(Str(invoice["BuyerDtls"]?["Gstin"])))
                errors.Add("Invalid buyer GSTIN " + Str(invoice["BuyerDtls"]?["Gstin"]));
            var items = invoice["ItemList"] as JsonArray;
            if (items == null || items.Count == 0) errors.Add("Item list is required");
            else
            {
                if (items.Any(o => Str(o?["HsnCd"]) == null)) errors.Add("HSN code is required for every item");
                JsonNode val = invoice["ValDtls"];
                CheckTotal(errors, "AssVal", Num(val?["AssVal"]), items.Sum(o => Num(o?["AssAmt"])));
                CheckTotal(errors, "CgstVal", Num(val?["CgstVal"]), items.Sum(o => Num(o?["CgstAmt"])));
                CheckTotal(errors, "SgstVal", Num(val?["SgstVal"]), items.Sum(o => Num(o?["SgstAmt"])));
                CheckTotal(errors, "IgstVal", Num(val?["IgstVal"]), items.Sum(o => Num(o?["IgstAmt"])));
                CheckTotal(errors, "TotInvVal", Num(val?["TotInvVal"]), Num(val?["AssVal"]) + Num(val?["CgstVal"]) + Num(val?["SgstVal"])
                    + Num(val?["IgstVal"]) + Num(val?["CesVal"]) + Num(val?["StCesVal"]) + Num(val?["OthChrg"]) - Num(val?["Discount"]) + Num(val?["RndOffAmt"]));
            }
            if (errors.Count > 0) return new Reply(200, EInvoiceError("2000", string.Join("; ", errors)));

            string irn = Hex(SHA256.HashData(Encoding.UTF8.GetBytes(seller + FinancialYear(date) + type + number)));
            if (invoices.TryGetValue(irn, out Registered existing))
            {
                return new Reply(200, Json(new JsonObject
                {
                    ["Status"] = 0,
                    ["Data"] = null,
                    ["ErrorDetails"] = new JsonArray(new JsonObject { ["ErrorCode"] = "2150", ["ErrorMessage"] = "Duplicate IRN" }),
                    ["InfoDtls"] = new JsonArray(new JsonObject
                    {
                        ["InfCd"] = "DUPIRN",
                        ["Desc"] = new JsonObject { ["AckNo"] = existing.AckNo, ["AckDt"] = existing.AckDt, ["Irn"] = existing.Irn },
                    }),
                }));
            }

            DateTime now = DateTime.Now;
            var registered = new Registered
            {
                Irn = irn,
                Gstin = gstin,
                AckNo = long.Parse(now.ToString("yy") + "1" + (++lastAck).ToString("D12")),
                AckDt = now.ToString(EInvoiceDate),
                Invoice = invoice,
            };
            var info = new JsonArray();
            JsonNode ewb = invoice["EwbDtls"];
            if (ewb != null)
            {
                int distance = (int)Num(ewb["Distance"]);
                bool partB = Str(ewb["VehNo"]) != null;
                string error = !partB && Str(ewb["TransId"]) == null ? "Vehicle number or transporter id is required"
                    : NewEwayBill(seller, type, number, date, distance, partB, out registered.EwayBill);
                // The distance reported as pin-to-pin is the one the invoice gave, echoed back,
                // whereas the portal works it out from the two pincodes.
                info.Add(error == null
                    ? new JsonObject { ["InfCd"] = "EWBPPD", ["Desc"] = "Pin-Pin calc distance: " + distance + "KM" }
                    : new JsonObject { ["InfCd"] = "EWBERR", ["Desc"] = error });
            }
            var largest = items.OrderByDescending(o => Num(o?["AssAmt"])).First();
            registered.QrData = new JsonObject
            {
                ["SellerGstin"] = seller,
                ["BuyerGstin"] = Str(invoice["BuyerDtls"]?["Gstin"]),
                ["DocNo"] = number,
                ["DocTyp"] = type,
                ["DocDt"] = Str(invoice["DocDtls"]?["Dt"]),
                ["TotInvVal"] = Num(invoice["ValDtls"]?["TotInvVal"]),
                ["ItemCnt"] = items.Count,
                ["MainHsnCode"] = Str(largest?["HsnCd"]),
                ["Irn"] = irn,
                ["IrnDt"] = registered.AckDt,
            };
            var signed = invoice.DeepClone().AsObject();
            signed["Irn"] = irn;
            signed["AckNo"] = registered.AckNo;
            signed["AckDt"] = registered.AckDt;
            registered.SignedInvoice = Sign(Json(signed));
            registered.SignedQRCode = Sign(Json(registered.QrData));
            invoices[irn] = registered;
            return new Reply(200, Json(new JsonObject
            {
                ["Status"] = 1,
                ["Data"] = Json(Data(registered, QrSize(request))),
                ["ErrorDetails"] = null,
                ["InfoDtls"] = info.Count > 0 ? info : null,
            }));
        }

        private Reply GetByIrn(HttpListenerRequest request, string irn)
        {
            string gstin = Value(request, "Gstin");
            if (Value(request, "aspid") == null || !ValidToken("EINV", gstin, Value(request, "user_name"), Value(request, "AuthToken")))
                return new Reply(200, EInvoiceError("1005", "Invalid Token"));
            if (!invoices.TryGetValue(irn, out Registered registered) || registered.Gstin != gstin)
                return new Reply(200, EInvoiceError("2283", "IRN details are not found"));
            return new Reply(200, Json(new JsonObject { ["Status"] = 1, ["Data"] = Json(Data(registered, QrSize(request))), ["ErrorDetails"] = null, ["InfoDtls"] = null }));
        }

        private JsonObject Data(Registered registered, int qrSize)
        {
            EwayBill ewb = registered.EwayBill;
            return new JsonObject
            {
                ["AckNo"] = registered.AckNo,
                ["AckDt"] = registered.AckDt,
                ["Irn"] = registered.Irn,
                ["SignedInvoice"] = registered.SignedInvoice,
                ["SignedQRCode"] = registered.SignedQRCode,
                ["Status"] = "ACT",
                ["EwbNo"] = ewb?.Number,
                ["EwbDt"] = ewb?.Date.ToString(EInvoiceDate),
                ["EwbValidTill"] = ewb?.ValidUpto?.ToString(EInvoiceDate),
                ["Remarks"] = null,
                ["QrCodeImage"] = QrPng(registered.SignedQRCode, qrSize),
                ["ExtractedSignedInvoiceData"] = registered.Invoice.DeepClone(),
                ["ExtractedSignedQrCode"] = registered.QrData.DeepClone(),
            };
        }

        // ---------------- e-way bill

        private Reply EWayApi(HttpListenerRequest request, string body)
        {
            if (Value(request, "action") != "GENEWAYBILL") return new Reply(200, EWayBillError("Unknown action " + Value(request, "action")));
            string gstin = Value(request, "gstin");
            if (Value(request, "aspid") == null || !ValidToken("EWB", gstin, Value(request, "username"), Value(request, "authtoken")))
                return new Reply(200, EWayBillError("Invalid auth token"));
            JsonNode bill;
            try { bill = JsonNode.Parse(body); }
            catch (JsonException ex) { return new Reply(200, EWayBillError("Invalid JSON: " + ex.Message)); }
            if (bill == null) return new Reply(200, EWayBillError("E-way bill is missing"));

            // Pincodes are checked for form only and the distance is taken as given, with no
            // look-up against a pincode master as the portal makes.
            var errors = new List<string>();
            string supplyType = Str(bill["supplyType"]), type = Str(bill["docType"]), number = Str(bill["docNo"]);
            DateTime date = DocumentDate(Str(bill["docDate"]), errors);
            int distance = (int)Num(bill["transDistance"]);
            string vehicle = Str(bill["vehicleNo"]);
            if (supplyType != "O" && supplyType != "I") errors.Add("Supply type should be O or I");
            if (type == null) errors.Add("Document type is required");
            if (number == null || number.Length > 16) errors.Add("Invalid document number " + number);
            if (supplyType == "O" && Str(bill["fromGstin"]) != gstin) errors.Add("From GSTIN " + Str(bill["fromGstin"]) + " is not the GSTIN of the user " + gstin);
            if (!Regex.IsMatch(Str(bill["fromPincode"]) ?? "", "^[1-9][0-9]{5}$")) errors.Add("Invalid from pincode " + Str(bill["fromPincode"]));
            if (!Regex.IsMatch(Str(bill["toPincode"]) ?? "", "^[1-9][0-9]{5}$")) errors.Add("Invalid to pincode " + Str(bill["toPincode"]));
            if (Str(bill["transMode"]) == "1" && vehicle == null) errors.Add("Vehicle number is required for road transport");
            if (vehicle == null && Str(bill["transporterId"]) == null) errors.Add("Vehicle number or transporter id is required");
            var items = bill["itemList"] as JsonArray;
            if (items == null || items.Count == 0) errors.Add("Item list is required");
            else if (items.Any(o => Str(o?["hsnCode"]) == null)) errors.Add("HSN code is required for every item");
            if (errors.Count > 0) return new Reply(200, EWayBillError(string.Join("; ", errors)));

            string error = NewEwayBill(gstin, type, number, date, distance, vehicle != null, out EwayBill ewb);
            if (error != null) return new Reply(200, EWayBillError(error));
            string result = Json(new JsonObject
            {
                ["ewayBillNo"] = ewb.Number,
                ["ewayBillDate"] = ewb.Date.ToString(EWayBillDate, CultureInfo.InvariantCulture),
                ["validUpto"] = ewb.ValidUpto?.ToString(EWayBillDate, CultureInfo.InvariantCulture),
            });
            return new Reply(200, JsonSerializer.Serialize(result, Options));
        }

        /// <summary>
        /// One e-way bill a document. It is valid one day for every 200 km or part of it, each day
        /// ending at midnight, and only once the vehicle (Part B) is given.
        /// </summary>
        private string NewEwayBill(string gstin, string type, string number, DateTime date, int distance, bool partB, out EwayBill ewb)
        {
            ewb = null;
            if (distance <= 0 || distance > 4000) return "Distance should be between 1 and 4000 km";
            string document = gstin + "|" + type + "|" + number.ToUpperInvariant();
            if (ewayBills.TryGetValue(document, out EwayBill existing))
                return "E-way bill " + existing.Number + " is already generated for this document";
            DateTime now = DateTime.Now;
            int days = (distance + 199) / 200;
            ewb = new EwayBill
            {
                Number = ++lastEwayBill,
                Date = now,
                ValidUpto = partB ? now.Date.AddDays(days + 1).AddSeconds(-1) : (DateTime?)null,
            };
            ewayBills[document] = ewb;
            return null;
        }

        // ---------------- helpers

        private static string Value(HttpListenerRequest request, string name)
        {
            string value = request.Headers[name] ?? request.QueryString[name];
            return string.IsNullOrWhiteSpace(value) ? null : value;
        }

        private static int QrSize(HttpListenerRequest request)
        {
            return int.TryParse(Value(request, "QrCodeSize"), out int size) && size > 0 ? size : 250;
        }

        private static string Str(JsonNode node)
        {
            if (node == null) return null;
            string text = node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
            return string.IsNullOrWhiteSpace(text) ? null : text;
        }

        private static decimal Num(JsonNode node)
        {
            decimal.TryParse(Str(node), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal value);
            return value;
        }

        private static DateTime DocumentDate(string text, List<string> errors)
        {
            if (!DateTime.TryParseExact(text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                errors.Add("Invalid document date " + text);
            else if (date > DateTime.Today)
                errors.Add("Document date " + text + " is in the future");
            return date;
        }

        private static void CheckTotal(List<string> errors, string name, decimal given, decimal computed)
        {
            if (Math.Abs(given - computed) > 1) errors.Add(name + " " + given.ToString(CultureInfo.InvariantCulture) + " does not match " + computed.ToString(CultureInfo.InvariantCulture));
        }

        private static string FinancialYear(DateTime date)
        {
            int start = date.Month >= 4 ? date.Year : date.Year - 1;
            return start + "-" + ((start + 1) % 100).ToString("D2");
        }

        /// <summary>
        /// GSTIN: state code, PAN, entity number, "Z" and a check character over the first 14.
        /// </summary>
        private static bool ValidGstin(string gstin)
        {
            if (gstin == null || !Regex.IsMatch(gstin, "^[0-9]{2}[A-Z]{5}[0-9]{4}[A-Z][1-9A-Z]Z[0-9A-Z]$")) return false;
            const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            int sum = 0;
            for (int i = 0; i < 14; i++)
            {
                int product = chars.IndexOf(gstin[i]) * (i % 2 == 0 ? 1 : 2);
                sum += product / 36 + product % 36;
            }
            return gstin[14] == chars[(36 - sum % 36) % 36];
        }

        private string Sign(string data)
        {
            string header = Base64Url(Encoding.UTF8.GetBytes(Json(new JsonObject { ["alg"] = "RS256", ["kid"] = keyId, ["typ"] = "JWT" })));
            string payload = Base64Url(Encoding.UTF8.GetBytes(Json(new JsonObject { ["data"] = data, ["iss"] = "NIC" })));
            byte[] signature = key.SignData(Encoding.ASCII.GetBytes(header + "." + payload), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return header + "." + payload + "." + Base64Url(signature);
        }

        private static string QrPng(string text, int size)
        {
            using (var generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.M))
            {
                int modules = data.ModuleMatrix.Count;
                return Convert.ToBase64String(new PngByteQRCode(data).GetGraphic(Math.Max(1, size / modules)));
            }
        }

        private static string EInvoiceError(string code, string message)
        {
            return Json(new JsonObject
            {
                ["Status"] = 0,
                ["Data"] = null,
                ["ErrorDetails"] = new JsonArray(new JsonObject { ["ErrorCode"] = code, ["ErrorMessage"] = message }),
                ["InfoDtls"] = null,
            });
        }

        private static string EWayBillError(string message)
        {
            return Json(new JsonObject { ["status"] = "0", ["message"] = message });
        }

        private static string Json(JsonNode node)
        {
            return node.ToJsonString(Options);
        }

        private static string Hex(byte[] bytes)
        {
            return Convert.ToHexString(bytes).ToLowerInvariant();
        }

        private static string Base64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
