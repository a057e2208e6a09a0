// Stand-in for the game's servers: one WebSocket connection carrying the game's packets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	/// <summary>
	/// A connection from the game: each binary message is one packet map, with "packet_type" and
	/// "sequence". A reply carries the request's packet_type and sequence back, which is what the
	/// game's SocketClient waits for before it sends its next request.
	/// </summary>
	public class PacketSocket
	{
		private readonly WebSocket socket;
		private readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);
		private readonly Action<string> log;
		public readonly string Name;

		public PacketSocket(WebSocket _socket, string _name, Action<string> _log)
		{
			socket = _socket;
			Name = _name;
			log = _log;
		}

		public bool IsOpen
		{
			get { return socket.State == WebSocketState.Open; }
		}

		public static int PacketType(Dictionary<string, object> _packet)
		{
			return Wire.Int(Wire.Get(_packet, "packet_type"));
		}

		/// <summary>A reply to a request: its packet_type and sequence, the state code, and the fields given.</summary>
		public static Dictionary<string, object> Reply(Dictionary<string, object> _request, int _stateCode = StateConst.STATE_OK)
		{
			return new Dictionary<string, object>()
			{
				{ "packet_type", (long)PacketType(_request) },
				{ PacketSequenceKey, Wire.Long(Wire.Get(_request, PacketSequenceKey)) },
				{ "state_code", (long)_stateCode },
			};
		}

		/// <summary>The game's PacketMessage.SEQUENCE_ID_KEY (PacketMessage is still pending in the game's build).</summary>
		public const string PacketSequenceKey = "sequence";

		public async Task Send(Dictionary<string, object> _packet)
		{
			byte[] bytes = Wire.Pack(_packet);
			await sendLock.WaitAsync().ConfigureAwait(false);
			try
			{
				if (socket.State == WebSocketState.Open)
				{
					await socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Binary, true, CancellationToken.None).ConfigureAwait(false);
				}
			}
			catch (WebSocketException)
			{
			}
			finally
			{
				sendLock.Release();
			}
		}

		/// <summary>
		/// Receives packets until the game closes the connection, handing each to the handler in
		/// order. When the servers stop, the connection is closed from this side (and dropped if
		/// the game does not answer the close within two seconds).
		/// </summary>
		public async Task Run(Func<Dictionary<string, object>, Task> _handler, CancellationToken _stop)
		{
			var buffer = new byte[16384];
			var message = new MemoryStream();
			using (_stop.Register(() => { Task closing = CloseOnStop(); }))
			{
				try
				{
					while (socket.State == WebSocketState.Open)
					{
						WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).ConfigureAwait(false);
						if (result.MessageType == WebSocketMessageType.Close)
						{
							if (socket.State == WebSocketState.CloseReceived)
							{
								await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false);
							}
							break;
						}
						message.Write(buffer, 0, result.Count);
						if (!result.EndOfMessage)
						{
							continue;
						}
						byte[] data = message.ToArray();
						message.SetLength(0);
						Dictionary<string, object> packet;
						try
						{
							packet = Wire.Unpack(data);
						}
						catch (Exception ex)
						{
							log(Name + ": unreadable packet (" + ex.Message + ")");
							continue;
						}
						if (packet == null || _stop.IsCancellationRequested)
						{
							continue;
						}
						await _handler(packet).ConfigureAwait(false);
					}
				}
				catch (WebSocketException)
				{
				}
				catch (ObjectDisposedException)
				{
				}
			}
		}

		private async Task CloseOnStop()
		{
			await sendLock.WaitAsync().ConfigureAwait(false);
			try
			{
				if (socket.State == WebSocketState.Open)
				{
					using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(2)))
					{
						await socket.CloseOutputAsync(WebSocketCloseStatus.EndpointUnavailable, "server stopping", timeout.Token).ConfigureAwait(false);
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				sendLock.Release();
			}
			await Task.Delay(TimeSpan.FromSeconds(2)).ConfigureAwait(false);
			if (socket.State != WebSocketState.Closed)
			{
				socket.Abort();
			}
		}
	}
}
