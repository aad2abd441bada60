namespace MeldeTix
{
    /// <summary>
    /// The splash window with its own line of text, shown while a page loads or a job runs.
    /// </summary>
    public class Win_PreLoader : Win_Welcome
    {
        public Win_PreLoader(string text)
        {
            lblText.Text = text;
        }
    }
}
