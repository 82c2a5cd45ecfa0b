// 例: dotnet run --project example -- SCENE [STEP ...]
// システムのオブジェクトを作り、SCENE を読み込み (前にログインした端末ならタイトルからログインしてから)、手順を順に実行し、最後に画面をダンプする
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		// Without a scene name the usage line is printed and the process exits with code 2.
		if (args.Length == 0) {
			Console.Error.WriteLine("usage: dotnet run --project example -- SCENE [frames:N | call:Type.Method[:arg] | text:Path=value | slider:Path=value | drag:Path=dx,dy | touch:x,y | move:x,y | release | tilt:x,y | dump] ...");
			return 2;
		}
		// Steps run in command-line order, and an exception in any of them ends the run before the
		// final dump.
		Host.StartAsPlayer(args[0]);
		for (int i = 1; i < args.Length; i++) Host.Step(args[i]);
		Console.Write(Host.Dump());
		// The in-process server is stopped only after the last dump.
		Host.Server.Stop();
		return 0;
	}
}
