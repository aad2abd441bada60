// Stand-in for the WPF toolkit's AutoCompleteBox (assembly DotNetProjects.Input.Toolkit), which is not
// served here: an editable text box that completes what is typed from the entries of its ItemsSource.
namespace System.Windows.Controls
{
    public class AutoCompleteBox : ComboBox
    {
        public AutoCompleteBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = true;
            StaysOpenOnEdit = true;
            DisplayMemberPath = "Name";
        }
    }
}
