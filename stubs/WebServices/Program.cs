// Stand-in for the two servers that HamsterX calls and that cannot be had here, written for this game:
// the game's highscore server (ld34_highscore.php) and the image host that ScreenshotUtil uploads to.
// One small web program on 127.0.0.1; the http_proxy setting sends the scripts' requests to it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class WebServices {
	public static void Main(string[] args) {
		WebApplication app = Start(args.Length > 0 ? int.Parse(args[0]) : 8034);
		Console.WriteLine("HamsterX web stand-ins on " + app.Urls.First());
		app.WaitForShutdown();
	}

	// Starts both services on the port (0: a free one) and returns at once.
	public static WebApplication Start(int port) {
		WebApplicationBuilder builder = WebApplication.CreateBuilder();
		builder.Logging.ClearProviders();
		WebApplication app = builder.Build();
		app.Urls.Add("http://127.0.0.1:" + port);
		var scores = new List<KeyValuePair<string, int>>();
		var images = new List<byte[]>();

		app.MapGet("/misc/ld34/ld34_highscore.php", (HttpRequest request) => {
			lock (scores) {
				if (request.Query["cmd"] == "set") {
					scores.Add(new KeyValuePair<string, int>(request.Query["playername"], int.Parse(request.Query["score"], CultureInfo.InvariantCulture)));
					return "ok";
				}
				int offset = int.TryParse(request.Query["offset"], out offset) ? offset : 0;
				var best = scores.OrderByDescending(s => s.Value).Skip(offset).ToList();
				return "ok\ncount\t" + best.Count + string.Concat(best.Select(s => "\n" + s.Key.Replace('\t', ' ').Replace('\n', ' ') + "\t" + s.Value));
			}
		});

		app.MapPost("/api/upload.xml", async (HttpRequest request) => {
			IFormCollection form = await request.ReadFormAsync();
			int id;
			lock (images) {
				images.Add(Convert.FromBase64String(form["image"]));
				id = images.Count - 1;
			}
			string link = "http://" + request.Host + "/i/" + id + ".png";
			return Results.Text("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<rsp stat=\"ok\"><imgur_page>" + link + "</imgur_page></rsp>", "text/xml");
		});

		app.MapGet("/i/{id:int}.png", (int id) => {
			lock (images) return id < images.Count ? Results.Bytes(images[id], "image/png") : Results.NotFound();
		});

		app.Start();
		return app;
	}
}
