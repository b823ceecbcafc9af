using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace FenleFen
{
    public partial class App
    {
    }
}
