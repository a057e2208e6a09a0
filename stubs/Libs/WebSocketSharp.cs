// Stand-in for the websocket-sharp library (WebSocketSharp.WebSocket; library not on this machine), over System.Net.WebSockets.ClientWebSocket.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace WebSocketSharp
{
	public enum WebSocketState
	{
		Connecting,
		Open,
		Closing,
		Closed
	}

	public class MessageEventArgs : EventArgs
	{
		internal MessageEventArgs(byte[] rawData)
		{
			RawData = rawData;
		}

		/// <summary>The message's payload: the bytes of a binary message, or the UTF-8 bytes of a text one.</summary>
		public byte[] RawData { get; private set; }
	}

	public class ErrorEventArgs : EventArgs
	{
		internal ErrorEventArgs(string message)
		{
			Message = message;
		}

		public string Message { get; private set; }
	}

	public class CloseEventArgs : EventArgs
	{
	}

	/// <summary>
	/// A WebSocket client. Events are raised on a background thread: OnOpen once connected,
	/// OnMessage for each whole message received, OnError when connecting, sending or receiving
	/// fails, and OnClose once the connection is over (after a failed connect too).
	/// </summary>
	public class WebSocket
	{
		private readonly Uri url;
		private readonly ClientWebSocket socket = new ClientWebSocket();
		private readonly object sendLock = new object();
		private int state = (int)WebSocketState.Connecting;
		private int closeRaised;

		public WebSocket(string url)
		{
			this.url = new Uri(url);
		}

		public event EventHandler OnOpen;
		public event EventHandler<MessageEventArgs> OnMessage;
		public event EventHandler<ErrorEventArgs> OnError;
		public event EventHandler<CloseEventArgs> OnClose;

		public WebSocketState ReadyState
		{
			get { return (WebSocketState)Volatile.Read(ref state); }
		}

		/// <summary>Starts connecting and returns at once; the outcome comes through the events.</summary>
		public void ConnectAsync()
		{
			Task.Run(ConnectAndReceive);
		}

		private async Task ConnectAndReceive()
		{
			try
			{
				// only this machine, or a host that the player's host map points at it
				Uri target = UnityEngine.WebHosts.ResolveSocket(url);
				if (target == null) throw new WebSocketException("Cannot resolve destination host: " + url.Host);
				await socket.ConnectAsync(target, CancellationToken.None).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				if (ReadyState == WebSocketState.Connecting)
					Fail("An error has occurred while connecting", ex);
				else
					Closed();
				return;
			}

			Interlocked.CompareExchange(ref state, (int)WebSocketState.Open, (int)WebSocketState.Connecting);
			if (ReadyState == WebSocketState.Open)
				OnOpen?.Invoke(this, EventArgs.Empty);

			var buffer = new byte[8192];
			var message = new MemoryStream();
			try
			{
				while (socket.State == System.Net.WebSockets.WebSocketState.Open)
				{
					WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).ConfigureAwait(false);
					if (result.MessageType == WebSocketMessageType.Close)
					{
						Volatile.Write(ref state, (int)WebSocketState.Closing);
						if (socket.State == System.Net.WebSockets.WebSocketState.CloseReceived)
							await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false);
						break;
					}
					message.Write(buffer, 0, result.Count);
					if (result.EndOfMessage)
					{
						byte[] data = message.ToArray();
						message.SetLength(0);
						try
						{
							OnMessage?.Invoke(this, new MessageEventArgs(data));
						}
						catch (Exception ex)
						{
							// A failing handler is reported; the connection stays up.
							OnError?.Invoke(this, new ErrorEventArgs("An exception has occurred during an OnMessage event: " + ex.Message));
						}
					}
				}
			}
			catch (Exception ex)
			{
				// A receive broken by CloseAsync is the end of the connection, not an error.
				if (ReadyState == WebSocketState.Open)
				{
					Fail("An error has occurred while receiving", ex);
					return;
				}
			}
			Closed();
		}

		/// <summary>Sends one binary message and waits until it is written.</summary>
		public void Send(byte[] data)
		{
			if (ReadyState != WebSocketState.Open)
			{
				OnError?.Invoke(this, new ErrorEventArgs("The current state of the connection is not Open."));
				return;
			}
			try
			{
				lock (sendLock)
				{
					socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None).GetAwaiter().GetResult();
				}
			}
			catch (Exception ex)
			{
				Fail("An error has occurred while sending", ex);
			}
		}

		/// <summary>Starts the closing handshake and returns at once; OnClose follows when it is done.</summary>
		public void CloseAsync()
		{
			WebSocketState previous = (WebSocketState)Interlocked.Exchange(ref state, (int)WebSocketState.Closing);
			if (previous == WebSocketState.Closing || previous == WebSocketState.Closed)
			{
				Volatile.Write(ref state, (int)previous);
				return;
			}
			Task.Run(async () =>
			{
				try
				{
					if (socket.State == System.Net.WebSockets.WebSocketState.Open)
						await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false);
					else
						socket.Abort();
				}
				catch (Exception)
				{
					socket.Abort();
				}
				Closed();
			});
		}

		private void Fail(string message, Exception ex)
		{
			socket.Abort();
			OnError?.Invoke(this, new ErrorEventArgs(message + ": " + ex.Message));
			Closed();
		}

		private void Closed()
		{
			Volatile.Write(ref state, (int)WebSocketState.Closed);
			if (Interlocked.Exchange(ref closeRaised, 1) == 0)
			{
				socket.Dispose();
				OnClose?.Invoke(this, new CloseEventArgs());
			}
		}
	}
}
