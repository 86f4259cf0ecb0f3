/*
 * Entry point that runs Program.Run on a single-threaded apartment thread and returns its result
 * as the exit code.
 */
using System;

internal static class Launcher
{
	[STAThread]
	public static int Main(string[] args)
	{
	    return Program.Run(args);
	}
}
