// Stand-in for the game's servers: starts and stops them all on 127.0.0.1 (version control, auth, game, connect battle, resources, web pages).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace StandIn.Server
{
	public class StandInOptions
	{
		/// <summary>
		/// The auth server's port. StartMain forms the auth address as "ws://" + the version
		/// control's authUrl + ":9003", so the game finds the auth server by itself only on 9003;
		/// 0 takes a free port, which the caller then has to map.
		/// </summary>
		public int AuthPort = 9003;
		/// <summary>HTTP: the version control address, the resources and the web pages. 0 takes a free port.</summary>
		public int HttpPort = 0;
		public int GamePort = 0;
		public int ConnectBattlePort = 0;
		/// <summary>The chat (XMPP) address given in the auth information; nothing here listens on it.</summary>
		public int ChatPort = 5222;
		/// <summary>The player's starting data; default: player.json beside this program. The jobs' data files (data/*.json beside it) add their sections.</summary>
		public string PlayerDataPath;
		/// <summary>The game's text assets served in bundles; default: the Resources folder beside this program (the game's build copies it there).</summary>
		public string TextAssetsDirectory;
		/// <summary>Placeholder bundles ("path,Type" per line); default: bundles.txt beside this program.</summary>
		public string PlaceholderListPath;
		/// <summary>Seconds between heartbeats on the game and connect battle servers; 0 sends none.</summary>
		public int HeartbeatSeconds = 15;
		/// <summary>The version control's "exchange" answer.</summary>
		public bool Exchange = false;
		public Action<string> Log = Console.WriteLine;
	}

	/// <summary>
	/// The game's servers on this machine: call Start, point the game at the addresses it
	/// returns, and Stop when done. Everything listens on 127.0.0.1 only.
	/// </summary>
	public class StandInServers : IDisposable
	{
		public const string Host = "127.0.0.1";

		private WebApplication app;
		private readonly CancellationTokenSource stop = new CancellationTokenSource();

		public StandInOptions Options { get; private set; }
		public PlayerState State { get; private set; }
		public ResourceServer Resources { get; private set; }
		/// <summary>The RC4 key the last key exchange gave the game, which the game server's encrypted fields use.</summary>
		public byte[] SharedKey { get; set; }

		public int HttpPort { get; private set; }
		public int AuthPort { get; private set; }
		public int GamePort { get; private set; }
		public int ConnectBattlePort { get; private set; }
		public int ChatPort { get { return Options.ChatPort; } }

		/// <summary>http://127.0.0.1:port</summary>
		public string HttpUrl { get { return "http://" + Host + ":" + HttpPort; } }
		/// <summary>The version control address StartMain asks (its query string is ignored).</summary>
		public string VersionControlUrl { get { return HttpUrl + "/vc-manager/addr"; } }
		/// <summary>res_addr: the game adds "/AssetBundles/Android/".</summary>
		public string ResourceUrl { get { return HttpUrl + "/res"; } }
		public string AuthUrl { get { return "ws://" + Host + ":" + AuthPort; } }
		public string GameUrl { get { return "ws://" + Host + ":" + GamePort; } }
		public string ConnectBattleUrl { get { return "ws://" + Host + ":" + ConnectBattlePort; } }

		private StandInServers(StandInOptions _options)
		{
			Options = _options;
		}

		public void Log(string _line)
		{
			if (Options.Log != null)
			{
				Options.Log("[server] " + _line);
			}
		}

		/// <summary>Starts all the servers and returns once they listen.</summary>
		public static StandInServers Start(StandInOptions _options = null)
		{
			var servers = new StandInServers(_options ?? new StandInOptions());
			servers.Run();
			return servers;
		}

		private void Run()
		{
			string dir = AppContext.BaseDirectory;
			State = PlayerState.Load(Options.PlayerDataPath ?? Path.Combine(dir, "player.json"), Path.Combine(dir, "data"));
			Resources = new ResourceServer(Options.TextAssetsDirectory ?? Path.Combine(dir, "Resources"),
			                               Options.PlaceholderListPath ?? Path.Combine(dir, "bundles.txt"));

			HttpPort = Options.HttpPort != 0 ? Options.HttpPort : FreePort();
			AuthPort = Options.AuthPort != 0 ? Options.AuthPort : FreePort();
			GamePort = Options.GamePort != 0 ? Options.GamePort : FreePort();
			ConnectBattlePort = Options.ConnectBattlePort != 0 ? Options.ConnectBattlePort : FreePort();

			WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions() { ContentRootPath = dir });
			builder.Logging.ClearProviders();
			// The servers run inside the start program or a test as well, so they leave Ctrl+C and
			// SIGTERM to the program that hosts them.
			builder.Services.AddSingleton<IHostLifetime, HostedLifetime>();
			builder.WebHost.ConfigureKestrel(kestrel =>
			{
				kestrel.Listen(IPAddress.Loopback, HttpPort);
				kestrel.Listen(IPAddress.Loopback, AuthPort);
				kestrel.Listen(IPAddress.Loopback, GamePort);
				kestrel.Listen(IPAddress.Loopback, ConnectBattlePort);
			});
			app = builder.Build();
			app.UseWebSockets();
			app.Use(async (HttpContext context, Func<Task> next) =>
			{
				int port = context.Connection.LocalPort;
				if (port == HttpPort)
				{
					await next();
					return;
				}
				if (!context.WebSockets.IsWebSocketRequest)
				{
					context.Response.StatusCode = StatusCodes.Status400BadRequest;
					return;
				}
				var socket = new PacketSocket(await context.WebSockets.AcceptWebSocketAsync(), port == AuthPort ? "auth" : port == GamePort ? "game" : "connect battle", Log);
				Log(socket.Name + ": connected");
				if (port == AuthPort)
				{
					await new AuthServer(this, socket).Run(stop.Token);
				}
				else
				{
					await new GameServer(this, socket, port == ConnectBattlePort).Run(stop.Token);
				}
				Log(socket.Name + ": closed");
			});

			app.MapGet("/vc-manager/addr", (HttpContext context) =>
			{
				Log("version control: " + context.Request.QueryString);
				return Results.Text(JsonSerializer.Serialize(new Dictionary<string, string>()
				{
					{ "authUrl", AuthPort == 9003 ? Host : "" },
					{ "exchange", Options.Exchange ? "true" : "false" },
				}), "application/json");
			});
			app.MapGet("/res/AssetBundles/Android/{**name}", (string name) =>
			{
				byte[] bundle = Resources.Get(name);
				Log("resources: " + name + (bundle == null ? " (none)" : ""));
				return bundle == null ? Results.NotFound() : Results.Bytes(bundle, "application/octet-stream");
			});
			// the pages the auth information names: news (information/top), terms, support, help (top, detail?id=)
			app.MapGet("/web/saga/{**page}", (string page) =>
			{
				Log("web pages: " + page);
				return Results.Text("<html><head><title>" + WebUtility.HtmlEncode(page) + "</title></head><body></body></html>", "text/html");
			});

			app.StartAsync().GetAwaiter().GetResult();
			Log("version control " + VersionControlUrl + ", auth " + AuthUrl + ", game " + GameUrl + ", connect battle " + ConnectBattleUrl + ", resources " + ResourceUrl);
		}

		private static readonly Random ports = new Random();

		// a free port below the range the system hands to outgoing connections, so that no client
		// socket takes it between this check and the servers' start
		private static int FreePort()
		{
			while (true)
			{
				int port;
				lock (ports) port = ports.Next(20000, 32000);
				try
				{
					var listener = new TcpListener(IPAddress.Loopback, port);
					listener.Start();
					listener.Stop();
					return port;
				}
				catch (SocketException) { }
			}
		}

		/// <summary>Closes every connection and stops listening.</summary>
		public void Stop()
		{
			if (app == null)
			{
				return;
			}
			stop.Cancel();
			app.StopAsync().GetAwaiter().GetResult();
			((IDisposable)app).Dispose();
			app = null;
		}

		public void Dispose()
		{
			Stop();
		}

		private class HostedLifetime : IHostLifetime
		{
			public Task WaitForStartAsync(CancellationToken _cancellationToken)
			{
				return Task.CompletedTask;
			}

			public Task StopAsync(CancellationToken _cancellationToken)
			{
				return Task.CompletedTask;
			}
		}
	}
}
