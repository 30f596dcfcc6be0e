using System;
using System.IO;
using Xunit;

// The game keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Output
{
	/// <summary>What the action prints to the console.</summary>
	public static string Of( Action action )
	{
		TextWriter console = Console.Out;
		var printed = new StringWriter();
		Console.SetOut( printed );
		try { action(); }
		finally { Console.SetOut( console ); }
		return printed.ToString();
	}
}
