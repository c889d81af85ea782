/*
 * Keeps one TCP connection to a server, authenticates on it, then either reads frames continuously
 * (Monitor) or sends queued frames (Command). Start calls Stop, parses "host:port" and begins an
 * asynchronous connect. Static callbacks carry on the chain, each getting the instance back from
 * AsyncState: connect, send the authentication frame, read the reply's header and then its
 * payload, and set the state from the reply. Setup results and setup failures go to
 * onCompletedCallback, later errors go to onErrorCallback, and frames read go to onFrameCallback.
 * m_safeAccess guards the send queue, and m_eventCmd marks that a send chain is running.
 */
#pragma warning disable CS1591

using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace syvelin.Eden {
	public class TcpClient : ITcpClient
	{
		public delegate void	PrtOnCompletedCallback(ITcpClient sender, object oInfo);
		public delegate void	PtrOnFrameCallback(ITcpClient sender, IFrame iFrame);
		public delegate void	PtrOnErrorCallback(ITcpClient sender, object oInfo);

		/// <summary>
		/// Chooses the parameter ID written into the authentication frame. It also decides what
		/// happens once the client is Opened: Monitor starts the receive loop, and Command lets
		/// AddFrameToQueue send.
		/// </summary>
		public enum	EType
		{
			Monitor = 0,
			Command = 1
		}

		/// <summary>
		/// Opened is set only by fill_authentication_response_data when the reply status is 0.
		/// isReady and AddFrameToQueue both depend on it.
		/// </summary>
		public enum	EState
		{
			Closed = 0,
			Opened = 1,
			CanNotReachTheHost = 2,
			MaxClientsReached = 3,
			AuthenticationFailed = 4,
			ConnectionError = 5,
			StreamError = 6
		}

		public enum	EUnitError
		{
			NoError = 0,
			Failed = 1
		}

		/// <summary>
		/// These callbacks are invoked from the socket's asynchronous completion callbacks, so they
		/// may run on threads other than the one that called Start.
		/// </summary>
		private PrtOnCompletedCallback			m_onCompletedCallback	= null;
		private PtrOnFrameCallback				m_onFrameCallback		= null;
		private PtrOnErrorCallback				m_onErrorCallback		= null;
		private EType							m_eType					= EType.Monitor;
		private EState							m_eState				= EState.Closed;
		private uint							m_uid					= 0;
		private ushort							m_usLocalPort			= 0;
		private ushort							m_usRemotePort			= 0;
		/// <summary>
		/// Holds the frame being written and how many of its bytes have gone out. A partial send
		/// resumes at offset m_sentBytes.
		/// </summary>
		private IFrame							m_sendFrame				= null;
		private int								m_sentBytes				= 0;
		/// <summary>
		/// Counts header and payload bytes together for the frame being read. Values up to
		/// m_headerFrame.Length mean the header is still being read.
		/// </summary>
		private int								m_receivedBytes			= 0;
		private System.Net.Sockets.Socket		m_so					= null;
		private IAsyncResult					m_connectAsyncResult	= null;
		private IAsyncResult					m_streamingAsyncresult	= null;
		private string							m_strUser				= string.Empty;
		private string							m_strPassword			= string.Empty;
		private string							m_strHost				= string.Empty;
		private ushort							m_usPort				= 18000;
		private string							m_strLocalAddress		= string.Empty;
		private string							m_strRemoteAddress		= string.Empty;
		/// <summary>
		/// Guards m_queueCmd and keeps the test-and-set of m_eventCmd in AddFrameToQueue atomic
		/// with respect to the dequeue-or-reset in on_send_frame_callback.
		/// </summary>
		private Mutex 							m_safeAccess			= new Mutex();
		/// <summary>
		/// Set while a send chain is in flight. It is reset when the queue drains, when BeginSend
		/// throws in AddFrameToQueue, or in Stop.
		/// </summary>
		private ManualResetEvent				m_eventCmd				=new ManualResetEvent(false);
		private Queue<IFrame>					m_queueCmd				=new Queue<IFrame>();
		private Frame							m_recvFrame				=new Frame();
		/// <summary>
		/// A fixed buffer reused for every header read. Payload bytes go into m_recvFrame.bufferPtr
		/// instead.
		/// </summary>
		private byte[]							m_headerFrame			=new byte[Frame.headerSize];

		public PrtOnCompletedCallback	onCompletedCallback { get { return m_onCompletedCallback; } set { m_onCompletedCallback = value; } }
		public PtrOnFrameCallback		onFrameCallback     { get { return m_onFrameCallback    ; } set { m_onFrameCallback     = value; } }
		public PtrOnErrorCallback		onErrorCallback     { get { return m_onErrorCallback    ; } set { m_onErrorCallback     = value; } }
		public EType  type					{ get { return m_eType;				} }
		public string user					{ get { return m_strUser;			} }
		public string password				{ get { return m_strPassword;		} }
		public string host					{ get { return m_strHost;			} }
		public ushort port					{ get { return m_usPort;			} }
		public EState state					{ get { return m_eState;			} }
		public uint   uid					{ get { return m_uid;				} }
		public string localAddress			{ get { return m_strLocalAddress;	} }
		public ushort localPort		    	{ get { return m_usLocalPort;	    } }
		public string remoteAddress			{ get { return m_strRemoteAddress;	} }
		public ushort remotePort		    { get { return m_usRemotePort;	    } }
		public bool	  isReady				{ get { return m_eState==EState.Opened; } }

		public								TcpClient(EType eType)
		{
			m_eType = eType;
		}

		public string Dump()
		{
			return string.Format(	"[{0}][{1}][{2}][{3}][{4}:{5}][{6}:{7}]",
									this,
									m_eType,
									m_eState,
									uid,
									m_strLocalAddress,
									m_usLocalPort,
									m_strRemoteAddress,
									m_usRemotePort);
		}

		/// <summary>
		/// Closes the socket if the object is collected while still connected. Exceptions are
		/// caught because one escaping a finalizer ends the process.
		/// </summary>
		~TcpClient()
		{
			try { Stop(); } catch(Exception e) { Console.WriteLine("Stop"); Console.WriteLine(e); }
		}

		/// <summary>
		/// Reuses the host, port and credentials stored by the last Start. m_strHost already has
		/// any ":port" suffix removed.
		/// </summary>
		public void Restart()
		{
			try { Start(m_strHost, m_usPort, m_strUser, m_strPassword); } catch(Exception e) { Console.WriteLine("Restart"); Console.WriteLine(e); }
		}

		private void FlushFramesQueue()
		{
			try
			{
				if(m_eState != EState.Opened) throw new syvelinException(EError.Failed, "Client is not connected");
				if(m_eType == EType.Monitor) throw new syvelinException(EError.Failed, "Client is Monitor");
			}
			catch(Exception e){ Console.WriteLine("FlushFramesQueue"); Console.WriteLine(e); }
		}

		/// <summary>
		/// Keeps only the latest asynchronous result, so each step of a chain replaces the previous
		/// one.
		/// </summary>
		private void	add_async_result(IAsyncResult ar)
		{
			m_streamingAsyncresult = null;
			m_streamingAsyncresult = ar;
		}

		private void	wait_and_clear_async_result()
		{
			if(m_streamingAsyncresult != null &&
					!m_streamingAsyncresult.IsCompleted) m_streamingAsyncresult = null;
		}

		/// <summary>
		/// The socket is closed first, so pending Begin* operations complete and their callbacks
		/// hit ObjectDisposedException and return quietly. The finally sets Closed even if Shutdown
		/// throws on a socket that never connected.
		/// </summary>
		public void Stop()
		{
			try
			{
				try { if(m_so != null) { m_so.Shutdown(SocketShutdown.Both); m_so.Close(); } }
				catch(SocketException) { }
				catch(ObjectDisposedException) { }
				catch(Exception e) { Console.WriteLine(e); }
				finally { m_eState = EState.Closed; }
				try
				{
					if(m_connectAsyncResult != null)
					{
						m_connectAsyncResult = null;
					}
					wait_and_clear_async_result();
				}catch(Exception e) { Console.WriteLine(e); }
				m_sentBytes					= 0;
				m_receivedBytes				= 0;
				m_recvFrame					= new Frame();
				m_usRemotePort				= 0;
				m_strRemoteAddress			= string.Empty;
				m_usLocalPort				= 0;
				m_strLocalAddress			= string.Empty;
				m_uid						= 0;
				// WaitOne returns true once the mutex is held, and the mutex is released only in
				// that case. Clearing the queue and resetting the event lets the next
				// AddFrameToQueue start a fresh send chain.
				var l						= m_safeAccess.WaitOne();
					m_queueCmd.Clear();
				if(l) m_safeAccess.ReleaseMutex();
				m_eventCmd.Reset();
			}
			catch(SocketException) { }
			catch(ObjectDisposedException) { }
			catch(Exception e) { Console.WriteLine(e); }
		}

		/// <summary>
		/// Any previous connection is stopped first. Spaces are removed before splitting, so "h :
		/// 9000" becomes host "h" and port 9000. "h:abc" keeps usPort, and "a:b:c" (three parts) is
		/// used whole as the host.
		/// </summary>
		public void Start(string strHost = "demo.example", ushort usPort = 18000, string strUserName = "demo", string strPassword = "demo")
		{
			try
			{
				try { Stop(); }catch(Exception e) { Console.WriteLine(e); }
				string	strTHost = strHost;
				ushort	usTPort = usPort;
				strTHost = strTHost.Replace(" ", string.Empty);
				string[] strings = strTHost.Split(new char[]{':'});
				if(strings.Length == 2)
				{
					strTHost = strings[0];
					if(!ushort.TryParse(strings[1], out usTPort))
						usTPort = usPort;
				}
				m_strHost = strTHost;
				m_usPort = usTPort;
				m_strUser = strUserName;
				m_strPassword = strPassword;
				// Creates an IPv4 socket only. Linger on with a zero timeout makes Close drop
				// unsent data and reset the connection at once.
				m_so = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				m_so.LingerState = new LingerOption(true, 0);
				// BeginConnect accepts a host name and resolves it. The rest of setup continues in
				// on_connection_callback.
				m_connectAsyncResult = m_so.BeginConnect(m_strHost, m_usPort, new AsyncCallback(on_connection_callback), this);
			}
			catch(Exception e)
			{
				// Failures raised synchronously here are reported through onCompletedCallback, the
				// same channel as asynchronous connect failures.
				m_eState = EState.ConnectionError;
				if(m_onCompletedCallback != null) m_onCompletedCallback(this, e.SynthesizeException());
			}
		}

		/// <summary>
		/// Allowed only for Opened Command clients; other calls are logged and the frame is
		/// dropped.
		/// </summary>
		public  void AddFrameToQueue(IFrame iFrame)
		{
			try
			{
				if(m_eState != EState.Opened) throw new syvelinException(EError.Failed, "Client is not connected\n" + iFrame.Dump(32));
				if(m_eType == EType.Monitor) throw new syvelinException(EError.Failed, "Client is Monitor");
				var l = m_safeAccess.WaitOne();
					m_queueCmd.Enqueue(iFrame);
					// WaitOne(0) polls without blocking. If the event is unset, no send is in
					// flight, so this call claims the chain. For example, when frame A arrives on
					// an idle client, the queue becomes [A] and A is sent here. If B arrives while
					// A is still sending, B stays queued and on_send_frame_callback picks it up.
					bool bSend = !m_eventCmd.WaitOne(0);
					if(bSend)
					{
						m_eventCmd.Set();
						m_sentBytes = 0;
						m_sendFrame = m_queueCmd.Dequeue();
					}
				if(l) m_safeAccess.ReleaseMutex();
				if(bSend)
				{
					// BeginSend is issued outside the mutex. If it throws, the event is reset so a
					// later frame can start a new chain.
					try { add_async_result(m_so.BeginSend(m_sendFrame.bufferPtr, 0, (int) m_sendFrame.bufferSize, SocketFlags.None, new AsyncCallback(on_send_frame_callback), this)); }
					catch(SocketException e) { m_eventCmd.Reset(); m_eState = EState.StreamError; if(m_onErrorCallback != null) m_onErrorCallback(this, e.SynthesizeException()); }
				}
			}
			catch(Exception e){ Console.WriteLine("AddFrameToQueue");Console.WriteLine(e); }
		}

		/// <summary>
		/// Resets the receive state and reads the first header. on_receive_frame_callback then
		/// keeps the loop going.
		/// </summary>
		private void  start_monitor()
		{
			try
			{
				m_receivedBytes = 0;
				m_recvFrame     = new Frame();
				add_async_result(m_so.BeginReceive(m_headerFrame, 0, m_headerFrame.Length, SocketFlags.None, new AsyncCallback(on_receive_frame_callback), this));
			}catch(Exception e){ Console.WriteLine("start_monitor"); Console.WriteLine(e); }
		}

		/// <summary>
		/// The first payload byte of a BinaryData reply is a status. 0 opens the client, reads the
		/// uid from the next four bytes (BitConverter uses machine byte order) and records both
		/// endpoints. 1 means the server is full, and any other value is an authentication failure.
		/// Replies of any other type leave the state as it was.
		/// </summary>
		private void fill_authentication_response_data()
		{
			try
			{
				if(m_recvFrame.typeValue == EValue.BinaryData)
				switch(m_recvFrame.bufferPtr[m_recvFrame.dataPtrIndex])
				{
				case 0:
					m_eState            = EState.Opened;
					m_uid               = BitConverter.ToUInt32(m_recvFrame.bufferPtr, (int) m_recvFrame.dataPtrIndex + 1);
					var localEP         = m_so.LocalEndPoint  as System.Net.IPEndPoint;
					m_strLocalAddress   = localEP.Address.ToString();
					m_usLocalPort       = (ushort) localEP.Port;
					var remoteEP        = m_so.RemoteEndPoint as System.Net.IPEndPoint;
					m_strRemoteAddress  = remoteEP.Address.ToString();
					m_usRemotePort      = (ushort) remoteEP.Port;
				break;
				case 1: m_eState = EState.MaxClientsReached; break;
				default: m_eState = EState.AuthenticationFailed; break;
				}
			}catch(Exception e){ Console.WriteLine("fill_authentication_response_data"); Console.WriteLine(e); }
		}

		/// <summary>
		/// EndConnect throws if the connect failed. The catch then closes the socket and reports
		/// ConnectionError.
		/// </summary>
		private static void   on_connection_callback(IAsyncResult ar)
		{
			var oObj = (TcpClient) ar.AsyncState;
			try
			{
				oObj.m_so.EndConnect(ar);
				oObj.m_sentBytes   = 0;
				oObj.m_sendFrame   = build_authentication_frame(oObj);
				oObj.add_async_result(oObj.m_so.BeginSend(oObj.m_sendFrame.bufferPtr, 0, (int) oObj.m_sendFrame.bufferSize, SocketFlags.None, new AsyncCallback(on_send_authentication_frame_callback), oObj));
			}
			catch(Exception e)
			{
				oObj.m_so.Close();
				oObj.m_eState = EState.ConnectionError;
				if(oObj.m_onCompletedCallback != null) oObj.m_onCompletedCallback(oObj, e.SynthesizeException());
			}
		}

		/// <summary>
		/// A zero-byte send is treated as a closed socket. For a 40-byte frame where 25 bytes go
		/// out, the next BeginSend starts at offset 25 with count 15. Once the whole frame is sent,
		/// reading of the reply header begins.
		/// </summary>
		private static void   on_send_authentication_frame_callback(IAsyncResult ar)
		{
			var oObj = (TcpClient) ar.AsyncState;
			try
			{
				var sentBytes   = oObj.m_so.EndSend(ar);
				if(sentBytes == 0) throw new syvelinException(EError.Failed, "Socket was closed");
				oObj.m_sentBytes += sentBytes;
				if(oObj.m_sentBytes != oObj.m_sendFrame.bufferSize)
					oObj.add_async_result(oObj.m_so.BeginSend(oObj.m_sendFrame.bufferPtr, oObj.m_sentBytes, (int)(oObj.m_sendFrame.bufferSize - oObj.m_sentBytes), SocketFlags.None, new AsyncCallback(on_send_authentication_frame_callback), oObj));
				else
				{
					oObj.m_sentBytes   = 0;
					oObj.m_sendFrame   = null;
					oObj.m_receivedBytes = 0;
					oObj.m_recvFrame     = new Frame();
					oObj.add_async_result(oObj.m_so.BeginReceive(oObj.m_headerFrame, 0, oObj.m_headerFrame.Length, SocketFlags.None, new AsyncCallback(on_receive_authentication_frame_callback), oObj));
				}
			}
			catch(ObjectDisposedException) { }
			catch(Exception e)
			{
				oObj.m_eState = EState.ConnectionError;
				if(oObj.m_onCompletedCallback != null) oObj.m_onCompletedCallback(oObj, e.SynthesizeException());
			}
		}

		/// <summary>
		/// Reads the reply in two stages. The first stage fills m_headerFrame until m_receivedBytes
		/// equals its length. The second stage reads dataSize payload bytes into the frame buffer.
		/// </summary>
		private static void   on_receive_authentication_frame_callback(IAsyncResult ar)
		{
			var oObj = (TcpClient) ar.AsyncState;
			try
			{
				var receivedBytes    = oObj.m_so.EndReceive(ar);
				if(receivedBytes == 0) throw new syvelinException(EError.Failed, "Socket was closed");
				oObj.m_receivedBytes += receivedBytes;
				if(oObj.m_receivedBytes<= oObj.m_headerFrame.Length)
				{
					if(oObj.m_receivedBytes!= oObj.m_headerFrame.Length)
						oObj.add_async_result(oObj.m_so.BeginReceive(oObj.m_headerFrame, oObj.m_receivedBytes, oObj.m_headerFrame.Length - oObj.m_receivedBytes, SocketFlags.None, new AsyncCallback(on_receive_authentication_frame_callback), oObj));
					else
					{
						// SetFromHeader must return 0. Any other value is raised as invalid data,
						// which stops the client.
						var iSetH       = oObj.m_recvFrame.SetFromHeader(oObj.m_headerFrame);
						if(iSetH       != 0) throw new syvelinException(EError.Failed, string.Format("[{0}]Invalid Data", iSetH));
						if(!oObj.m_recvFrame.isSmall)
							oObj.add_async_result(oObj.m_so.BeginReceive(oObj.m_recvFrame.bufferPtr, (int)oObj.m_recvFrame.dataPtrIndex, (int)oObj.m_recvFrame.dataSize, SocketFlags.None, new AsyncCallback(on_receive_authentication_frame_callback), oObj));
						else
						{
							oObj.m_receivedBytes = 0;
							oObj.m_recvFrame     = new Frame();
						}
					}
				}
				else
				{
					// iR is the number of payload bytes received so far. With an 8-byte header and
					// dataSize 5, a read of 3 gives m_receivedBytes 11 and iR 3. The next read
					// then asks for 2 bytes at offset 11.
					var iR = oObj.m_receivedBytes - oObj.m_headerFrame.Length;
					if(iR != oObj.m_recvFrame.dataSize)
						oObj.add_async_result(oObj.m_so.BeginReceive(oObj.m_recvFrame.bufferPtr, oObj.m_receivedBytes, (int)(oObj.m_recvFrame.dataSize - iR), SocketFlags.None, new AsyncCallback(on_receive_authentication_frame_callback), oObj));
					else
					{
						oObj.fill_authentication_response_data();
						if(oObj.m_eState == EState.Opened)
						{
							// Command clients post no further reads after authentication. A
							// Monitor client starts its receive loop only if the server echoes the
							// Monitor parameter ID; otherwise the throw sends it to the catch
							// below.
							if(oObj.m_eType != EType.Monitor) { oObj.m_receivedBytes = 0; oObj.m_recvFrame = new Frame(); }
							else if(oObj.m_recvFrame.parameterID == (uint)EEdenSystemParameters.Monitor) oObj.start_monitor();
							else
							{
								oObj.m_receivedBytes = 0; oObj.m_recvFrame = new Frame();
								throw new syvelinException(EError.Failed, "Client request monitor but returned is command");
							}
						}
						// On a reply, oInfo is the EState value. On failure, it is the synthesized
						// exception.
						if(oObj.m_onCompletedCallback != null) oObj.m_onCompletedCallback(oObj, oObj.m_eState);
						if(oObj.m_eState != EState.Opened)
						{
							// A refused client is stopped after the callback has seen the refusal
							// state, so the state field ends as Closed.
							oObj.Stop();
						}
					}
				}
			}
			catch(ObjectDisposedException) { }
			catch(Exception e)
			{
				// Stop runs before ConnectionError is set, because Stop would otherwise overwrite
				// the state with Closed.
				oObj.Stop();
				oObj.m_eState = EState.ConnectionError;
				if(oObj.m_onCompletedCallback != null) oObj.m_onCompletedCallback(oObj, e.SynthesizeException());
			}
		}

		/// <summary>
		/// Uses the same two-stage read as the authentication reply, but loops. Each complete frame
		/// goes to onFrameCallback, and then a new Frame is assigned before the next header read,
		/// so the object handed to the callback is not refilled here.
		/// </summary>
		private static void   on_receive_frame_callback(IAsyncResult ar)
		{
			var oObj = (TcpClient) ar.AsyncState;
			try
			{
				var receivedBytes    = oObj.m_so.EndReceive(ar);
				if(receivedBytes == 0) throw new syvelinException(EError.Failed, "Socket was closed");
				oObj.m_receivedBytes += receivedBytes;
				if(oObj.m_receivedBytes<= oObj.m_headerFrame.Length)
				{
					if(oObj.m_receivedBytes!= oObj.m_headerFrame.Length)
						oObj.add_async_result(oObj.m_so.BeginReceive(oObj.m_headerFrame, oObj.m_receivedBytes, oObj.m_headerFrame.Length - oObj.m_receivedBytes, SocketFlags.None, new AsyncCallback(on_receive_frame_callback), oObj));
					else
					{
						var iSetH       = oObj.m_recvFrame.SetFromHeader(oObj.m_headerFrame);
						if(iSetH       != 0) throw new syvelinException(EError.Failed, string.Format("[{0}]Invalid Data", iSetH));
						if(!oObj.m_recvFrame.isSmall)
							oObj.add_async_result(oObj.m_so.BeginReceive(oObj.m_recvFrame.bufferPtr, (int)oObj.m_recvFrame.dataPtrIndex, (int)oObj.m_recvFrame.dataSize, SocketFlags.None, new AsyncCallback(on_receive_frame_callback), oObj));
						else
						{
							//Calling the callback
							if(oObj.m_onFrameCallback != null) oObj.m_onFrameCallback(oObj, oObj.m_recvFrame);
							oObj.m_receivedBytes = 0;
							oObj.m_recvFrame     = new Frame();
							oObj.add_async_result(oObj.m_so.BeginReceive(oObj.m_headerFrame, 0, oObj.m_headerFrame.Length, SocketFlags.None, new AsyncCallback(on_receive_frame_callback), oObj));
						}
					}
				}
				else
				{
					var iR = oObj.m_receivedBytes - oObj.m_headerFrame.Length;
					if(iR != oObj.m_recvFrame.dataSize)
						oObj.add_async_result(oObj.m_so.BeginReceive(oObj.m_recvFrame.bufferPtr, oObj.m_receivedBytes, (int)(oObj.m_recvFrame.dataSize - iR), SocketFlags.None, new AsyncCallback(on_receive_frame_callback), oObj));
					else
					{
						//Calling the callback
						if(oObj.m_onFrameCallback != null) oObj.m_onFrameCallback(oObj, oObj.m_recvFrame);
						oObj.m_receivedBytes = 0;
						oObj.m_recvFrame     = new Frame();
						oObj.add_async_result(oObj.m_so.BeginReceive(oObj.m_headerFrame, 0, oObj.m_headerFrame.Length, SocketFlags.None, new AsyncCallback(on_receive_frame_callback), oObj));
					}
				}
			}
			catch(ObjectDisposedException) { }
			catch(Exception e)
			{
				// A read error marks StreamError and notifies onErrorCallback. No further read is
				// posted and the socket stays open until Stop.
				oObj.m_eState = EState.StreamError;
				if(oObj.m_onErrorCallback != null) oObj.m_onErrorCallback(oObj, e.SynthesizeException());
			}
		}

		/// <summary>
		/// Partial sends resume like the authentication send. After a full frame, the next frame is
		/// taken under the mutex; if the queue is empty, the event is reset in the same locked
		/// step, so AddFrameToQueue knows to start a new chain.
		/// </summary>
		private static void   on_send_frame_callback(IAsyncResult ar)
		{
			var oObj = (TcpClient) ar.AsyncState;
			try
			{
				var sentBytes   = oObj.m_so.EndSend(ar);
				if(sentBytes == 0) throw new syvelinException(EError.Failed, "Socket was closed");
				oObj.m_sentBytes += sentBytes;
				if(oObj.m_sentBytes != oObj.m_sendFrame.bufferSize)
					oObj.add_async_result(oObj.m_so.BeginSend(oObj.m_sendFrame.bufferPtr, oObj.m_sentBytes, (int)(oObj.m_sendFrame.bufferSize - oObj.m_sentBytes), SocketFlags.None, new AsyncCallback(on_send_frame_callback), oObj));
				else
				{
					oObj.m_sentBytes = 0;
					oObj.m_sendFrame = null;
					var l = oObj.m_safeAccess.WaitOne();
						if(oObj.m_queueCmd.Count > 0) oObj.m_sendFrame = oObj.m_queueCmd.Dequeue();
						else oObj.m_eventCmd.Reset();
					if(l) oObj.m_safeAccess.ReleaseMutex();
					if(oObj.m_sendFrame != null)
						oObj.add_async_result(oObj.m_so.BeginSend(oObj.m_sendFrame.bufferPtr, 0, (int)oObj.m_sendFrame.bufferSize, SocketFlags.None, new AsyncCallback(on_send_frame_callback), oObj));
				}
			}
			catch(ObjectDisposedException) { }
			catch(Exception e)
			{
				oObj.m_eState = EState.StreamError;
				if(oObj.m_onErrorCallback != null) oObj.m_onErrorCallback(oObj, e.SynthesizeException());
			}
		}

		/// <summary>
		/// Builds a Write-scope frame with the parameter ID chosen by the client type. The payload
		/// is "user|password" encoded with Globals.encoding, and each byte is XORed with 55.
		/// </summary>
		private static Frame  build_authentication_frame(TcpClient oObj)
		{
			Frame t = null;
			try
			{
				t = new Frame();
				t.SetFrameScope(EProtocolDataFrameScope.Write);
				if(oObj.m_eType == EType.Monitor)	t.SetParameterID(EEdenSystemParameters.Monitor);
				else								t.SetParameterID(EEdenSystemParameters.Command);
				var strCredentials = oObj.m_strUser + "|" + oObj.m_strPassword;
				var baCredentials = Globals.encoding.GetBytes(strCredentials);
				unchecked { for (var i = 0;i < baCredentials.Length;i++) baCredentials[i] ^= (byte) 55; }
				t.SetAsData(baCredentials);
				return t;
			}catch(Exception e){ Console.WriteLine(e); }
			return t;
		}
	}
}
