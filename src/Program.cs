/*
 * Enables visual styles, sets the default text rendering, then runs Form1 on the STA main thread
 * until the form closes.
 */
using System;
using System.Windows.Forms;

namespace OWLIFTReadCS
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
