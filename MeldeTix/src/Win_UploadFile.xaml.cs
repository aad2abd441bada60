/*
 * Uploads one local file against a voucher. The file is read in full from the path in the text box
 * and converted to Base64. It is then passed to ApiHelper.UploadFile with the voucher id and the
 * extension given by the caller. A success message is shown and the window closes; any read or
 * upload error is shown, and the window stays open.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.IO;
using MeldeTix.Models;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_UploadFile.xaml
    /// </summary>
    public partial class Win_UploadFile : Window
    {
        string FileExtension;
        string Voucher_Id;
        /// <summary>
        /// Stored for the initial text only; the upload reads whatever path the text box holds when
        /// clicked.
        /// </summary>
        string FileName;
        public Win_UploadFile(string VoucherId, string FileName,string FileExtension) {
            this.InitializeComponent();
            Voucher_Id = VoucherId;
            this.FileName = FileName;
            this.txtFile.Text = FileName;
            this.FileExtension = FileExtension;
            this.btnUpload.Focus();
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            try {
                if (e.Key == Key.Escape) {
                    this.Close();
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnUpload_Click(object sender,RoutedEventArgs e) {
            try { 
                // An empty path does nothing and leaves the window open.
                if (!String.IsNullOrEmpty(txtFile.Text)) {
                    // The whole file is held in memory, and Base64 grows it by a third: 3 bytes
                    // become 4 characters, so a 300 KB file sends about 400 KB of text.
                    byte[] fileBytes = File.ReadAllBytes(txtFile.Text);
                    string base64String = Convert.ToBase64String(fileBytes);
                    
                    // The extension comes from the constructor, not from the path typed in the
                    // box.
                    ApiHelper.UploadFile(Voucher_Id, base64String, FileExtension);
                    MessageBox.Show("Uploaded Successfully");
                    this.Close();
                }
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBox_LostFocus(Object sender, RoutedEventArgs e) {
            Utility.LostFocus(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e) {
            Utility.GotFocus(sender, e);
        }
    }
}
