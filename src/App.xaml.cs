using System.Windows;

namespace Throughline
{
    public partial class App : System.Windows.Application
    {
    }
}
