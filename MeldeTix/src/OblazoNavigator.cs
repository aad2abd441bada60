using System.Windows.Controls;

namespace MeldeTix
{
    /// <summary>
    /// Moves between pages in the main window's frame; the frame's journal is the back stack.
    /// </summary>
    public static class OblazoNavigator
    {
        private static Frame MainFrame
        {
            get { return Utility.mainWindow.MainFrame; }
        }

        public static void Navigate(Page page)
        {
            MainFrame.Navigate(page);
        }

        /// <summary>
        /// Returns to the page shown before; with none left the frame is emptied.
        /// </summary>
        public static void GoBack()
        {
            if (MainFrame.CanGoBack)
            {
                MainFrame.GoBack();
            }
            else
            {
                MainFrame.Navigate(null);
                ClearStack();
            }
        }

        public static void ClearStack()
        {
            while (MainFrame.RemoveBackEntry() != null)
            {
            }
        }
    }
}
