/*
 * Holds the shared static state and helper routines of a WPF desktop client: the logged-in user,
 * the working date range, branch and token data, scale readings, and utilities for dates, input
 * fields, GST numbers, PDFs, HTTP messaging and grid export. Dates are kept as integers packed as
 * yyyyMMdd. LoginDate serves as "today" for file names, certificate validity and the fallback of
 * string date parsing, so LoginDate, StartDate and EndDate must be set before those helpers run.
 * The scale path works in two steps: GetReading configures and opens the serial port, then
 * OnDataReceivedMattler buffers incoming text and publishes the latest weight in MattlerReading.
 * Several methods also build PDFs: they merge documents, sign a file in place with a certificate
 * from the user store, and draw an e-way bill from a stored JSON response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Microsoft.Win32;
using System.IO;
using System.Text;
using System.Deployment.Internal.CodeSigning;
using MeldeTix.Models;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Security;
using iTextSharp.text;
using System.ComponentModel.DataAnnotations;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.security;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Web;
using TaxProEInvoice.API;
using OblazoPdf = BusinessLogic.OblazoPdf;
using System.Drawing.Imaging;
using System.Net;
using System.Dynamic;
using System.Text.RegularExpressions;
using RestSharp;
using Newtonsoft.Json;
using System.IO.Ports;
using System.Management;

namespace MeldeTix
{
    /// <summary>
    /// Declared static and non-nested so that its methods taking a `this` parameter work as
    /// extension methods on DataGrid, string and int.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Process-wide references any caller can read; this class never assigns them, so they stay
        /// null until other code does.
        /// </summary>
        public static List<ControlRoom> ControlRooms;

        public static FirmFile firm;

        public static Win_Main mainWindow;

        /// <summary>
        /// Maps each digit and uppercase letter to its base-36 value, 0–9 then A=10 through Z=35.
        /// ValidateGST reads it in both directions: character to number for the weighting, and
        /// number to character for the expected check character.
        /// </summary>
        static List<ConversionTable> conversionTable = new List<ConversionTable>()
        {
             new ConversionTable { Character='0', Number = 0},
             new ConversionTable { Character='1', Number = 1},
             new ConversionTable { Character='2', Number = 2},
             new ConversionTable { Character='3', Number = 3},
             new ConversionTable { Character='4', Number = 4},
             new ConversionTable { Character='5', Number = 5},
             new ConversionTable { Character='6', Number = 6},
             new ConversionTable { Character='7', Number = 7},
             new ConversionTable { Character='8', Number = 8},
             new ConversionTable { Character='9', Number = 9},
             new ConversionTable { Character='A', Number = 10},
             new ConversionTable { Character='B', Number = 11},
             new ConversionTable { Character='C', Number = 12},
             new ConversionTable { Character='D', Number = 13},
             new ConversionTable { Character='E', Number = 14},
             new ConversionTable { Character='F', Number = 15},
             new ConversionTable { Character='G', Number = 16},
             new ConversionTable { Character='H', Number = 17},
             new ConversionTable { Character='I', Number = 18},
             new ConversionTable { Character='J', Number = 19},
             new ConversionTable { Character='K', Number = 20},
             new ConversionTable { Character='L', Number = 21},
             new ConversionTable { Character='M', Number = 22},
             new ConversionTable { Character='N', Number = 23},
             new ConversionTable { Character='O', Number = 24},
             new ConversionTable { Character='P', Number = 25},
             new ConversionTable { Character='Q', Number = 26},
             new ConversionTable { Character='R', Number = 27},
             new ConversionTable { Character='S', Number = 28},
             new ConversionTable { Character='T', Number = 29},
             new ConversionTable { Character='U', Number = 30},
             new ConversionTable { Character='V', Number = 31},
             new ConversionTable { Character='W', Number = 32},
             new ConversionTable { Character='X', Number = 33},
             new ConversionTable { Character='Y', Number = 34},
             new ConversionTable { Character='Z', Number = 35}
        };

        private class ConversionTable
        {
            public char Character { get; set; }
            public int Number { get; set; }
        }

        /// <summary>
        /// Reports reachability by trying to open a read stream on one fixed host. Any exception,
        /// such as DNS failure, refusal or an HTTP error status, is turned into false.
        /// </summary>
        public static bool CheckForInternetConnection()
        {
            try
            {
                // The stream is opened but never read; getting a response is enough, and the using
                // blocks close it at once.
                using (var client = new WebClient())
                using (var stream = client.OpenRead("http://crm.meldetix.example"))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Extension method for exporting a grid. The owner parameter is not used inside the
        /// method.
        /// </summary>
        public static void ExportToExcel(this DataGrid dg, Page owner, string filename = "")
        {
            try
            {
                // The grid goes to CSV through the clipboard. Every cell is selected and copied as
                // tab-separated text, and tabs become commas. A cell value that contains a comma
                // or quote is wrapped in quotes. The user's clipboard content is
                // overwritten.
                dg.SelectionMode = DataGridSelectionMode.Extended;
                // Extended mode, set just above, lets every cell be selected before the copy
                // command puts them on the clipboard.
                dg.SelectAllCells();
                // With the clipboard cleared first, a copy that places nothing there leaves
                // GetText empty instead of returning older text.
                Clipboard.Clear();
                ApplicationCommands.Copy.Execute(null, dg);
                // Without a filename the default name is "Report" plus LoginDate in yyMMdd form,
                // not the system date.
                SaveFileDialog save = new SaveFileDialog
                {
                    FileName = (filename != "" ? filename : "Report" + LoginDate.ToDate().ToString("yyMMdd")),
                    DefaultExt = ".csv",
                    Filter = "Common Seprated Documents (.csv)|*.csv"
                };

                if (save.ShowDialog() == true)
                {
                    string result = Clipboard.GetText();
                    // Quotes inside a cell are doubled before wrapping, so a cell holding `say
                    // "hi", ok` is written as `"say ""hi"", ok"`. A cell without commas or quotes
                    // is written unchanged.
                    File.WriteAllText(save.FileName, string.Join("\r\n", result.Split(new[] { "\r\n" }, StringSplitOptions.None).Select(l => string.Join(",", l.Split('\t').Select(c => c.Contains(",") || c.Contains("\"") ? "\"" + c.Replace("\"", "\"\"") + "\"" : c)))), Encoding.UTF8);
                    // Opens the saved file in whatever application the system associates with
                    // .csv.
                    System.Diagnostics.Process.Start(save.FileName);
                }
                dg.UnselectAllCells();
                // The grid is always left in Single mode, whatever mode it had before the export.
                dg.SelectionMode = DataGridSelectionMode.Single;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // On failure the clipboard is cleared so the partial copy does not remain.
                Clipboard.Clear();
            }
        }
        /// <summary>
        /// Creates a page by reflection from a type name. Voucher pages are built with (id, page,
        /// where, alias) and every other PageType with (setting, id, page), so the target class
        /// must have a public constructor with exactly that parameter list.
        /// </summary>
        public static object GetPage(PageType pageType, string className, string setting, string id, Page myPage, string where = "", string alias = "")
        {
            // Type.GetType finds a type only by namespace-qualified name in the calling assembly
            // or core library, or by assembly-qualified name. An unknown name gives null, and
            // Activator then throws.
            Type myType = Type.GetType(className);

            if (pageType == PageType.Voucher)
            {
                return Activator.CreateInstance(myType, new object[] { id, myPage,where,alias });
            }
            else
            {
                return Activator.CreateInstance(myType, new object[] { setting, id, myPage });
            }
        }
        public enum PageType
        {
            Master,
            Voucher,
            Report,
            Edit
        }

        /// <summary>
        /// Checks the 15-character GSTIN check character with a base-36 weighted sum. Input is
        /// upper-cased and should then hold only 0–9 and A–Z, since only those characters have
        /// table entries.
        /// </summary>
        public static bool ValidateGST(string GSTIN)
        {
            // Any other length returns false before any character is looked up.
            if (GSTIN.Length != 15)
            {
                return false;
            }
            GSTIN = GSTIN.ToUpper();
            List<GSTValidate> gstList = new List<GSTValidate>();
            // Only the first 14 characters are weighed; the 15th is the check character compared
            // at the end.
            for (int i = 0; i < 14; i++)
            {
                GSTValidate gst = new GSTValidate();
                gst.Digit = GSTIN[i];
                gst.code = conversionTable.Where(o => o.Character == gst.Digit).FirstOrDefault().Number;
                // Weights alternate 1, 2, 1, 2… starting at index 0, so characters at odd
                // positions count double.
                gst.Multiplier = i % 2 + 1;
                gst.Product = gst.code * gst.Multiplier;
                gst.Quotient = gst.Product / 36;
                gst.Remainder = gst.Product % 36;
                // Quotient plus remainder folds the product back into base 36. For 'Z' (35) at an
                // odd index: product 70, quotient 1, remainder 34, hash 35.
                gst.Hash = gst.Quotient + gst.Remainder;
                gstList.Add(gst);
            }
            int total = gstList.Sum(o => o.Hash);
            int remainder = total % 36;
            // For a total of 100: remainder 28, final 8, so the expected check character is '8'.
            int final = 36 - remainder;
            if (final == 36)
            {
                // A remainder of 0 would give 36, which has no table entry; it is mapped to 0 so
                // the check character becomes '0'.
                final = 0;
            }
            char checkChar = conversionTable.Where(o => o.Number == final).FirstOrDefault().Character;
            if (GSTIN[14] == checkChar)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Read by GetReading to decide whether a scale is attached, so it must be set before that
        /// call.
        /// </summary>
        public static MyToken myToken { get; set; }
        /// <summary>
        /// Both are packed yyyyMMdd integers. ToDate(string) uses their years to place a day and
        /// month with no year into the working period.
        /// </summary>
        public static int StartDate { get; set; }
        public static int EndDate { get; set; }
        public static string StateId { get; set; }
        public static string BranchGST { get; set; }
        public static string BranchEmail { get; set; }
        public static string BranchAddress { get; set; }
        public static string EInvoiceUserName { get; set; }
        public static string EInvoicePassword { get; set; }
        public static int AuditTrail { get; set; }
        public static System.Windows.Controls.Ribbon.Ribbon MainMenu { get; set; }
        public static UserInfo LoginUser { get; set; }
        public static string Mode = "A";
        public static string LName = "";
        public static string LUserName = "";
        public static string LPassword = "";
        public static string Version = "";
        /// <summary>
        /// Created when the class is first used, but the port is not opened until GetReading runs.
        /// </summary>
        public static SerialPort serialPortMattler = new SerialPort("COM1");
        /// <summary>
        /// Receive buffer holding text that arrived after the last carriage return, so a frame
        /// split across events can be put back together.
        /// </summary>
        public static string displayMattler { get; set; }
        public static string displayLocal { get; set; }
        /// <summary>
        /// Latest weight parsed from the scale stream. It is written from the serial port's event
        /// thread, not the UI thread.
        /// </summary>
        public static string MattlerReading { get; set; }
        public static string LocalReading { get; set; }

        /// <summary>
        /// Starts scale reading only when the token's software name matches one exact string. It
        /// configures the port as 1200 baud, 8 data bits, no parity and one stop bit, with DTR
        /// raised, then opens it. Failures such as a missing or busy port are shown in a message
        /// box.
        /// </summary>
        public static void GetReading()
        {
            if (myToken.SoftwareName == "M21 Weighing Scale")
            {
                try
                {
                    serialPortMattler.BaudRate = 1200;
                    serialPortMattler.DtrEnable = true;
                    serialPortMattler.DataBits = 8;
                    serialPortMattler.StopBits = StopBits.One;
                    serialPortMattler.Parity = Parity.None;
                    // The handler is removed before it is added, so repeated calls to GetReading
                    // deliver each data event to OnDataReceivedMattler only once.
                    serialPortMattler.DataReceived -= new SerialDataReceivedEventHandler(OnDataReceivedMattler);
                    serialPortMattler.DataReceived += new SerialDataReceivedEventHandler(OnDataReceivedMattler);
                    if (!serialPortMattler.IsOpen)
                    {
                        // Opening only when closed lets GetReading be called again without an
                        // "already open" error.
                        serialPortMattler.Open();
                    }

                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Runs for each DataReceived event. Once a chunk containing a carriage return arrives, it
        /// splits the buffer into lines and takes the reading from the newest complete line.
        /// </summary>
        private static void OnDataReceivedMattler(object sender, SerialDataReceivedEventArgs e)
        {
            // ReadExisting returns whatever has arrived so far, which may be part of a line or
            // several lines.
            string read = serialPortMattler.ReadExisting();
            if (read.Contains("\r"))
            {
                displayMattler += read;
                string[] arr = displayMattler.Split('\r');

                // Scanning from the end picks the most recent well-formed line. For a buffer of "S
                // S 12.34 kg a b c d\rS S" the lines are that frame and "S S"; the tail has 2
                // fields, so "12.34" is taken from the first.
                for (int i = arr.Length - 1; i >= 0; i--)
                {
                    // Split(' ') counts consecutive spaces as empty fields, so the eight-field
                    // test depends on the exact spacing of the frame.
                    if (arr[i].Split(' ').Length == 8)
                    {
                        MattlerReading = arr[i].Split(' ')[2];
                        break;
                    }
                }
                // The text after the last carriage return, often an incomplete frame, becomes the
                // new buffer.
                displayMattler = arr[arr.Length - 1];
            }
            else
            {
                // A chunk with no carriage return is appended to the buffer until a frame ends.
                displayMattler += read;
            }

        }
        /// <summary>
        /// Posts a text message as JSON with HTTP Basic authentication built from the given user
        /// name and password. The base address comes from the WhatsAppApiUrl app setting, with a
        /// built-in default when that setting is absent.
        /// </summary>
        public static IRestResponse SendWhatsAppAPI(string Message, string receiverMobileNumber, string UserName, string Password)
        {
            // The configured base address must end with "/" because the endpoint path is appended
            // directly.
            var client = new RestClient((System.Configuration.ConfigurationManager.AppSettings["WhatsAppApiUrl"] ?? "https://app.messageautosender.com/") + "api/v1/message/create");
            // -1 is the infinite timeout value of the underlying web request, so the call waits as
            // long as the server takes.
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);

                    request.AddHeader("accept", "application/json");

                    var userPwd = UserName + ":" + Password;
                    var plainTextBytes = Encoding.UTF8.GetBytes(userPwd);
                    // The header value is the UTF-8 bytes of "user:password" in base64, as Basic
                    // authentication defines.
                    var base64 = Convert.ToBase64String(plainTextBytes);

                    request.AddHeader("Authorization", "Basic " + base64);
                    request.AddHeader("Content-Type", "application/json");




                    // ExpandoObject members serialize as JSON properties, giving a body of the
                    // form {"receiverMobileNo": "...", "message": ["..."]}.
                    dynamic messageObj = new ExpandoObject();

            messageObj.receiverMobileNo = receiverMobileNumber;

            messageObj.message = new List<string>() { Message };

            var body = JsonConvert.SerializeObject(messageObj);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
           // RestSharp's Execute reports transport failures through the returned response rather
           // than throwing, so callers must inspect it.
           return client.Execute(request);
       }

        /// <summary>
        /// Uploads a PDF as a multipart form. Credentials and receiver go as plain form fields, and
        /// the bytes go as the file part "uploadFile" with a generated file name.
        /// </summary>
        public static IRestResponse SendWhatsApp(byte[] byteArray, string receiverMobileNumber, string WhatAppApi, string UserName, string Password, string formatedNumber="")
        {
            var client = new RestClient(WhatAppApi);
            var request = new RestRequest(Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddParameter("username", UserName);
            request.AddParameter("password", Password);
            request.AddParameter("receiverMobileNo", receiverMobileNumber);
            if (!string.IsNullOrEmpty(formatedNumber))
            {
                // Each run of characters other than letters and digits becomes one underscore, so
                // "INV/23-24/001" is sent as "INV_23_24_001.pdf".
                formatedNumber = Regex.Replace(formatedNumber, "[^0-9a-zA-Z]+", "_");
                request.AddFileBytes("uploadFile", byteArray, formatedNumber+".pdf", "application/pdf");
            }
            else
            {
                // LoginDate.ToDate() is midnight, so the time part of this pattern is always the
                // same and only the date varies. Month name and AM/PM letter follow the current
                // culture.
                request.AddFileBytes("uploadFile", byteArray, "DO" + LoginDate.ToDate().ToString("ddMMMyyyyhhmst") + ".pdf", "application/pdf");
            }

            return client.Execute(request);
        }

        public enum MessageResult
        {
            Button1,
            Button2,
            Button3
        }

        /// <summary>
        /// Shows the modal message window with up to three button captions and blocks until it
        /// closes, then returns the result the window recorded.
        /// </summary>
        public static MessageResult Show(string strMessage, string str1 = "Yes", string str2 = "No", string str3 = "", int Width = 200)
        {
            var MyResultWindow = new Win_Message(strMessage, str1, str2, str3, Width);
            MyResultWindow.ShowDialog();
            return MyResultWindow.MyResult;
        }

        /// <summary>
        /// Merges PDFs into one, keeping the list order and every page of each input.
        /// </summary>
        public static byte[] ConcatAndAddContent(List<byte[]> pdfByteContent)
        {

            using (var ms = new MemoryStream())
            {
                using (var document = new Document())
                {
                    // PdfSmartCopy reuses resources that are identical across inputs, such as
                    // fonts and images, instead of storing duplicates.
                    using (var copy = new PdfSmartCopy(document, ms))
                    {
                        document.Open();
                        foreach (var p in pdfByteContent)
                        {
                            // Create a PdfReader bound to that byte array
                            using (var reader = new PdfReader(p))
                            {

                                // PdfReader numbers pages from 1, so the loop runs through
                                // NumberOfPages inclusive.
                                for (int i = 1; i <= reader.NumberOfPages; i++)
                                {
                                    copy.AddPage(copy.GetImportedPage(reader, i));
                                }
                            }
                        }
                        // Closing the document writes the end of the PDF. It also closes the
                        // MemoryStream, but ToArray still returns the contents of a closed
                        // MemoryStream.
                        document.Close();
                    }
                }

                // Returned after every using block has finished, so the bytes form a complete
                // file.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Pushes a TextBox or AutoCompleteBox value to its bound source on each key release, so
        /// the model follows typing without waiting for focus loss.
        /// </summary>
        public static void Key_Up(object sender, KeyEventArgs e)
        {
            try
            {
                // Period keys are skipped so that a number being typed, such as "12.", is not
                // pushed to the source before its decimal digits arrive.
                if (e.Key == Key.OemPeriod || e.Key == Key.Decimal)
                {
                    return;
                }
                TextBox tb = sender as TextBox;
                if (tb != null)
                {
                    BindingExpression be = tb.GetBindingExpression(TextBox.TextProperty);
                    if (be != null)
                    {
                        // UpdateSource has an effect only when the Text property is bound; unbound
                        // boxes are passed over by the null check.
                        be.UpdateSource();
                    }
                }

                AutoCompleteBox cb = sender as AutoCompleteBox;
                if (cb != null)
                {
                    BindingExpression be = cb.GetBindingExpression(AutoCompleteBox.TextProperty);
                    if (be != null)
                    {
                        be.UpdateSource();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Marks the focused TextBox, PasswordBox or ComboBox with a light cyan background. Only
        /// the first matching type is handled, and other senders are ignored.
        /// </summary>
        public static void GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;
                if (tb != null)
                {
                    tb.Background = new SolidColorBrush(Colors.LightCyan);
                    return;
                }

                PasswordBox pb = sender as PasswordBox;
                if (pb != null)
                {
                    pb.Background = new SolidColorBrush(Colors.LightCyan);
                    return;
                }

                ComboBox cb = sender as ComboBox;
                if (cb != null)
                {
                    cb.Background = new SolidColorBrush(Colors.LightCyan);
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Undoes GotFocus by setting the background back to white for the same three control
        /// types.
        /// </summary>
        public static void LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;
                if (tb != null)
                {
                    tb.Background = new SolidColorBrush(Colors.White);
                    return;
                }

                PasswordBox pb = sender as PasswordBox;
                if (pb != null)
                {
                    pb.Background = new SolidColorBrush(Colors.White);
                    return;
                }

                ComboBox cb = sender as ComboBox;
                if (cb != null)
                {
                    cb.Background = new SolidColorBrush(Colors.White);
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Makes Enter act like Tab: focus moves to the next control in tab order and the
        /// background goes back to white, as LostFocus would do.
        /// </summary>
        public static void Key_Down(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Handled is set for every sender on Enter, so the key does not reach the
                    // control even when the sender is none of the three types below.
                    e.Handled = true;

                    TextBox tb = sender as TextBox;
                    if (tb != null)
                    {
                        tb.Background = new SolidColorBrush(Colors.White);

                        tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        return;
                    }

                    PasswordBox pb = sender as PasswordBox;
                    if (pb != null)
                    {
                        pb.Background = new SolidColorBrush(Colors.White);

                        pb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                        return;
                    }

                    ComboBox cb = sender as ComboBox;
                    if (cb != null)
                    {
                        cb.Background = new SolidColorBrush(Colors.White);

                        cb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        return;
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Signs the PDF at MyPath in place with a visible signature on page pageNo. The
        /// certificate comes from the current user's store and must be valid on LoginDate and match
        /// NameOnDSC. When no certificate matches, the method returns without changing the file.
        /// </summary>
        public static void Sign_PDF(string NameOnDSC, string MyPath, int pageNo)
        {
            // Registers the RSA SHA-256 signature description with CryptoConfig under its XML-DSig
            // identifier, so that name can be resolved when signing.
            CryptoConfig.AddAlgorithm(typeof(RSAPKCS1SHA256SignatureDescription), "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256");
            // With only a location given, X509Store opens the personal ("My") store of the current
            // user.
            X509Store store = new X509Store(StoreLocation.CurrentUser);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                //Fetch Certificates from Store
                X509Certificate2Collection collection = store.Certificates;
                // Validity is checked against LoginDate rather than the system clock, so the
                // chosen working date decides which certificates qualify.
                X509Certificate2Collection Validcol = collection.Find(X509FindType.FindByTimeValid, LoginDate.ToDate(), false);
                X509Certificate2Collection names = Validcol.Find(X509FindType.FindBySubjectName, NameOnDSC, false);
                //Validate Counts of Certificates
                if (names.Count == 0)
                {
                    return;
                }
                // When several certificates match, the first one the store returns is used.
                X509Certificate2 cert = names[0];



                IList<Org.BouncyCastle.X509.X509Certificate> certBC = new List<Org.BouncyCastle.X509.X509Certificate>();
                X509Chain chain = new X509Chain();
                // The built chain, from the signer up to whichever root was found, is converted to
                // BouncyCastle certificates so the whole chain can be embedded in the signature.
                chain.Build(cert);
                foreach (X509ChainElement i in chain.ChainElements)
                {
                    certBC.Add(DotNetUtilities.FromX509Certificate(i.Certificate));
                }

                PdfReader reader = new PdfReader(MyPath);
                // The signed copy is first written to a fixed name in the current working
                // directory, because the source file is still open for reading.
                FileStream fs = new FileStream("TempSign.pdf", FileMode.Create);
                // '\0' keeps the input's PDF version in the signed output.
                PdfStamper stamper = PdfStamper.CreateSignature(reader, fs, '\0');
                IExternalSignature pks = new X509Certificate2Signature(cert, "SHA-256");
                PdfSignatureAppearance appearance = stamper.SignatureAppearance;

                // Fixed box 180 by 40 points near the bottom right of the page. The field name
                // includes the page number, so each page has its own field name.
                appearance.SetVisibleSignature(new iTextSharp.text.Rectangle(370, 45, 550, 85), pageNo, "Signature" + pageNo.ToString());
                appearance.Render = PdfSignatureAppearance.SignatureRender.NameAndDescription;
                appearance.SignatureCreator = "Oblazo Software";

                // Builds the visible text from parts of the certificate subject; any part that is
                // missing becomes an empty string.
                appearance.Layer2Text = "Digitally signed by " + GetDSCKey(cert.Subject, "CN") + " DN: c=" + GetDSCKey(cert.Subject, "c") + ", o=" + GetDSCKey(cert.Subject, "o") + ", cn=" + GetDSCKey(cert.Subject, "cn") + ", serialNumber=" + GetDSCKey(cert.Subject, "SERIALNUMBER") + ", postalCode=" + GetDSCKey(cert.Subject, "postalCode") + ", st=" + GetDSCKey(cert.Subject, "S") + ", Date: " + appearance.SignDate.ToString("yyyy.MM.dd HH:mm:ss zzz");

                // Detached CMS signature with no CRL, OCSP or timestamp; the size estimate of 0
                // leaves iText to choose the space it reserves.
                MakeSignature.SignDetached(appearance, pks, certBC, null, null, null, 0, CryptoStandard.Cms);
                // The reader is closed so the source file is released before it is overwritten
                // below.
                reader.Close();
                stamper.Close();
                // Only after signing has finished is the original replaced; the temporary file is
                // then removed.
                File.Copy("TempSign.pdf", MyPath, true);
                File.Delete("TempSign.pdf");
            }
            finally
            {
                // The store is closed whether signing succeeds, returns early or throws.
                store.Close();
            }
        }
        /// <summary>
        /// Returns the value of one attribute from a certificate subject, matching the key without
        /// regard to case or spaces. For "CN=Alpha, O=Beta" and key "o" the result is "Beta". An
        /// absent key gives an empty string, and a value that itself contains a comma is cut at
        /// that comma.
        /// </summary>
        private static string GetDSCKey(string Subject, string Key)
        {
            List<string> tmpSub = Subject.Split(',').ToList();
            foreach (string s in tmpSub)
            {
                if (s.Split('=')[0].Trim().ToLower() == Key.Trim().ToLower())
                {
                    return s.Split('=')[1];
                }
            }
            return "";
        }
        /// <summary>
        /// Builds a DataTable with one column per public instance property of T and one row per
        /// item, reading values by reflection. An empty list gives a table with columns but no
        /// rows.
        /// </summary>
        public static DataTable ToDataTable<T>(List<T> items)
        {
            DataTable dataTable = new DataTable(typeof(T).Name);

            PropertyInfo[] Props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo prop in Props)
            {
                // DataColumn does not accept Nullable<T> types, so a nullable property becomes a
                // column of its underlying type, for example int? becomes int.
                Type t = prop.PropertyType.IsGenericType && prop.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>) ? Nullable.GetUnderlyingType(prop.PropertyType) : prop.PropertyType;

                dataTable.Columns.Add(prop.Name, t);
            }
            foreach (T item in items)
            {
                object[] values = new object[Props.Length];
                for (int i = 0; i < Props.Length; i++)
                {
                    // Values are stored in the same order as Props, matching the column order
                    // added above.
                    values[i] = Props[i].GetValue(item, null);
                }

                dataTable.Rows.Add(values);
            }
            return dataTable;
        }
        /// <summary>
        /// HttpUtility encodes spaces as "+" rather than "%20".
        /// </summary>
        public static string UrlEncode(this string str)
        {
            return HttpUtility.UrlEncode(str);
        }
        public static string UrlDecode(this string str)
        {
            return HttpUtility.UrlDecode(str);
        }
        /// <summary>
        /// Null passes through as null; any other value uses the yyyyMMdd unpacking of ToDate(int).
        /// </summary>
        public static DateTime? ToDate(this int? date)
        {
            if (date == null)
            {
                return null;
            }
            return date.Value.ToDate();
        }

        /// <summary>
        /// Rearranges a form laid out as two label/control column pairs in the page's MainGrid,
        /// following a comma-separated setting. "!Field" hides a field and "Field as Caption"
        /// renames its label. Visible fields are then reflowed in reading order to close the gaps,
        /// and hidden ones are pushed to the end.
        /// </summary>
        public static void ExecuteDisplaySetting(Page page, string displaySetting)
        {
            List<DisplaySetting> MyDisplay = new List<DisplaySetting>();
            // Layout rule: labels are TextBlocks in columns 1 and 4, each with its input control
            // in column 2 or 5 on the same row.
            Grid mainGrid = (Grid)page.FindName("MainGrid");
            int RowCount = mainGrid.RowDefinitions.Count;


            //Get All Lables and Controls
            for (int row = 0; row < RowCount; row++)
            {
                if ((from e in mainGrid.Children.Cast<UIElement>() where Grid.GetRow(e) == row && Grid.GetColumn(e) == 1 select e).Count() > 0)
                {
                    TextBlock tb = (TextBlock)(from e in mainGrid.Children.Cast<UIElement>() where Grid.GetRow(e) == row && Grid.GetColumn(e) == 1 select e).First();
                    dynamic ctrl = (from e in mainGrid.Children.Cast<UIElement>() where Grid.GetRow(e) == row && Grid.GetColumn(e) == 2 select e).First();
                    // FieldName drops the first three characters of the label name, so a label
                    // named "lblRate" is addressed as "Rate" in the setting.
                    MyDisplay.Add(new DisplaySetting { col = 1, row = row, Count = row + 1, LabelName = tb.Name, FieldName = tb.Name.Substring(3), ControlName = ctrl.Name });
                }
                if ((from e in mainGrid.Children.Cast<UIElement>() where Grid.GetRow(e) == row && Grid.GetColumn(e) == 4 select e).Count() > 0)
                {
                    TextBlock tb = (TextBlock)(from e in mainGrid.Children.Cast<UIElement>() where Grid.GetRow(e) == row && Grid.GetColumn(e) == 4 select e).First();
                    dynamic ctrl = (from e in mainGrid.Children.Cast<UIElement>() where Grid.GetRow(e) == row && Grid.GetColumn(e) == 5 select e).First();
                    // Right-column fields are numbered after all left-column rows, so Count sorts
                    // the whole form top to bottom, left column first.
                    MyDisplay.Add(new DisplaySetting { col = 4, row = row, Count = row + RowCount + 1, LabelName = tb.Name, FieldName = tb.Name.Substring(3), ControlName = ctrl.Name });
                }
            }

            //Check if any lable is to be hidden or given other name
            List<String> ds = displaySetting.Split(',').Select(p => p.Trim()).ToList();
            foreach (var s in ds)
            {
                // A "!" takes precedence, so an entry with both "!" and "as" only hides the field.
                // The field must exist, otherwise the lookup gives null and the assignment throws.
                if (s.Contains("!"))
                {
                    //Remove 
                    var fld = s.Replace("!", "");
                    MyDisplay.Where(o => o.FieldName == fld).FirstOrDefault().Remove = 1;
                }
                else if (s.ToLower().Contains(" as "))
                {
                    // Each casing of "as" becomes "=", so "Rate as Unit Rate" gives field "Rate"
                    // and caption "Unit Rate". When a caption contains "=", only its last piece is
                    // kept.
                    var p = s.Replace(" as ", "=").Replace(" As ", "=").Replace(" AS ", "=").Replace(" aS ", "=");
                    var pl = p.Split('=').Select(q => q.Trim()).ToList();
                    var fld = pl.FirstOrDefault();
                    MyDisplay.Where(o => o.FieldName == fld).FirstOrDefault().HeaderText = pl.LastOrDefault();
                }
            }

            //Assign new row and column
            int column = 1;
            int x = 0;
            int y = 0;
            // Hidden fields (Remove 1) sort after visible ones, and Count keeps the original order
            // within each group. With 3 rows, left A,B,C, right D,E and B hidden, the order
            // A,C,D,E,B places A, C and D in column 1 and E and B at the top of column 4.
            foreach (var display in MyDisplay.OrderBy(o => o.Remove).ThenBy(o => o.Count))
            {
                display.colNew = column;
                display.rowNew = x;
                display.Count = y + 1;
                y += 1;
                x++;
                // After RowCount fields the flow wraps to the right column. There are at most two
                // fields per row, so the right column never overflows.
                if (x >= RowCount)
                {
                    x = 0;
                    column = 4;
                }
            }

            //change the header name if given by the end user
            foreach (var display in MyDisplay.Where(o => o.HeaderText != ""))
            {
                // Labels are found by name on the page, so each label and control needs a name
                // registered in the page's namescope.
                TextBlock tb = (TextBlock)page.FindName(display.LabelName);
                tb.Text = display.HeaderText;
            }

            //change grid.column of both lable and control
            foreach (var display in MyDisplay.Where(o => o.col != o.colNew))
            {
                TextBlock tb = (TextBlock)page.FindName(display.LabelName);
                // The control always sits one column to the right of its label, in column 2 or 5.
                tb.SetValue(Grid.ColumnProperty, display.colNew);

                dynamic ctrl = page.FindName(display.ControlName);
                ctrl.SetValue(Grid.ColumnProperty, display.colNew + 1);

            }

            //change lable and control to new row
            foreach (var display in MyDisplay.Where(o => o.row != o.rowNew))
            {
                TextBlock tb = (TextBlock)page.FindName(display.LabelName);
                tb.SetValue(Grid.RowProperty, display.rowNew);

                dynamic ctrl = page.FindName(display.ControlName);
                ctrl.SetValue(Grid.RowProperty, display.rowNew);
            }

            //Remove the control, where required
            foreach (var display in MyDisplay.Where(o => o.Remove == 1))
            {
                // Hidden fields are collapsed rather than removed, so they take no space but stay
                // in the visual tree.
                TextBlock tb = (TextBlock)page.FindName(display.LabelName);
                tb.Visibility = Visibility.Collapsed;

                dynamic ctb = page.FindName(display.ControlName);
                ctb.Visibility = Visibility.Collapsed;
            }

        }
        /// <summary>
        /// The string is converted to UTF-8 bytes before base64 encoding; Base64Decode reverses
        /// this and throws on malformed base64.
        /// </summary>
        public static string Base64Encode(this string plainText)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }
        public static string Base64Decode(this string base64EncodedData)
        {
            var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
            return Encoding.UTF8.GetString(base64EncodedBytes);
        }
        /// <summary>
        /// Parses loosely typed dates as day, month, year in that order, with any of the listed
        /// separators. The month may be a number or an abbreviated name in the current culture.
        /// When parsing fails or the part count is unexpected, the result is LoginDate rather than
        /// an exception.
        /// </summary>
        public static DateTime ToDate(this string Mydate)
        {
            List<string> tmpDate = Mydate.Split('.', '/', '\\', '\'', ';', '-', ',').ToList();
            if (tmpDate.Count == 3)
            {
                try
                {
                    int dd = int.Parse(tmpDate[0]);
                    int mm = 0;
                    try
                    {
                        // "MMM" accepts only the abbreviated month name in the current culture; a
                        // numeric month fails here and is parsed as an integer in the catch.
                        mm = DateTime.ParseExact(tmpDate[1], "MMM", CultureInfo.CurrentCulture).Month;
                    }
                    catch
                    {
                        mm = int.Parse(tmpDate[1]);
                    }
                    int yy = int.Parse(tmpDate[2]);
                    // A year below 100 is taken as 2000-based, so "5-3-7" becomes 5 March 2007.
                    if (yy < 100)
                    {
                        yy += 2000;
                    }

                    return new DateTime(yy, mm, dd);
                }
                catch
                {
                    // Any invalid part, such as day 31 in a 30-day month, gives the login date
                    // instead of an error.
                    return LoginDate.ToDate();
                }
            }
            else if (tmpDate.Count == 2)
            {
                try
                {
                    int dd = int.Parse(tmpDate[0]);
                    int mm = 0;
                    try
                    {
                        mm = DateTime.ParseExact(tmpDate[1], "MMM", CultureInfo.CurrentCulture).Month;
                    }
                    catch
                    {
                        mm = int.Parse(tmpDate[1]);
                    }
                    int yy = LoginDate.ToDate().Year;
                    // With no year given, April onward takes StartDate's year and January to March
                    // takes EndDate's year. For a period running from year Y into Y+1, "15/2"
                    // becomes 15 February of Y+1.
                    if (mm >= 4)
                    {
                        yy = StartDate.ToDate().Year;
                    }
                    else
                    {
                        yy = EndDate.ToDate().Year;
                    }

                    return new DateTime(yy, mm, dd);
                }
                catch
                {
                    return LoginDate.ToDate();
                }
            }
            else if (tmpDate.Count == 1)
            {
                try
                {
                    // A lone number is a day in LoginDate's month and year.
                    int dd = int.Parse(tmpDate[0]);
                    int mm = LoginDate.ToDate().Month;
                    int yy = LoginDate.ToDate().Year;

                    return new DateTime(yy, mm, dd);
                }
                catch
                {
                    return LoginDate.ToDate();
                }
            }
            // Reached for four or more parts, for example a string with a trailing separator.
            return LoginDate.ToDate();
        }
        /// <summary>
        /// Unpacks yyyyMMdd: the last two digits are the day, the two before them the month, and
        /// the rest the year. A value with a year or month of 0 makes the DateTime constructor
        /// throw.
        /// </summary>
        public static DateTime ToDate(this int date)
        {
            int d = date % 100;
            int m = ((date / 100) % 100);
            int y = date / 10000;
            return new DateTime(y, m, d);
        }
        /// <summary>
        /// Unpacks hhmmss in the same way (the variable d holds the seconds). For 143005 the time
        /// is 14:30:05, placed on 1 January of the current year.
        /// </summary>
        public static DateTime ToTime(this int date)
        {
            int d = date % 100;
            int m = ((date / 100) % 100);
            int h = date / 10000;
            return new DateTime(DateTime.Now.Year, 1, 1, h, m, d);
        }
        /// <summary>
        /// The working "today" as a packed yyyyMMdd integer, used across the application in place
        /// of the system date.
        /// </summary>
        public static int LoginDate { get; set; }

        /// <summary>
        /// Draws a one-page A4 e-way bill from the e-invoice response saved on a voucher and
        /// returns the PDF bytes. It places a barcode and QR code, address blocks with state names
        /// looked up by GST state code, value totals, and transport and vehicle details at fixed
        /// coordinates.
        /// </summary>
        public static byte[] CreateEWayBillPaper(string id)
        {
            // The stored response JSON is in the voucher's Other10 field.
            var v = ApiHelper.Get<Voucher>(id,"N","");
            // Every occurrence of the text "System.Drawing.Bitmap" is removed before the JSON is
            // deserialized.
            var myRet = v.Other10.Replace("System.Drawing.Bitmap", "");

            RespPlGenIRN myPar = JsonConvert.DeserializeObject<RespPlGenIRN>(myRet);
            // The hi-IN culture gives the currency format below the rupee sign and Indian digit
            // grouping, for example ₹1,23,456.00.
            CultureInfo indianCultureInfo = new CultureInfo("hi-IN");

            // A4 is 595 by 842 points. Drawing on DirectContent uses page coordinates with the
            // origin at the bottom left, so larger y values sit higher on the page.
            Document document = new Document(PageSize.A4, 25, 25, 25, 15);
            MemoryStream memoryStream = new MemoryStream();
            PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
            document.Open();
            //Add barcode
            Zen.Barcode.Code128BarcodeDraw barcode = Zen.Barcode.BarcodeDrawFactory.Code128WithChecksum;
            // Code 128 barcode of the e-way bill number, placed in the lower part of the page
            // above the bill number printed at y 280.
            OblazoPdf.DrawImage(writer, barcode.Draw(myPar.EwbNo, 1), System.Drawing.Imaging.ImageFormat.Png, 270, 290, 80, 25);

            //Add QR
            Zen.Barcode.CodeQrBarcodeDraw QR = Zen.Barcode.BarcodeDrawFactory.CodeQr;
            // The QR code encodes the bill number, seller GSTIN and bill date joined by "/".
            OblazoPdf.DrawImage(writer, QR.Draw(myPar.EwbNo + "/" + myPar.ExtractedSignedInvoiceData.SellerDtls.Gstin + "/" + myPar.EwbDt, 1), System.Drawing.Imaging.ImageFormat.Png, 470, 735, 70, 70);

            // The image is loaded from a path relative to the current working directory.
            OblazoPdf.DrawImage(writer, "photo/ashokstambh.png", 80, 740, 45, 55);
            var p1 = writer.DirectContent;
            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, 275, 580, 275);
            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, 730, 580, 730);
            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, 625, 580, 625);

            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, 595, 305, 595);
            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, 505, 305, 505);
            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, 595, 40, 505);
            OblazoPdf.DrawLine(p1, "0,0,0", 1, 305, 595, 305, 505);

            OblazoPdf.DrawLine(p1, "0,0,0", 1, 315, 595, 580, 505);
            OblazoPdf.DrawLine(p1, "0,0,0", 1, 315, 505, 580, 505);
            OblazoPdf.DrawLine(p1, "0,0,0", 1, 315, 595, 315, 505);
            OblazoPdf.DrawLine(p1, "0,0,0", 1, 580, 595, 580, 505);

            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, 495, 580, 495);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 9, 1, "Government of India", 295, 775, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 11, 1, "e-Way Bill", 295, 760, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 8, 0, "1. E-WAY BILL Details", 40, 720, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 8, 0, "2. Address Details", 40, 615, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 8, 0, "3. Goods Details", 40, 485, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 1, myPar.EwbNo, 310, 280, 0);

            string transMode;
            // Only transport mode "1" has a label; every other code prints blank, here and in the
            // vehicle table.
            if (myPar.ExtractedSignedInvoiceData.EwbDtls.TransMode == "1")
            {
                transMode = "Road";
            }
            else
            {
                transMode = "";
            }
            string transactionType;
            // Having separate shipping details is what marks the supply as "Bill To-Ship To".
            if(myPar.ExtractedSignedInvoiceData.ShipDtls == null)
            {
                transactionType = "Regular";
            }
            else
            {
                transactionType = "Bill To-Ship To";
            }
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, myPar.EwbNo ?? "", 90, 700, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, transMode, 60, 680, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "Outward-Supply", 60, 660, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, myPar.Irn, 60, 640, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, myPar.EwbDt ?? "", 245, 700, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.SellerDtls.Gstin, 400, 700, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, myPar.EwbValidTill ?? "", 515, 700, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.EwbDtls.Distance.ToString() + " km", 245, 680, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.DocDtls.Typ + " - " + myPar.ExtractedSignedInvoiceData.DocDtls.No + " - " + myPar.ExtractedSignedInvoiceData.DocDtls.Dt, 255, 660, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, transactionType, 475, 660, 0);

            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "Please Refer IRN Print to view Goods Details", 50, 470, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "From", 40, 600, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "To", 315, 600, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "e-Way Bill No.: ", 40, 700, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "Mode: ", 40, 680, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "Type: ", 40, 660, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "IRN: ", 40, 640, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "Generated Date: ", 190, 700, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "Generated By: ", 350, 700, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "Valid Upto: ", 480, 700, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "Approx Distance: ", 190, 680, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "Document Details: ", 190, 660, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "Transaction Type: ", 420, 660, 0);

            string sName;
            string stCode;
            Dictionary<string, string> sellerStateQuery = new Dictionary<string, string>();
            sellerStateQuery.Add("select", "Name");
            // State codes are stored as two-digit strings, so 7 is padded to "07" while 27 stays
            // "27".
            if(myPar.ExtractedSignedInvoiceData.SellerDtls.Stcd < 10)
            {
                stCode = "0" + myPar.ExtractedSignedInvoiceData.SellerDtls.Stcd.ToString();
            }
            else
            {
                stCode = myPar.ExtractedSignedInvoiceData.SellerDtls.Stcd.ToString();
            }
            sellerStateQuery.Add("where", "GSTCode eq '" + stCode + "'");
            var sellerStates = ApiHelper.Get<State>(sellerStateQuery);
            // A State with that GSTCode must exist; the code takes the first match's Name without
            // checking for an empty result.
            sName = sellerStates.FirstOrDefault().Name;
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "GSTIN : " + myPar.ExtractedSignedInvoiceData.SellerDtls.Gstin, 45, 585, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.SellerDtls.LglNm, 45, 575, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, sName, 45, 565, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "", 45, 555, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "::Dispatch From", 45, 545, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.SellerDtls.Addr1, 45, 535, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.SellerDtls.Addr2, 45, 525, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.SellerDtls.Loc + " " + sName + " " + myPar.ExtractedSignedInvoiceData.SellerDtls.Pin.ToString(), 45, 515, 0);


            Dictionary<string, string> buyerStateQuery = new Dictionary<string, string>();
            buyerStateQuery.Add("select", "Name");
            if (myPar.ExtractedSignedInvoiceData.BuyerDtls.Stcd < 10)
            {
                stCode = "0" + myPar.ExtractedSignedInvoiceData.BuyerDtls.Stcd.ToString();
            }
            else
            {
                stCode = myPar.ExtractedSignedInvoiceData.BuyerDtls.Stcd.ToString();
            }
            buyerStateQuery.Add("where", "GSTCode eq '" + stCode + "'");
            var buyerStates = ApiHelper.Get<State>(buyerStateQuery);
            sName = buyerStates.FirstOrDefault().Name;
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "GSTIN : " + myPar.ExtractedSignedInvoiceData.BuyerDtls.Gstin, 320, 585, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.BuyerDtls.LglNm, 320, 575, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, sName , 320, 565, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "", 320, 555, 0);

            Dictionary<string, string> shipStateQuery = new Dictionary<string, string>();
            shipStateQuery.Add("select", "Name");

            // With separate ship-to details, that address fills the right box below the buyer;
            // otherwise the buyer's own address is repeated as the ship-to address.
            if (myPar.ExtractedSignedInvoiceData.ShipDtls != null)
            {
                // Like seller and buyer, the ship-to state code is zero-padded to two digits.
                shipStateQuery.Add("where", "GSTCode eq '" + myPar.ExtractedSignedInvoiceData.ShipDtls.Stcd.ToString().PadLeft(2, '0') + "'");
                var shipStates = ApiHelper.Get<State>(shipStateQuery);
                sName = shipStates.FirstOrDefault().Name;
                OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "::Ship To::", 320, 545, 0);
                OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.ShipDtls.Addr1, 320, 535, 0);
                OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.ShipDtls.Addr2, 320, 525, 0);
                OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.ShipDtls.Loc + " " + sName + " " + myPar.ExtractedSignedInvoiceData.ShipDtls.Pin.ToString(), 320, 515, 0);
            }
            else
            {
                if (myPar.ExtractedSignedInvoiceData.BuyerDtls.Stcd < 10)
                {
                    stCode = "0" + myPar.ExtractedSignedInvoiceData.BuyerDtls.Stcd.ToString();
                }
                else
                {
                    stCode = myPar.ExtractedSignedInvoiceData.BuyerDtls.Stcd.ToString();
                }
                shipStateQuery.Add("where", "GSTCode eq '" + stCode + "'");
                var shipStates = ApiHelper.Get<State>(shipStateQuery);
                sName = shipStates.FirstOrDefault().Name;
                OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, "::Ship To::", 320, 545, 0);
                OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.BuyerDtls.Addr1, 320, 535, 0);
                OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.BuyerDtls.Addr2, 320, 525, 0);
                OblazoPdf.DrawText(p1, "", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.BuyerDtls.Loc + " " + sName + " " + myPar.ExtractedSignedInvoiceData.BuyerDtls.Pin.ToString(), 320, 515, 0);
            }
            // Baseline for the value and transport sections; the rows below are offsets from it,
            // so moving y shifts the whole lower block together.
            int y = 455;
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, "Tot. Taxable Amt. ", 40, y, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, "CGST Amt. ", 150, y, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, "SGST Amt. ", 220, y, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, "IGST Amt. ", 305, y, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, "CESS Amt. ", 390, y, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, "CESS Non.Advol Amt. ", 470, y, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, "Other Amt. ", 40, y - 15, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, "Total Inv. Amt.", 140, y - 15, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, "Transporter ID & Name : ", 40, y - 50, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, "Transporter Doc. No. & Date : ", 315, y - 50, 0);


            // Each amount is formatted as currency, so each value prints with the rupee sign and
            // two decimals.
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 6, 0, string.Format(indianCultureInfo, "{0:C}", myPar.ExtractedSignedInvoiceData.ValDtls.AssVal), 90, y, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 6, 0, string.Format(indianCultureInfo, "{0:C}", myPar.ExtractedSignedInvoiceData.ValDtls.CgstVal), 180, y, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 6, 0, string.Format(indianCultureInfo, "{0:C}", myPar.ExtractedSignedInvoiceData.ValDtls.SgstVal), 250, y, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 6, 0, string.Format(indianCultureInfo, "{0:C}", myPar.ExtractedSignedInvoiceData.ValDtls.IgstVal), 335, y, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 6, 0, string.Format(indianCultureInfo, "{0:C}", myPar.ExtractedSignedInvoiceData.ValDtls.CesVal), 425, y, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 6, 0, string.Format(indianCultureInfo, "{0:C}", myPar.ExtractedSignedInvoiceData.ValDtls.StCesVal), 535, y, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 6, 0, string.Format(indianCultureInfo, "{0:C}", myPar.ExtractedSignedInvoiceData.ValDtls.OthChrg), 70, y - 15, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 6, 0, string.Format(indianCultureInfo, "{0:C}", myPar.ExtractedSignedInvoiceData.ValDtls.TotInvVal), 180, y - 15, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.EwbDtls.TransId + " " + myPar.ExtractedSignedInvoiceData.EwbDtls.TransName, 120, y - 50, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, myPar.ExtractedSignedInvoiceData.EwbDtls.TransDocNo + " " + myPar.ExtractedSignedInvoiceData.EwbDtls.TransDocDt, 400, y - 50, 0);

            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "4. Transportation Details", 40, y - 35, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "5. Vehicle Details", 40, y - 75, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "Mode", 45, y - 95, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "Vehicle/Trans ", 85, y - 90, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "Doc. No. & Dt.", 85, y - 100, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "From", 195, y - 95, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "Entered Date", 280, y - 95, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "Entered By", 360, y - 95, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "CEWB No.", 450, y - 90, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "(If Any)", 450, y - 100, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "Multi Veh.Info", 515, y - 90, 0);
            OblazoPdf.DrawText(p1, "Bold", "", "0,0,0", 7, 0, "(If Any)", 515, y - 100, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, transMode, 45, y - 115, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, myPar.ExtractedSignedInvoiceData.EwbDtls.VehNo + " & " + myPar.ExtractedSignedInvoiceData.EwbDtls.TransDocNo + " & " + myPar.ExtractedSignedInvoiceData.EwbDtls.TransDocDt, 85, y - 115, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, myPar.ExtractedSignedInvoiceData.SellerDtls.Loc, 195, y - 115, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, myPar.EwbDt ?? "", 280, y - 115, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, myPar.ExtractedSignedInvoiceData.SellerDtls.Gstin, 360, y - 115, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, "-", 455, y - 115, 0);
            OblazoPdf.DrawText(p1, "", "", "0,0,0", 6, 0, "-", 520, y - 115, 0);


            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, y - 25, 580, y - 25);

            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, y - 60, 580, y - 60);

            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, y - 80, 580, y - 80);
            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, y - 105, 580, y - 105);

            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, y - 80, 40, y - 105);
            OblazoPdf.DrawLine(p1, "0,0,0", 1, 580, y - 80, 580, y - 105);
            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, y - 105, 40, y - 120);
            OblazoPdf.DrawLine(p1, "0,0,0", 1, 580, y - 105, 580, y - 120);

            OblazoPdf.DrawLine(p1, "0,0,0", 1, 40, y - 120, 580, y - 120);

            // Keeps memoryStream open when the document closes, so it stays usable after ToArray.
            writer.CloseStream = false;
            document.Close();
            // The document must be closed before this point for the bytes to form a complete PDF.
            return memoryStream.ToArray();
        }
    }
}
