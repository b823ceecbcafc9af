/*
 * A dialog that asks for a city name and hands it back through the public City field.
 */
using System.Windows;

namespace FenleFen
{
    /// <summary>
    /// 更改城市的对话框
    /// </summary>
    public partial class wMessageBox : Window
    {
        public string City;

        public wMessageBox()
        {
            InitializeComponent();
            tbCity.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            //城市为空时不关闭
            if (tbCity.Text.Trim() == "")
                return;
            City = tbCity.Text.Trim();
            // City is set before DialogResult because setting DialogResult closes a window opened
            // with ShowDialog, which then returns true.
            DialogResult = true;
        }
    }
}
