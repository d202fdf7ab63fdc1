using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>The stub server every test process runs behind, as its HTTP proxy.</summary>
public static class Server
{
	public static readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests", "server-" + Guid.NewGuid().ToString("N"));
	public static Process Process;
	public static int Port;

	[ModuleInitializer]
	internal static void Start()
	{
		Process = Program.StartServer(Folder, Port);
		Port = new Uri(Environment.GetEnvironmentVariable("http_proxy")).Port;
	}

	public static void Stop()
	{
		Process.Kill();
		Process.WaitForExit();
	}

	/// <summary>The stats the server holds for that player, empty before any.</summary>
	public static string Stats(int player)
	{
		string file = Path.Combine(Folder, "stats", player + ".json");
		return File.Exists(file) ? File.ReadAllText(file) : "";
	}
}
