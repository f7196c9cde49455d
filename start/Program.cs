// The start program: plays Unity's part for the stand-ins. It builds the first level (the splash)
// and reads one command a line on standard input (see README.md).
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		new Shell(Console.Out).Run(Console.In);
		return 0;
	}
}
