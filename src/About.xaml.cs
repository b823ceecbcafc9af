/*
 * Fills the about window's two text blocks from the running assembly: its name, and its version
 * after a Chinese label.
 */
using System.Reflection;
using System.Windows;

namespace FenleFen
{
    /// <summary>
    /// 关于窗口
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            tbName.Text = name.Name;
            tbVersion.Text = "版本 " + name.Version;
        }
    }
}
