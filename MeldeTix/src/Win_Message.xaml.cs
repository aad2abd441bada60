/*
 * A message box with up to three buttons. Each non-empty caption shows its button and an empty one
 * collapses it. The caller reads MyResult after the window closes to learn which button answered.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeTix
{
    /// <summary>
    /// Interaction logic for Win_Message.xaml
    /// </summary>
    public partial class Win_Message : Window
    {
        /// <summary>
        /// The button pressed. Escape closes with the last button's answer, as if it was pressed.
        /// </summary>
        public Utility.MessageResult MyResult;

        public Win_Message(string msg, string b1, string b2, string b3, int width)
        {
            InitializeComponent();
            lblMessage.Text = msg;
            lblMessage.Width = width;
            SetButton(btn1, b1);
            SetButton(btn2, b2);
            SetButton(btn3, b3);
            // The default is the highest-numbered button with a caption. For example, captions
            // "Yes", "No", "" give Button2, and with only b1 set it is Button1.
            MyResult = string.IsNullOrEmpty(b3) ? (string.IsNullOrEmpty(b2) ? Utility.MessageResult.Button1 : Utility.MessageResult.Button2) : Utility.MessageResult.Button3;
            btn1.Focus();
        }

        private static void SetButton(Button btn, string text)
        {
            btn.Content = text;
            btn.Visibility = string.IsNullOrEmpty(text) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Any sender other than btn1 or btn2 counts as Button3, so all three buttons can share
            // this one handler.
            MyResult = sender == btn1 ? Utility.MessageResult.Button1 : sender == btn2 ? Utility.MessageResult.Button2 : Utility.MessageResult.Button3;
            Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
