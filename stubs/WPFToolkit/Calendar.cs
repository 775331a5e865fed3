// Stand-in for the WPF toolkit assembly that RTCWindow.xaml names (the package is not served): its
// calendar is WPF's own, which does the work. See shared/standins.md and the README.
namespace Microsoft.Windows.Controls
{
    public class Calendar : System.Windows.Controls.Calendar
    {
    }
}
