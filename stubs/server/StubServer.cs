// Stand-in for the game's two servers, the stats server (stats-server.example) and the game server
// (game-server.example), on 127.0.0.1 with the port from its arguments. The game reaches it as its
// HTTP proxy. Players, their stats and the uploaded screenshots are kept in the folder given as the
// second argument.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class StubServer
{
	public static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : "8080";
		string folder = args.Length > 1 ? args[1] : "server-data";
		Directory.CreateDirectory(Path.Combine(folder, "stats"));
		Directory.CreateDirectory(Path.Combine(folder, "screenshots"));
		string playersFile = Path.Combine(folder, "players.json");
		object gate = new object();

		WebApplicationBuilder builder = WebApplication.CreateBuilder();
		builder.Logging.ClearProviders();
		WebApplication app = builder.Build();
		app.Urls.Add("http://127.0.0.1:" + port);

		Dictionary<string, int> Players() =>
			File.Exists(playersFile) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(playersFile)) : new Dictionary<string, int>();

		void Log(string text) => Console.WriteLine("[server] " + text);

		app.MapGet("/", () => "OK");

		app.MapPost("/admin_panel/php/create_player.php", async (HttpRequest request) =>
		{
			IFormCollection form = await request.ReadFormAsync();
			string device = form["unique_device_id"];
			if (string.IsNullOrEmpty(device)) return Results.Json(new { error = "unique_device_id missing" });
			lock (gate)
			{
				Dictionary<string, int> players = Players();
				if (!players.TryGetValue(device, out int id))
				{
					id = players.Count == 0 ? 1 : players.Values.Max() + 1;
					players[device] = id;
					File.WriteAllText(playersFile, JsonSerializer.Serialize(players));
				}
				Log("player " + id + " for device " + device);
				return Results.Json(new { success = true, player_id = id });
			}
		});

		app.MapPost("/admin_panel/php/add_stat.php", async (HttpRequest request) =>
		{
			IFormCollection form = await request.ReadFormAsync();
			int.TryParse(form["player_id"], out int id);
			string data = form["data_to_update"];
			if (!Players().ContainsValue(id)) return Results.Json(new { error = "unknown player_id " + form["player_id"] });
			try { JsonDocument.Parse(data).Dispose(); }
			catch (JsonException e) { return Results.Json(new { error = "data_to_update is not JSON: " + e.Message }); }
			File.WriteAllText(Path.Combine(folder, "stats", id + ".tmp"), data);
			File.Move(Path.Combine(folder, "stats", id + ".tmp"), Path.Combine(folder, "stats", id + ".json"), true);
			Log("stats of player " + id + ": " + data);
			return Results.Json(new { success = true });
		});

		app.MapPost("/php_scripts/screenshot_upload.php", async (HttpRequest request) =>
		{
			IFormCollection form = await request.ReadFormAsync();
			IFormFile file = form.Files["the_file"];
			if (file == null) return Results.Json(new { error = "the_file missing" });
			string name = Path.GetFileName(file.FileName);
			using (FileStream stream = File.Create(Path.Combine(folder, "screenshots", name))) await file.CopyToAsync(stream);
			Log("screenshot " + name + " stored, " + file.Length + " bytes");
			return Results.Json(new { success = true, file = name });
		});

		app.MapGet("/screenshots/{name}", (string name) =>
		{
			string path = Path.Combine(folder, "screenshots", Path.GetFileName(name));
			return File.Exists(path) ? Results.File(File.ReadAllBytes(path), "image/png") : Results.NotFound();
		});

		Log("listening on 127.0.0.1:" + port + ", data in " + Path.GetFullPath(folder));
		app.Run();
	}
}
