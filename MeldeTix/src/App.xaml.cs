using System.Windows;

namespace MeldeTix{
    public partial class App : Application{
    }
}
