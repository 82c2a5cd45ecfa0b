// ゲームサーバーのスタンドイン: 単独で動かす入口。dotnet run --project stubs/GameServer [-- PORT [SETTINGS [DATA [MASTER]]]]
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 0;
			var server = new Server(port, args.Length > 1 ? args[1] : null, args.Length > 2 ? args[2] : null, args.Length > 3 ? args[3] : null);
			server.Start();
			Console.WriteLine("GameServer: " + server.BaseUrl + server.Settings.ApiEndPoint + " (settings " + server.Settings.Path + ", users " + server.Users.Folder + ", master " + server.Master.Folder + ")");
			var quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
			quit.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
