// Stand-in for the events API server the game's EventSystemController talks to: runs the server
// on 127.0.0.1 until the process is stopped (Ctrl+C).
// Usage: dotnet run --project stubs/EventsApi -- PORT EVENTSFILE
using System;
using System.Threading;

namespace EventsApi
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: EventsApi PORT EVENTSFILE");
				return 2;
			}
			EventsServer server = new EventsServer(int.Parse(args[0]), args[1]);
			server.Start();
			Console.WriteLine("Events API on " + server.url + " (events from " + server.eventsFile + "); Ctrl+C stops it");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
