// Stand-in for the two names of WPF that the tested files of src/ use, for the test project only
// (WPF does not run off Windows; src/ builds against WPF's own): MessageBox.Show writes its text to
// standard error, and the namespace System.Windows.Threading exists so that its using compiles.
using System;

namespace System.Windows
{
    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            Console.Error.WriteLine(messageBoxText);
        }
    }
}

namespace System.Windows.Threading
{
}
