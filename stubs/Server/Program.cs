// Stand-in host for the game's web services: starts StubServer on 127.0.0.1 at the port STUB_SERVER_PORT
// (default 8765) and runs until the process is killed.
using System;
using System.Threading;

namespace Server
{
	public static class Program
	{
		public static void Main()
		{
			StubServer server = new StubServer();
			server.Start();
			Console.WriteLine("StubServer listening on http://127.0.0.1:" + server.Port + "/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
