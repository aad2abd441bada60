/*
 * Shows the tax breakdown of one voucher item and lets the user edit its amounts. The constructor
 * copies the percentages and amounts of the passed VoucherMeta into text boxes. Every key press in
 * the window then parses the five amount boxes back into the object held in voucherMeta1. The
 * percentage boxes are only displayed and are never read back.
 */
using BusinessLogic;
using FluentValidation;
using FluentValidation.Results;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using ClosedXML.Excel;
using Newtonsoft.Json;
using RestSharp;
using MeldeTix.Models;
using System.Data.SqlClient;


namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_ItemDetails.xaml
    /// </summary>
    /// 

    public partial class Win_ItemDetails : Window
    {
        /// <summary>
        /// Replaced by the constructor's voucherMeta argument, so the key handler writes into the
        /// object the caller passed in.
        /// </summary>
        VoucherMeta voucherMeta1 = new VoucherMeta();

        public Win_ItemDetails(VoucherMeta voucherMeta, string Alias = "")
        {
            try
            {
                InitializeComponent();
                this.voucherMeta1 = voucherMeta;
                txtItemName.Text = "Item Name : " + voucherMeta.ItemNameV;
                txtCGSTPer.Text = voucherMeta.CPer.ToString();
                txtCGSTAmt.Text = voucherMeta.CAmt.ToString();
                txtSGSTPer.Text = voucherMeta.SPer.ToString();
                txtSGSTAmt.Text = voucherMeta.SAmt.ToString();
                txtIGSTPer.Text = voucherMeta.IPer.ToString();
                txtIGSTAmt.Text = voucherMeta.IAmt.ToString();
                txtTCSPer.Text = voucherMeta.TPer.ToString();
                txtTCSAmt.Text = voucherMeta.TAmt.ToString();
                txtTDSPer.Text = voucherMeta.TDSPer.ToString();
                txtTDSAmt.Text = voucherMeta.TDSAmt.ToString();

                // The match is exact and case-sensitive, so any other alias, including the default
                // empty one, leaves the TCS and TDS rows visible.
                if(Alias == "GST Inward" || Alias == "GST Outward" || Alias == "RCM")
                {
                    lblTCS.Visibility = Visibility.Collapsed;
                    lblTDS.Visibility = Visibility.Collapsed;
                    txtTCSPer.Visibility = Visibility.Collapsed;
                    txtTDSPer.Visibility = Visibility.Collapsed;
                    txtTCSAmt.Visibility = Visibility.Collapsed;
                    txtTDSAmt.Visibility = Visibility.Collapsed;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // This runs in the preview phase, before the pressed key reaches the text box, so
                // it stores the text as it stood before that key. An empty box is skipped and
                // keeps the previous amount. A parse failure shows a message and stops the
                // remaining fields and the Escape close.
                if(txtCGSTAmt.Text != "")
                {
                    voucherMeta1.CAmt = Decimal.Parse(txtCGSTAmt.Text);
                }
                if(txtSGSTAmt.Text != "")
                {
                    voucherMeta1.SAmt = Decimal.Parse(txtSGSTAmt.Text);
                }
                if(txtIGSTAmt.Text != "")
                {
                    voucherMeta1.IAmt = Decimal.Parse(txtIGSTAmt.Text);
                }
                if (txtTCSAmt.Text != "")
                {
                    voucherMeta1.TAmt = Decimal.Parse(txtTCSAmt.Text);
                }
                if (txtTDSAmt.Text != "")
                {
                    voucherMeta1.TDSAmt = Decimal.Parse(txtTDSAmt.Text);
                }

                // Checked after the amounts are stored, so pressing Escape saves the current text
                // and then closes.
                if (e.Key == Key.Escape)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Both focus handlers delegate to Utility, so these boxes behave like the other windows'
        /// text boxes on entry and exit.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Utility.LostFocus(sender, e);
        }

        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            Utility.GotFocus(sender, e);
        }
    }
}
