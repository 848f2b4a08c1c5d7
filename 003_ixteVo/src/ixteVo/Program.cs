/*
 * Entry point: with no arguments it runs the wsFrontPanel window, otherwise it hands the arguments
 * to CmdLine.AutoRun and returns that result as the exit code.
 */
using System;
using System.Windows.Forms;

namespace ixteVo
{
	/// <summary>
	/// Class with program entry point.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// Program entry point.
		/// </summary>
		[STAThread]
		private static int Main(string[] args)
		{            
            // The window path always exits with 0.
            int rv = 0;
			if (args == null || args.Length == 0 )
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new wsFrontPanel());
            }
            else
            {                
                CmdLine cmdLine = new CmdLine();
                rv = cmdLine.AutoRun(args);                
            }            
            return rv;
		}
	}
}
