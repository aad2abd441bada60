/*
 * A small entry dialog for a rate and an amount that the caller reads from public fields after it
 * closes. Enter moves focus from rate to amount to the Add button. Add parses both boxes and
 * closes. Escape closes without parsing, so the fields keep their last values, which are 0 unless
 * Add succeeded.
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
    /// Interaction logic for Win_Jewellers.xaml
    /// </summary>
    /// 

    public partial class Win_Jewellers : Window
    {
        /// <summary>
        /// Results for the caller, set only by Click_AddRecord.
        /// </summary>
        public decimal Rate;
        public decimal Amount;

        public Win_Jewellers()
        {
            InitializeComponent();
            Rate = 0;
            Amount = 0;
            // The box is focused and then filled, and SelectAll runs last, so the initial "0" is
            // selected and the first keystroke replaces it.
            txtRate.Focus();
            txtRate.Text = Rate.ToString();
            txtAmt.Text = Amount.ToString();
            txtRate.SelectAll();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void txtRate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    txtAmt.Focus();
                    txtAmt.SelectAll();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void txtAmt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    btnAdd.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Click_AddRecord(object sender, RoutedEventArgs e)
        {
            try
            {
                // If either parse fails, a message is shown and the window stays open. When only
                // the amount is bad, Rate has already taken the new value.
                Rate = decimal.Parse(txtRate.Text);
                Amount = decimal.Parse(txtAmt.Text);

                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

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
