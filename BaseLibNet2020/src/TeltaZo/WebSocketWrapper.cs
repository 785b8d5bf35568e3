/*
 * Wraps a ClientWebSocket in a blocking, fluent client. Callbacks are registered with OnConnect,
 * OnDisconnect and OnMessage before calling Connect, which waits for the socket to open, queues
 * the connected callback on a task and starts a background receive loop. That loop rebuilds whole
 * UTF-8 text messages from frames and, depending on the shared receiveMode flag, either passes
 * each one to the message callback on a task or stores it for a waiting ReceiveMessage call. Sends
 * share one lock and split the payload into 1024-byte frames, waiting on each frame. Both Dispose
 * and the loop's cleanup null the shared socket field, which other methods check before using it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TeltaZo
{
	public class WebSocketWrapper : IDisposable
	{
		/// <summary>
		/// Outgoing frame size: a 2500-byte payload goes out as frames of 1024, 1024 and 452 bytes.
		/// </summary>
		const int SendChunkSize = 1024;

		readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
		ClientWebSocket socket;
		readonly Uri uri;
		/// <summary>
		/// Taken from cancellationTokenSource once and passed to every connect, send, receive and
		/// close call.
		/// </summary>
		readonly CancellationToken cancellationToken;
		bool disposed;
		Action<WebSocketWrapper> onConnected;
		Action<WebSocketWrapper,string> onMessageReceived;
		Action<WebSocketWrapper> onDisconnected;
		/// <summary>
		/// When set, Notify stores each non-empty message in receivedMessage instead of calling
		/// onMessageReceived, and ReceiveMessage polls that field.
		/// </summary>
		bool receiveMode;
		string receivedMessage;
		/// <summary>
		/// Serializes SendMessage and SendBytes so that frames from two payloads are not
		/// interleaved on the socket.
		/// </summary>
		object sendLock = new object();

		protected WebSocketWrapper(string uri)
		{
			socket = new ClientWebSocket();
			socket.Options.KeepAliveInterval = TimeSpan.FromSeconds(60);
			this.uri = new Uri(uri);
			cancellationToken = cancellationTokenSource.Token;
		}

		public WebSocketWrapper(string uri, Dictionary<string, string> headers)
			: this(uri)
		{
			foreach (var header in headers)
				socket.Options.SetRequestHeader(header.Key, header.Value);
		}

		/// <summary>
		/// Reports Closed once Dispose or the receive loop has released the socket.
		/// </summary>
		public WebSocketState state { get { return socket != null ? socket.State : WebSocketState.Closed; } }

		public static WebSocketWrapper Create(string uri)
		{
			return new WebSocketWrapper(uri);
		}

		/// <summary>
		/// Steps run in this order: the socket is open before the connected callback is queued, and
		/// listening starts only after that.
		/// </summary>
		public WebSocketWrapper Connect()
		{
			OpenConnection();
			CallOnConnected();
			StartListen();

			return this;
		}

		void OpenConnection()
		{
			// After the connect is waited on, the state is polled every 150 ms for up to 30
			// seconds, and an exception is thrown if it never reaches Open.
			socket.ConnectAsync(uri, cancellationToken).Wait();
			var startTime = DateTime.UtcNow;
			while (socket.State != WebSocketState.Open
				&& DateTime.UtcNow.Subtract(startTime) < TimeSpan.FromSeconds(30))
			{
				Thread.Sleep(150);
			}
			if (socket.State != WebSocketState.Open)
				throw new Exception("WebSocket connection failed.");
		}

		public void Dispose()
		{
			disposed = true;
			var sock = socket;
			// The field is cleared before closing so the receive loop and senders see null and
			// stop using the socket.
			socket = null;
			if (sock != null)
			{
				var closeTask = sock.CloseAsync(WebSocketCloseStatus.NormalClosure, "User initiated close.", cancellationToken);
				if (sock != null)
				{
					// Waits up to 30 seconds for the close handshake, unless the socket is already
					// Aborted or Closed.
					switch (sock.State)
					{
						case WebSocketState.Aborted:
						case WebSocketState.Closed:
							break;
						default:
							closeTask.Wait(30000);
							break;
					}
				}
				sock.Dispose();
			}
		}

		public WebSocketWrapper OnConnect(Action<WebSocketWrapper> onConnect)
		{
			onConnected = onConnect;
			return this;
		}

		public WebSocketWrapper OnDisconnect(Action<WebSocketWrapper> onDisconnect)
		{
			onDisconnected = onDisconnect;
			return this;
		}

		public WebSocketWrapper OnMessage(Action<WebSocketWrapper, string> onMessage)
		{
			onMessageReceived = onMessage;
			return this;
		}

		public void SendMessage(string message)
		{
			if (socket == null || socket.State != WebSocketState.Open)
				throw new Exception("WebSocket connection to server is not opened.");

			lock (sendLock)
				SendMessageAsync(message);
		}

		void SendMessageAsync(string message)
		{
			if (socket == null || socket.State != WebSocketState.Open)
				throw new Exception("WebSocket connection to server is not opened.");

			var messageBuffer = Encoding.UTF8.GetBytes(message);
			// Number of frames, rounded up: 2500 bytes / 1024 gives 3. An empty message gives 0,
			// so nothing is sent.
			var messagesCount = (int)Math.Ceiling((double)messageBuffer.Length / SendChunkSize);

			for (var index = 0; index < messagesCount; index++)
			{
				var offset = (SendChunkSize * index);
				var count = SendChunkSize;
				var lastMessage = ((index + 1) == messagesCount);

				// Only the last frame can be shorter; for 2500 bytes it covers offset 2048 with
				// 452 bytes.
				if ((count * (index + 1)) > messageBuffer.Length)
					count = messageBuffer.Length - offset;

				socket.SendAsync(new ArraySegment<byte>(messageBuffer, offset, count), WebSocketMessageType.Text, lastMessage, cancellationToken).Wait();
			}
		}

		public void SendBytes(byte[] bytes)
		{
			lock (sendLock)
				SendBytesAsync(bytes);
		}

		/// <summary>
		/// Uses the same framing as SendMessageAsync, applied to raw bytes.
		/// </summary>
		void SendBytesAsync(byte[] bytes)
		{
			if (socket == null || socket.State != WebSocketState.Open)
				throw new Exception("WebSocket connection to server is not opened.");

			var messageBuffer = bytes;
			var messagesCount = (int)Math.Ceiling((double)messageBuffer.Length / SendChunkSize);

			for (var index = 0; index < messagesCount; index++)
			{
				var offset = (SendChunkSize * index);
				var count = SendChunkSize;
				var lastMessage = ((index + 1) == messagesCount);

				if ((count * (index + 1)) > messageBuffer.Length)
					count = messageBuffer.Length - offset;

				socket.SendAsync(new ArraySegment<byte>(messageBuffer, offset, count), WebSocketMessageType.Text, lastMessage, cancellationToken).Wait();
			}
		}

		/// <summary>
		/// Because this is async void, Connect returns at the first await while the loop keeps
		/// running. Exceptions can't reach a caller, so they are caught here.
		/// </summary>
		async void StartListen()
		{
			var buffer = new byte[1024];
			try
			{
				var closed = false;
				while (socket != null && socket.State == WebSocketState.Open && !closed)
				{
					var sb = new StringBuilder();
					// A fresh decoder for each message carries a multi-byte UTF-8 sequence split
					// across 1024-byte reads over into the next read.
					var decoder = Encoding.UTF8.GetDecoder();
					WebSocketReceiveResult result;
					do
					{
						if (socket == null || socket.State != WebSocketState.Open || closed)
							return;
						result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancellationToken);
						// Dispose may null the socket while the receive is pending.
						if (socket == null)
							return;
						if (result.MessageType == WebSocketMessageType.Close)
						{
							closed = true;
						}
						else
						{
							var chars = new char[decoder.GetCharCount(buffer, 0, result.Count)];
							var message = new string(chars, 0, decoder.GetChars(buffer, 0, result.Count, chars, 0));
							sb.Append(message);
						}
					} while (!result.EndOfMessage);
					// A Close frame adds no text, so its empty builder is dropped by Notify.
					Notify(sb);
				}
				if (closed)
					CallOnDisconnected();
			}
			catch
			{
				CallOnDisconnected();
			}
			finally
			{
				// Releases the socket when the loop ends, unless Dispose has taken over cleanup.
				if (!disposed)
					CloseSocket();
			}
		}

		void Notify(StringBuilder sb)
		{
			var message = sb.ToString();
			if (message == "")
				return;
			if (receiveMode)
			{
				receivedMessage = sb.ToString();
				return;
			}
			if (onMessageReceived != null)
			{
				RunInTask(() =>
				{
					onMessageReceived(this, message);
				});
			}
		}

		/// <summary>
		/// Blocks the caller, polling every millisecond, until the receive loop stores the next
		/// message. The shown code sets no timeout.
		/// </summary>
		public string ReceiveMessage()
		{
			receivedMessage = null;
			receiveMode = true;
			while (receiveMode && receivedMessage == null)
				Thread.Sleep(1);
			var message = receivedMessage;
			receivedMessage = null;
			return message;
		}

		void CallOnConnected()
		{
			if (onConnected == null)
				return;
			RunInTask(InvokeOnConnected);
		}

		void CallOnDisconnected()
		{
			if (onDisconnected == null)
				return;
			RunInTask(InvokeOnDisconnected);
		}

		void CloseSocket()
		{
			socket.Dispose();
			socket = null;
		}

		/// <summary>
		/// Runs callbacks on a separate task so a slow handler doesn't stall the receive loop; as a
		/// result, callbacks for successive messages may run out of order.
		/// </summary>
		static void RunInTask(Action action)
		{
			Task.Factory.StartNew(action);
		}

		void InvokeOnConnected()
		{
			onConnected(this);
		}

		void InvokeOnDisconnected()
		{
			onDisconnected(this);
		}
	}
}
