/*
 * Reads a Motion JPEG stream over HTTP with asynchronous sockets and turns it into a queue of
 * whole JPEG frames. Setting source parses host, port, path and credentials and builds the GET
 * request; Start connects, and a chain of callbacks sends the request, reads the response header,
 * then loops reading each part header and its body into one shared buffer. Each finished frame
 * goes to onDataCallback as a slice of that buffer and is copied into the queue that DequeueFrame
 * and PeekFrame drain. One Mutex guards the queue and parser state; callbacks hold it while they
 * run, and because a Mutex can be re-entered by its owning thread, nested calls such as Start
 * calling Stop do not block.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections;

using syvelin;

namespace syvelin.Video {
	
	public class MjpegStream : IMjpegStream
	{
		/// <summary>
		/// Receives either a text message or the exception object when connecting, sending, reading
		/// or parsing fails.
		/// </summary>
		public delegate void PtrOnErrorCallback(IMjpegStream sender, System.Object info);
		private PtrOnErrorCallback m_onErrorCallback = null;
		public PtrOnErrorCallback onErrorCallback {
			get { return this.m_onErrorCallback; }
			set { this.m_onErrorCallback = value; }
		}
		
		/// <summary>
		/// Receives the shared buffer plus the offset and length of one complete frame body; those
		/// bytes are overwritten by the next receive, so a handler must copy whatever it keeps.
		/// </summary>
		public delegate void PtrOnDataCallback(IMjpegStream sender, byte[] data, int startIndex, int length);
		private PtrOnDataCallback m_onDataCallback = null;
		public PtrOnDataCallback onDataCallback {
			get { return this.m_onDataCallback; }
			set { this.m_onDataCallback = value; }
		}

		/// <summary>
		/// Receive buffer, 1 MiB once Start runs and null after Stop; m_bufferBegin marks where the
		/// current header or body starts and m_bufferEnd marks where the next receive writes.
		/// </summary>
		private byte[] m_buffer = null;
		private int m_bufferBegin = 0;
		private int m_bufferEnd = 0;

		/// <summary>
		/// Parser state for one part: whether its header has been read, the Content-Length it
		/// declared, and how many body bytes are in hand and how many are still due.
		/// </summary>
		private bool m_boundaryChecked = false;
		private int m_frameSize = 0;
		private int m_receivedBytes = 0;
		private int m_remainingBytes = 0;

		private string m_strHost = String.Empty;
		public string host {
			get { return this.m_strHost; }
		}
		
		private UInt16 m_usPort = 80;
		public UInt16 port {
			get { return this.m_usPort; }
		}
		
		private string m_strSource = String.Empty;
		public string source {
			get { return this.m_strSource; }
			set {
				this.m_strSource = value;
				this.build_http_get();
			}
		}
		
		private string m_strUrl = String.Empty;
		public string url {
			get { return this.m_strUrl; }
		}
		
		private string m_strUser = String.Empty;
		public string user {
			get { return this.m_strUser; }
		}
		
		private string m_strPassword = String.Empty;
		public string password {
			get { return this.m_strPassword; }
		}
		
		private string m_http_request = String.Empty;
		private string m_http_response = String.Empty;
		/// <summary>
		/// Header reads ask for at most this many bytes, while body reads ask for exactly the bytes
		/// still due.
		/// </summary>
		private int m_bufferChunkSize = 1024;
		private string m_strBoundary = String.Empty;
		private byte[] m_boundary = new Byte[0];

		private Socket m_so = null;
		
		private IAsyncResult m_connectAsyncResult = null;
		private IAsyncResult m_streamingAsyncresult = null;

		private Queue<byte[]> m_queueFrames = new Queue<byte[]>();
		/// <summary>
		/// Created unowned; guards the queue and the parse state shared by callers and the socket
		/// callback threads.
		/// </summary>
		private System.Threading.Mutex m_safeAccess = new System.Threading.Mutex(false);
		
		/// <summary>
		/// CR LF CR LF, the blank line that ends the HTTP response header and each part header.
		/// </summary>
		private static byte[] _http_header_end = new byte[] { 0x0D, 0x0A, 0x0D, 0x0A };

		private static byte[] _jpeg_magic = new byte[] { 0xFF, 0xD8, 0xFF };

		private void add_async_result(IAsyncResult ar) {
			this.m_streamingAsyncresult = null;
			this.m_streamingAsyncresult = ar;
		}
		
		private void wait_and_clear_async_result() {
			if (this.m_streamingAsyncresult != null) {
				if (this.m_streamingAsyncresult.IsCompleted == false) {
					this.m_streamingAsyncresult = null;
				}
			}
		}
		
		/// <summary>
		/// Finalizer that closes the socket and drops buffered frames; failures are only printed.
		/// </summary>
		~MjpegStream() {
			try {
				this.Stop();
			}catch(Exception e) {
				Console.WriteLine("Stop");
				Console.WriteLine(e);
			}
		}

		/// <summary>
		/// Restarts from scratch: Stop closes any open socket and resets the parser, then a fresh
		/// buffer and socket are made and the connect runs asynchronously, continuing in
		/// on_connection_callback; errors other than disposal go to onErrorCallback.
		/// </summary>
		public void Start() {
			bool bAccquiredStream = this.m_safeAccess.WaitOne();
			try {
				try {
					this.Stop();
				}catch(Exception e) {
					Console.WriteLine(e);
				}

				this.m_buffer = new Byte[1024 * 1024];
				
				this.m_so = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				// Linger enabled with a zero timeout makes Close reset the connection at once
				// rather than wait to flush unsent data.
				this.m_so.LingerState = new LingerOption(true, 0);
				this.m_connectAsyncResult = this.m_so.BeginConnect(this.m_strHost, this.m_usPort, on_connection_callback, this);
			}catch(ObjectDisposedException e) {
			}catch(Exception e) {
				if (this.m_onErrorCallback != null)
					this.m_onErrorCallback(this, Utility.SynthesizeException(e));
			}finally {
				if (bAccquiredStream == true)
					this.m_safeAccess.ReleaseMutex();
			}
		}
		
		/// <summary>
		/// Closes the socket and returns every parser field to its starting value so a later Start
		/// reads a new response from the beginning; queued frames are discarded and the buffer is
		/// released.
		/// </summary>
		public void Stop() {
			bool bAccquiredStream = this.m_safeAccess.WaitOne();
			try {
				try {
					if (this.m_so != null){
						try {
							// Close runs in finally, so the socket is released even when Shutdown
							// throws, for example on a socket that never connected.
							this.m_so.Shutdown(SocketShutdown.Both);
						}finally {
							this.m_so.Close();
						}
					}
				}catch(SocketException e) {
				}catch(ObjectDisposedException e) {
				}catch(Exception e) {
					Console.WriteLine(e);
				}
				
				try {
					if (this.m_connectAsyncResult != null) {
						this.m_connectAsyncResult = null;
					}
					this.wait_and_clear_async_result();
				}catch(Exception e) {
					Console.WriteLine(e);
				}
				
				this.m_http_response = String.Empty;
				this.m_bufferBegin = 0;
				this.m_bufferEnd = 0;
				this.m_receivedBytes = 0;
				this.m_remainingBytes = 0;
				this.m_strBoundary = String.Empty;
				this.m_boundary = new Byte[0];
				this.m_boundaryChecked = false;
				this.m_frameSize = 0;
				
				// The mutex is already held here; the same thread may re-enter it, and each
				// WaitOne is matched by its own ReleaseMutex.
				bool bAccquired = this.m_safeAccess.WaitOne();
				this.m_queueFrames.Clear();
				if (bAccquired == true)
					this.m_safeAccess.ReleaseMutex();
			}catch(SocketException e) {
			}catch(ObjectDisposedException e) {
			}catch(Exception e) {
				Console.WriteLine(e);
			}finally {
				this.m_buffer = null;
				GC.Collect();
				if (bAccquiredStream == true)
					this.m_safeAccess.ReleaseMutex();
			}
		}
		
		public string Dump() {
			return String.Format("[{0}][{1}:{2}][{3}][{4}][{5}]", this, this.m_strHost, this.m_usPort, this.m_strUser, this.m_strPassword, this.m_strUrl);
		}
		
		/// <summary>
		/// Removes and returns the oldest frame, or null when none is queued; blocks while a socket
		/// callback holds the mutex.
		/// </summary>
		public byte[] DequeueFrame() {
			byte[] data = null;
			try {
				if (this.m_queueFrames != null) {
					bool bAccquired = this.m_safeAccess.WaitOne();
					if (this.m_queueFrames.Count > 0) {
						data = this.m_queueFrames.Dequeue();
					}
					if (bAccquired == true)
						this.m_safeAccess.ReleaseMutex();
				}
			}catch(Exception e) {
				Console.WriteLine(e);
			}
			return data;
		}
		
		public void DeleteAllFrames() {
			try {
				if (this.m_queueFrames != null) {
					bool bAccquired = this.m_safeAccess.WaitOne();
					this.m_queueFrames.Clear();
					if (bAccquired == true)
						this.m_safeAccess.ReleaseMutex();
				}
			}catch(ObjectDisposedException e) {
			}catch(Exception e) {
				Console.WriteLine(e);
			}
		}
		
		/// <summary>
		/// Like DequeueFrame, but leaves the frame queued and returns that same array.
		/// </summary>
		public byte[] PeekFrame() {
			byte[] data = null;
			try {
				if (this.m_queueFrames != null) {
					bool bAccquired = this.m_safeAccess.WaitOne();
					if (this.m_queueFrames.Count > 0) {
						data = this.m_queueFrames.Peek();
					}
					if (bAccquired == true)
						this.m_safeAccess.ReleaseMutex();
				}
			}catch(Exception e) {
				Console.WriteLine(e);
			}
			return data;
		}

		/// <summary>
		/// Runs on a socket thread after BeginConnect; finishes the connect and sends the request
		/// built from source, encoded as UTF-8.
		/// </summary>
		private static void on_connection_callback(IAsyncResult ar) {
			MjpegStream oMjpeg = (MjpegStream)ar.AsyncState;
			try {
				oMjpeg.m_so.EndConnect(ar);
				var request = Globals.encoding.GetBytes(oMjpeg.m_http_request);
				oMjpeg.add_async_result(oMjpeg.m_so.BeginSend(request, 0, request.Length, SocketFlags.None, on_sent_http_request_callback, oMjpeg));
			}catch(SocketException e) {
				if (oMjpeg.m_onErrorCallback != null)
					oMjpeg.m_onErrorCallback(oMjpeg, e);
			}catch(ObjectDisposedException e) {
			}catch (Exception e) {
				Console.WriteLine(e);
				if (oMjpeg.m_onErrorCallback != null)
					oMjpeg.m_onErrorCallback(oMjpeg, e);
			}
		}

		/// <summary>
		/// Zero bytes sent is treated as a closed socket; otherwise the buffer positions are reset
		/// and reading of the response header starts at offset 0.
		/// </summary>
		private static void on_sent_http_request_callback(IAsyncResult ar) {
			MjpegStream oMjpeg = (MjpegStream)ar.AsyncState;
			try {
				int bytesSent = oMjpeg.m_so.EndSend(ar);
				if (bytesSent == 0)
					throw new syvelinException(EError.Failed, "Socket was closed");
				
				oMjpeg.m_bufferBegin = 0;
				oMjpeg.m_bufferEnd = 0;
				oMjpeg.add_async_result(oMjpeg.m_so.BeginReceive(oMjpeg.m_buffer, oMjpeg.m_bufferBegin, oMjpeg.m_bufferChunkSize, SocketFlags.None, on_receive_http_response, oMjpeg));
			}catch(SocketException e) {
			}catch(ObjectDisposedException e) {
			}catch (Exception e) {
				Console.WriteLine(e);
				if (oMjpeg.m_onErrorCallback != null)
					oMjpeg.m_onErrorCallback(oMjpeg, e);
			}
		}

		/// <summary>
		/// Appends each chunk at m_bufferEnd and searches everything received so far for the blank
		/// line, reading again until it appears; the text before it is parsed as the response
		/// header, and an unaccepted content type stops the stream and reports an error.
		/// </summary>
		private static void on_receive_http_response(IAsyncResult ar) {
			MjpegStream oMjpeg = (MjpegStream)ar.AsyncState;
			bool bAccquiredStream = oMjpeg.m_safeAccess.WaitOne();
			try {
				int bytesReceived = oMjpeg.m_so.EndReceive(ar);
				if (bytesReceived > 0) {
					oMjpeg.m_bufferEnd += bytesReceived;
					int index = Utility.Find(oMjpeg.m_buffer, _http_header_end, 0, oMjpeg.m_bufferEnd);
					if (index == -1) {
						oMjpeg.add_async_result(oMjpeg.m_so.BeginReceive(oMjpeg.m_buffer, oMjpeg.m_bufferEnd, oMjpeg.m_bufferChunkSize, SocketFlags.None, on_receive_http_response, oMjpeg));
					}else {
						oMjpeg.m_http_response = Globals.encoding.GetString(oMjpeg.m_buffer, 0, index);
						if (oMjpeg.parse_http_response() == false) {
							oMjpeg.Stop();
							if (oMjpeg.m_onErrorCallback != null)
								oMjpeg.m_onErrorCallback(oMjpeg, "Invalid content Type");
							return;
						}else {
							// Body bytes that arrived with the header stay in the buffer: begin
							// moves past the blank line and end stays put, so the next read
							// appends after them.
							oMjpeg.m_bufferBegin = index + _http_header_end.Length;
							oMjpeg.add_async_result(oMjpeg.m_so.BeginReceive(oMjpeg.m_buffer, oMjpeg.m_bufferEnd, oMjpeg.m_bufferChunkSize, SocketFlags.None, on_receive_data, oMjpeg));
						}
					}
				}else {
					// Zero bytes means the server closed the connection, so the stream reconnects
					// from scratch.
					oMjpeg.Start();
				}
			}catch(SocketException e) {
			}catch(ObjectDisposedException e) {
			}catch (Exception e) {
				Console.WriteLine(e);
				if (oMjpeg.m_onErrorCallback != null)
					oMjpeg.m_onErrorCallback(oMjpeg, e);
			}finally {
				if (bAccquiredStream == true)
					oMjpeg.m_safeAccess.ReleaseMutex();
			}
		}

		/// <summary>
		/// Handles each frame in two phases. While m_boundaryChecked is false it collects bytes
		/// until a part header ends and reads its Content-Length; it then reads exactly the
		/// remaining body bytes, and when none remain it hands the frame out, queues a copy and
		/// resets for the next part.
		/// </summary>
		private static void on_receive_data(IAsyncResult ar) {
			MjpegStream oMjpeg = (MjpegStream)ar.AsyncState;
			bool bAccquiredStream = oMjpeg.m_safeAccess.WaitOne();
			try {
				int bytesReceived = oMjpeg.m_so.EndReceive(ar);
				if (bytesReceived > 0) {
					oMjpeg.m_bufferEnd += bytesReceived;
					if (oMjpeg.m_boundaryChecked == false) {
						int index = Utility.Find(oMjpeg.m_buffer, _http_header_end, oMjpeg.m_bufferBegin, oMjpeg.m_bufferEnd);
						if (index == -1) {
							oMjpeg.add_async_result(oMjpeg.m_so.BeginReceive(oMjpeg.m_buffer, oMjpeg.m_bufferEnd, oMjpeg.m_bufferChunkSize, SocketFlags.None, on_receive_data, oMjpeg));
						}else {
							String strChunkHeader = Globals.encoding.GetString(oMjpeg.m_buffer, oMjpeg.m_bufferBegin, index - oMjpeg.m_bufferBegin);
							oMjpeg.m_frameSize = oMjpeg.get_content_length(strChunkHeader);
							// The body must be non-empty and fit in the buffer after its header;
							// with the 1 MiB buffer and a header ending at offset 60, a frame may
							// be up to 1048576 - 64 = 1048512 bytes. Otherwise the stream
							// restarts.
							if (oMjpeg.m_frameSize > 0 && oMjpeg.m_frameSize <= oMjpeg.m_buffer.Length - (index + _http_header_end.Length)) {
								oMjpeg.m_boundaryChecked = true;
								oMjpeg.m_bufferBegin = index + _http_header_end.Length;
								// Body bytes already received count toward the frame. Example:
								// Content-Length 5000, part header ending at 40 and end at 1024
								// give begin 44, received 980, and a next read of 4020 bytes at
								// offset 1024.
								oMjpeg.m_receivedBytes += oMjpeg.m_bufferEnd - oMjpeg.m_bufferBegin;
								oMjpeg.m_remainingBytes = oMjpeg.m_frameSize - oMjpeg.m_receivedBytes;
								oMjpeg.add_async_result(oMjpeg.m_so.BeginReceive(oMjpeg.m_buffer, oMjpeg.m_bufferEnd, oMjpeg.m_remainingBytes, SocketFlags.None, on_receive_data, oMjpeg));
							}else {
								oMjpeg.m_frameSize = 0;
								oMjpeg.Start();
								if (oMjpeg.m_onErrorCallback != null)
									oMjpeg.m_onErrorCallback(oMjpeg, "Can not get jpeg size restart stream");
							}
						}
					}else {
						// Each read appends after the last, so the body stays contiguous from
						// m_bufferBegin; continuing the example, reads of 3000 and then 1020 bytes
						// bring remaining to 1020 and then 0.
						oMjpeg.m_receivedBytes += bytesReceived;
						oMjpeg.m_remainingBytes = oMjpeg.m_frameSize - oMjpeg.m_receivedBytes;
						if (oMjpeg.m_remainingBytes > 0) {
							oMjpeg.add_async_result(oMjpeg.m_so.BeginReceive(oMjpeg.m_buffer, oMjpeg.m_bufferEnd, oMjpeg.m_remainingBytes, SocketFlags.None, on_receive_data, oMjpeg));
						}else {
							// The callback sees the shared buffer before it is reused, while the
							// queue gets its own copy.
							if (oMjpeg.m_onDataCallback != null) {
								oMjpeg.m_onDataCallback(oMjpeg, oMjpeg.m_buffer, oMjpeg.m_bufferBegin, oMjpeg.m_receivedBytes);
							}
							byte[] data = new byte[oMjpeg.m_receivedBytes];
							Array.Copy(oMjpeg.m_buffer, oMjpeg.m_bufferBegin, data, 0, oMjpeg.m_receivedBytes);
							
							bool bAccquired = oMjpeg.m_safeAccess.WaitOne();
							oMjpeg.m_queueFrames.Enqueue(data);
							if (bAccquired == true)
								oMjpeg.m_safeAccess.ReleaseMutex();

							// Body reads were sized to the bytes still due, so nothing of the next
							// part is in the buffer and the positions can return to 0.
							oMjpeg.m_boundaryChecked = false;
							oMjpeg.m_bufferBegin = 0;
							oMjpeg.m_bufferEnd = 0;
							oMjpeg.m_frameSize = 0;
							oMjpeg.m_receivedBytes = 0;
							oMjpeg.m_remainingBytes = 0;
							oMjpeg.add_async_result(oMjpeg.m_so.BeginReceive(oMjpeg.m_buffer, oMjpeg.m_bufferEnd, oMjpeg.m_bufferChunkSize, SocketFlags.None, on_receive_data, oMjpeg));
						}
					}
				}else {
					oMjpeg.Start();
				}
			}catch(SocketException e) {
			}catch(ObjectDisposedException e) {
			}catch (Exception e) {
				Console.WriteLine(e);
				if (oMjpeg.m_onErrorCallback != null)
					oMjpeg.m_onErrorCallback(oMjpeg, e);
			}finally {
				if (bAccquiredStream == true)
					oMjpeg.m_safeAccess.ReleaseMutex();
			}
		}

		/// <summary>
		/// Reads the Content-Length that follows the boundary text in a part header, matching both
		/// case-insensitively, and returns 0 when either is missing or the value is not a
		/// non-negative integer. Example: "--frame\r\nContent-Type: image/jpeg\r\nContent-Length:
		/// 5120" with boundary "frame" gives 5120, since Int32.TryParse accepts the space after the
		/// colon. With an empty boundary, as for an octet-stream response, IndexOf finds it at 0
		/// and the whole header is searched.
		/// </summary>
		private int get_content_length(String strChunkHeader) {
			int length = 0;
			try {
				String str = "Content-Length:";
				int index = 0;
				index = strChunkHeader.IndexOf(this.m_strBoundary, StringComparison.CurrentCultureIgnoreCase);
				if (index == -1) return length;

				index = strChunkHeader.IndexOf(str, index+this.m_strBoundary.Length, StringComparison.CurrentCultureIgnoreCase);
				if (index == -1) return length;

				index += str.Length;
				int nextIndex = strChunkHeader.IndexOf("\r\n", index);
				String strNumber = String.Empty;
				if (nextIndex == -1) {
					strNumber = strChunkHeader.Substring(index);
				}else {
					strNumber = strChunkHeader.Substring(index, (nextIndex - index));
				}
				if (Int32.TryParse(strNumber, out length) == false || length < 0) {
					length = 0;
				}
			}catch(Exception e) {
				Console.WriteLine(e);
			}
			return length;
		}

		/// <summary>
		/// Accepts only application/octet-stream, which has no boundary, or a multipart type
		/// containing "mixed", whose boundary is the text after "boundary" and the next "=", with
		/// spaces and quotes trimmed; for example, multipart/x-mixed-replace; boundary="frame"
		/// gives "frame". Any other type, or a missing Content-Type, returns false.
		/// </summary>
		private bool parse_http_response() {
			bool bRet = true;
			try {
				String str = "Content-Type:";
				int index = m_http_response.IndexOf(str, StringComparison.CurrentCultureIgnoreCase);
				if (index == -1) {
					bRet = false;
					return bRet;
				}
				
				str = m_http_response.Substring(index + str.Length).Split(new String[]{"\r\n"}, StringSplitOptions.None)[0];
				String[] contentType = str.Split('/');
				if (contentType[0].Contains("application") && contentType[1].Contains("octet-stream")) {
					m_boundary = new Byte[0];
				}else if (contentType[0].Contains("multipart") && str.Contains("mixed")) {
					index = str.IndexOf("boundary", 0, StringComparison.CurrentCultureIgnoreCase);
					if (index != -1) {
						// The search for "=" starts just past the eight letters of "boundary".
						index = str.IndexOf("=", index + 8, StringComparison.CurrentCultureIgnoreCase);
					}
					if (index == -1) {
						m_boundary = new Byte[0];
					}else {
						m_strBoundary = str.Substring(index + 1);
						//---boundary can contain spaces followed by a "="
						//---Convert to byte only the boundary text without spaces
						m_strBoundary = m_strBoundary.Trim(new Char[]{' ', '\"'});
						m_boundary = Globals.encoding.GetBytes(m_strBoundary);
					}
				}else {
					bRet = false;
				}
			}catch(Exception e) {
				Console.WriteLine(e);
			}
			return bRet;
		}

		private void build_http_get() {
			try {
				m_http_request = String.Empty;
				m_strHost = String.Empty;
				m_usPort = 80;
				m_strUrl = String.Empty;
				m_strUser = String.Empty;
				m_strPassword = String.Empty;

				String str = "http://";
				int index = m_strSource.IndexOf(str, StringComparison.CurrentCultureIgnoreCase);
				if (index == -1) {
					if (this.m_onErrorCallback != null)
						this.m_onErrorCallback(this, str + " not found in source string " + m_strSource);
					return;
				}

				String str2 = m_strSource.Substring(index + str.Length);
				index = str2.IndexOf('/');
				if (index == -1) {
					this.m_strUrl = "/";
					this.m_strHost = str2;
				}else {
					this.m_strUrl = str2.Substring(index);
					this.m_strHost = str2.Substring(0, index);
				}

				// Credentials come only from the text before an '@' in the host part; a colon in
				// that text splits user from password, and without one the password stays empty.
				index = this.m_strHost.IndexOf('@');
				if (index != -1) {
					var i = this.m_strHost.IndexOf(':', 0, index);
					this.m_strUser = (i == -1) ? this.m_strHost.Substring(0, index) : this.m_strHost.Substring(0, i);
					this.m_strPassword = (i == -1) ? String.Empty : this.m_strHost.Substring(i + 1, index - i - 1);
					this.m_strHost = this.m_strHost.Substring(index + 1);
				}

				index = this.m_strHost.IndexOf(':');
				if (index != -1) {
					if (UInt16.TryParse(this.m_strHost.Substring(index + 1), out this.m_usPort) == false)
						this.m_usPort = 80;
					this.m_strHost = this.m_strHost.Substring(0, index);
				}else {
					this.m_usPort = 80;
				}

				this.m_http_request = "GET " + m_strUrl + " HTTP/1.0\r\n";
				this.m_http_request += "Host: " + m_strHost + ":" + m_usPort + "\r\n";
				this.m_http_request += "Connection: keep-alive\r\n";
				this.m_http_request += "User-Agent: Mozilla/5.0\r\n";
				// Basic authorization is sent only when both user and password are non-empty, as
				// Base64 of "user:password" in UTF-8.
				if (String.IsNullOrEmpty(this.m_strUser) == false && String.IsNullOrEmpty(this.m_strPassword) == false) {
					String pwd = String.Format("{0}:{1}", this.m_strUser, this.m_strPassword);					
					String login = Convert.ToBase64String(Globals.encoding.GetBytes(pwd));
					this.m_http_request += "Authorization: Basic " + login + "\r\n";
				}
				// The empty line ends the request header; the server's reply is read by
				// on_receive_http_response.
				this.m_http_request += "\r\n";
			}catch(Exception e) {
				Console.WriteLine(e);
			}
		}
	}
}
