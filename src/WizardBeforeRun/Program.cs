using System;
using System.Windows.Forms;

namespace WizardBeforeRun
{
    static class Program
    {
        /// <summary>
        /// Form2 hands over to the progress window and then closes itself, so the program runs
        /// until its last window is closed rather than until Form2 closes.
        /// </summary>
        [STAThread]
        static void Main()
        {
            EventHandler exitWithLastWindow = delegate { if (Application.OpenForms.Count == 0) Application.ExitThread(); };
            Application.Idle += exitWithLastWindow;
            new Form2().Show();
            Application.Run();
            Application.Idle -= exitWithLastWindow;
        }
    }
}
