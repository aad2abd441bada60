/*
 * A dialog for changing the login date within the range set by Utility.StartDate and
 * Utility.EndDate. Pressing Enter validates the typed text. An out-of-range date restores the
 * previous value, reselects it, and shows the reason in lblError. A valid date is stored in
 * LoginDate, normalised to "dd-MMM-yyyy", and closes the window when Enter came from txtLoginDate.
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
    /// Interaction logic for Win_LoginDate.xaml
    /// </summary>
    /// 

    public partial class Win_LoginDate : Window
    {
        /// <summary>
        /// The result for the caller. It keeps its incoming value if Escape is used or validation
        /// fails.
        /// </summary>
        public DateTime LoginDate;

        public Win_LoginDate(DateTime loginDate)
        {
            InitializeComponent();

            try
            {
                InitializeComponent();
                LoginDate = loginDate;
                // Day, abbreviated month name and four-digit year, the same format used to
                // normalise the text after a valid Enter.
                txtLoginDate.Text = LoginDate.ToString("dd-MMM-yyyy");
                txtLoginDate.Focus();
                txtLoginDate.SelectAll();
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
                if (e.Key == Key.Escape)
                {
                    this.Close();
                }


                if (e.Key == Key.Return)
                {
                    lblError.Text = "";
                    try
                    {
                        // The end date goes through a "dd-MMM-yyyy" round trip to drop its time
                        // part. The comparison is strict, so a date equal to the start or end day
                        // is accepted.
                        if (Utility.ToDate(txtLoginDate.Text) > Utility.ToDate(Utility.ToDate(Utility.EndDate).ToString("dd-MMM-yyyy")))
                        {
                            txtLoginDate.Text = LoginDate.ToString("dd-MMM-yyyy");
                            txtLoginDate.Focus();
                            txtLoginDate.SelectAll();
                            throw new Exception("Login Date must be smaller than the End Date");
                        }
                        if (Utility.ToDate(txtLoginDate.Text) < Utility.ToDate(Utility.ToDate(Utility.StartDate).ToString("dd-MMM-yyyy")))
                        {
                            txtLoginDate.Text = LoginDate.ToString("dd-MMM-yyyy");
                            txtLoginDate.Focus();
                            txtLoginDate.SelectAll();
                            throw new Exception("Login Date must be greater than the Start Date");
                        }

                        // e.Source is the element that received Enter. When that is not a TextBox,
                        // the date is still stored but the window stays open.
                        TextBox tb = e.Source as TextBox;
                        if (tb != null)
                        {
                            tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                        LoginDate = Utility.ToDate(txtLoginDate.Text);
                        txtLoginDate.Text = LoginDate.ToString("dd-MMM-yyyy");

                        // Only Enter pressed in the date box itself closes the dialog.
                        if (tb != null && tb.Name == "txtLoginDate")
                        {
                            this.Close();
                        }

                        e.Handled = true;
                    }
                    catch (Exception ex)
                    {
                        // Validation and parse errors land here and show in lblError while the
                        // window stays open.
                        lblError.Text = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Both focus handlers delegate to Utility's shared text box behaviour.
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
