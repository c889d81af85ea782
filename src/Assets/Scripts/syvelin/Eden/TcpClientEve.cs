// TcpClientEve: the Eve gateway session (Monitor + Command TcpClient), queued events for DriverEve and the configuration download.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace syvelin.Eden
{
	/// <summary>
	/// Keeps a Monitor and a Command TcpClient for one session. Frames are sent through the Command
	/// client, replies are taken from the Monitor client, and each callback result becomes an
	/// IEdenEvent in a queue read by DequeueEvent. Shared fields are guarded by m_safeAccess,
	/// because both the clients' callbacks and the public methods touch them.
	/// </summary>
	public class TcpClientEve : IEveCommands
	{
		/// <summary>
		/// Progress and result of a configuration download. Clone returns a shallow copy made with
		/// MemberwiseClone.
		/// </summary>
		public interface IDownloadConfiguration
		{
			bool isEnd { get; }
			TcpClient.EUnitError error { get; }
			string errorInfo { get; }
			long serverBytes { get; }
			long receivedBytes { get; }
			float percentage { get; }
			string clientFile { get; }
			string clientMd5File { get; }
			string serverMd5File { get; }
			IDownloadConfiguration Clone();
		}

		private class DownloadConfiguration : IDownloadConfiguration
		{
			public bool isEnd { get; set; }
			public TcpClient.EUnitError error { get; set; }
			public string errorInfo { get; set; }
			public long serverBytes { get; set; }
			public long receivedBytes { get; set; }
			public float percentage { get; set; }
			public string clientFile { get; set; }
			public string clientMd5File { get; set; }
			public string serverMd5File { get; set; }
			public IDownloadConfiguration Clone() { return (IDownloadConfiguration)MemberwiseClone(); }
		}

		private TcpClient						m_monitor			= null;
		private TcpClient						m_command			= null;
		/// <summary>
		/// Filled by the callbacks and the download steps, and emptied by DequeueEvent and Stop.
		/// </summary>
		private Queue<IEdenEvent>				m_queueEvents		= new Queue<IEdenEvent>();
		private object							m_safeAccess		= new object();
		private bool							m_bUseRelations		= true;
		private bool							m_bStarted			= false;
		private bool							m_bPaused			= false;
		/// <summary>
		/// Makes the Opened event and the Relation frame happen once per start_clients, after both
		/// clients report ready. start_clients resets it.
		/// </summary>
		private bool							m_bOpenedSent		= false;
		private string							m_strHost			= string.Empty;
		private ushort							m_usPort			= 18000;
		private string							m_strUser			= string.Empty;
		private string							m_strPassword		= string.Empty;
		/// <summary>
		/// Holds the last reply to CmdQueryDbMd5 from the Monitor client.
		/// QueryDownloadConfiguration copies it into serverMd5File, so QueryDbMd5 must already have
		/// been answered for that field to be filled.
		/// </summary>
		private string							m_strDbMd5			= string.Empty;
		/// <summary>
		/// Non-null only while a download runs. Its presence routes file size and file data replies
		/// to download_step.
		/// </summary>
		private DownloadConfiguration			m_download			= null;
		private FileStream						m_downloadFile		= null;

		public TcpClientEve(bool useQueueEvents, bool useRelations)
		{
			m_bUseRelations	= useRelations;
		}

		public string user { get { return m_strUser; } }
		public bool isReady
		{
			get
			{
				// The fields are read once into locals, so a concurrent stop_clients cannot null
				// them between the null checks and the isReady reads.
				TcpClient mon = m_monitor, cmd = m_command;
				return mon != null && cmd != null && mon.isReady && cmd.isReady;
			}
		}

		public void Start(string strHost, ushort usPort, string strUserName, string strPassword)
		{
			try
			{
				// Stop first closes any previous session and clears its queued events. Exceptions
				// in these lifecycle calls are only written to the console.
				Stop();
				m_strHost		= strHost;
				m_usPort		= usPort;
				m_strUser		= strUserName;
				m_strPassword	= strPassword;
				m_bStarted		= true;
				m_bPaused		= false;
				start_clients();
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
			}
		}
		public void Stop()
		{
			try
			{
				m_bStarted = false;
				stop_clients();
				lock(m_safeAccess) m_queueEvents.Clear();
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
			}
		}
		/// <summary>
		/// Stops both clients but keeps the credentials, m_bStarted and the queued events, so
		/// Resume can reconnect to the same host with new clients.
		/// </summary>
		public void Pause()
		{
			try
			{
				if(!m_bStarted || m_bPaused) return;
				m_bPaused = true;
				stop_clients();
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
			}
		}
		public void Resume()
		{
			try
			{
				if(!m_bStarted || !m_bPaused) return;
				m_bPaused = false;
				start_clients();
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
			}
		}
		public IEdenEvent DequeueEvent()
		{
			lock(m_safeAccess)
			{
				return m_queueEvents.Count > 0 ? m_queueEvents.Dequeue() : null;
			}
		}

		private void start_clients()
		{
			TcpClient mon = new TcpClient(TcpClient.EType.Monitor);
			TcpClient cmd = new TcpClient(TcpClient.EType.Command);
			// Callbacks are wired before Start so no early notification is lost.
			foreach(TcpClient c in new TcpClient[] { mon, cmd })
			{
				c.onCompletedCallback	= on_completed_callback;
				c.onFrameCallback		= on_frame_callback;
				c.onErrorCallback		= on_error_callback;
			}
			// The new clients are published under the lock before they start, so their callbacks
			// pass the sender checks.
			lock(m_safeAccess)
			{
				m_bOpenedSent	= false;
				m_monitor		= mon;
				m_command		= cmd;
			}
			mon.Start(m_strHost, m_usPort, m_strUser, m_strPassword);
			cmd.Start(m_strHost, m_usPort, m_strUser, m_strPassword);
		}
		private void stop_clients()
		{
			TcpClient mon, cmd;
			// The clients are detached under the lock and stopped outside it. Callbacks still
			// arriving from them then fail the sender checks and are ignored.
			lock(m_safeAccess)
			{
				mon			= m_monitor;
				cmd			= m_command;
				m_monitor	= null;
				m_command	= null;
				// A running download is abandoned here: its file is closed and its state dropped
				// without an end event.
				close_download();
				m_download	= null;
			}
			if(mon != null) mon.Stop();
			if(cmd != null) cmd.Stop();
		}
		private void enqueue(IEdenEvent iEvent)
		{
			// C# lock is reentrant, so callbacks that already hold m_safeAccess can enqueue.
			lock(m_safeAccess) m_queueEvents.Enqueue(iEvent);
		}
		private void on_completed_callback(ITcpClient sender, object oInfo)
		{
			try
			{
				lock(m_safeAccess)
				{
					// Notifications from clients that have already been replaced are ignored.
					if(sender != m_monitor && sender != m_command) return;
					if(sender.state != TcpClient.EState.Opened)
					{
						// Every non-Opened state is queued as it arrives. A null oInfo is replaced
						// by the state itself.
						enqueue(new EdenEventCompleted(sender.state, oInfo ?? sender.state));
					}
					else if(m_monitor.isReady && m_command.isReady && !m_bOpenedSent)
					{
						// Opened is reported only when both links are ready, and only once.
						m_bOpenedSent = true;
						// Sends the Monitor client's uid as the Relation parameter through the
						// Command client.
						if(m_bUseRelations) send((uint)EEdenSystemParameters.Relation, EProtocolDataFrameScope.Write, f => f.SetAsUInt(m_monitor.uid));
						enqueue(new EdenEventCompleted(TcpClient.EState.Opened, oInfo));
					}
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
			}
		}
		private void on_frame_callback(ITcpClient sender, IFrame iFrame)
		{
			try
			{
				lock(m_safeAccess)
				{
					// Only Monitor frames are handled; frames from the Command client are dropped.
					if(sender != m_monitor) return;
					if(iFrame.scope == EProtocolDataFrameScope.Response)
					{
						// The DbMd5 reply is remembered here and still queued below as a normal
						// frame.
						if(iFrame.parameterID == (uint)EEveCommand.CmdQueryDbMd5) m_strDbMd5 = iFrame.GetAsString();
						if(m_download != null && (iFrame.parameterID == (uint)EEveCommand.CmdQueryFileSize || iFrame.parameterID == (uint)EEveCommand.CmdQueryFileData))
						{
							// During a download, file size and file data replies are consumed here
							// and not queued.
							download_step(iFrame);
							return;
						}
					}
					enqueue(new EdenEventFrame(iFrame));
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
			}
		}
		private void on_error_callback(ITcpClient sender, object oInfo)
		{
			try
			{
				lock(m_safeAccess)
				{
					if(sender != m_monitor && sender != m_command) return;
					enqueue(new EdenEventError(sender.type, sender.state, oInfo));
					// A connection error also ends a running download as Failed.
					if(m_download != null) end_download(TcpClient.EUnitError.Failed, oInfo.ToString());
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
			}
		}

		private void download_step(IFrame iFrame)
		{
			// Only the first file size reply counts; once serverBytes is set, later size replies
			// are ignored.
			if(iFrame.parameterID == (uint)EEveCommand.CmdQueryFileSize && m_download.serverBytes == 0)
			{
				m_download.serverBytes = iFrame.GetAsUInt();
				// A reported size of 0 ends the download as Failed.
				if(m_download.serverBytes == 0)
				{
					end_download(TcpClient.EUnitError.Failed, "Empty or unknown file");
					return;
				}
				enqueue(new EdenEventDownloadConfiguration(m_download));
				// Data is first requested from offset 0. Each later data reply asks for the next
				// block at the number of bytes received so far.
				send((uint)EEveCommand.CmdQueryFileData, EProtocolDataFrameScope.Read, f => f.SetAsUInt(0));
			}
			else if(iFrame.parameterID == (uint)EEveCommand.CmdQueryFileData && m_download.serverBytes > 0)
			{
				byte[] data = iFrame.GetAsObject() as byte[];
				if(data == null || data.Length == 0)
				{
					end_download(TcpClient.EUnitError.Failed, "No data received");
					return;
				}
				m_downloadFile.Write(data, 0, data.Length);
				m_download.receivedBytes	+= data.Length;
				// Example: for a 1000-byte file and a 600-byte first reply, receivedBytes is 600,
				// percentage is 0.6 and the next request starts at offset 600. A 400-byte reply
				// then reaches 1000 and ends the download.
				m_download.percentage		= (float)m_download.receivedBytes / m_download.serverBytes;
				if(m_download.receivedBytes < m_download.serverBytes)
				{
					enqueue(new EdenEventDownloadConfiguration(m_download));
					uint offset = (uint)m_download.receivedBytes;
					send((uint)EEveCommand.CmdQueryFileData, EProtocolDataFrameScope.Read, f => f.SetAsUInt(offset));
				}
				else end_download(TcpClient.EUnitError.NoError, string.Empty);
			}
		}
		/// <summary>
		/// Callers hold m_safeAccess with m_download set. The file is closed before hashing so its
		/// data is written and it can be reopened. On success, clientMd5File becomes the
		/// 32-character lowercase hex MD5 of the saved file. A failure while hashing turns the
		/// result into Failed with the exception text. The final event is queued and m_download
		/// cleared, so later file replies go to the normal queue.
		/// </summary>
		private void end_download(TcpClient.EUnitError eError, string strInfo)
		{
			try
			{
				close_download();
				if(eError == TcpClient.EUnitError.NoError)
				{
					using(MD5 md5 = MD5.Create())
					using(FileStream fs = File.OpenRead(m_download.clientFile))
						m_download.clientMd5File = BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", string.Empty).ToLowerInvariant();
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
				eError	= TcpClient.EUnitError.Failed;
				strInfo	= e.SynthesizeException();
			}
			m_download.error		= eError;
			m_download.errorInfo	= strInfo;
			m_download.isEnd		= true;
			enqueue(new EdenEventDownloadConfiguration(m_download));
			m_download				= null;
		}
		private void close_download()
		{
			try
			{
				if(m_downloadFile != null) m_downloadFile.Close();
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
			}
			// The field is cleared even when Close throws.
			m_downloadFile = null;
		}

		/// <summary>
		/// Builds a frame with scope, parameter id and an optional value, and hands it to the
		/// Command client. When there is no Command client, the frame is dropped.
		/// </summary>
		private void send(uint uid, EProtocolDataFrameScope eScope, Action<Frame> setValue)
		{
			try
			{
				Frame f = new Frame();
				f.SetFrameScope(eScope);
				f.SetParameterID(uid);
				if(setValue != null) setValue(f);
				AddFrameToQueue(f);
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
			}
		}

		// IEveCommands
		public void AddFrameToQueue(IFrame iFrame)
		{
			// Local copy, so a concurrent stop_clients cannot null the field between the check and
			// the call.
			TcpClient cmd = m_command;
			if(cmd != null) cmd.AddFrameToQueue(iFrame);
		}
		public void QueryParametersUID() { send((uint)EEveCommand.CmdQueryParametersUID, EProtocolDataFrameScope.Read, null); }
		public void QueryParameterValue(uint uid) { send(uid, EProtocolDataFrameScope.Read, null); }
		public void QueryParameterConfiguration(uint uid) { send((uint)EEveCommand.CmdQueryParameterConfiguration, EProtocolDataFrameScope.Read, f => f.SetAsUInt(uid)); }
		public void QueryParameterSettings(uint uid) { send((uint)EEveCommand.CmdQueryParameterSettings, EProtocolDataFrameScope.Read, f => f.SetAsUInt(uid)); }
		public void QueryParameterUIConfiguration(uint uid) { send((uint)EEveCommand.CmdQueryParameterUIConfiguration, EProtocolDataFrameScope.Read, f => f.SetAsUInt(uid)); }
		public void QueryUserUI(string strUserName = "") { send((uint)EEveCommand.CmdQueryUserUI, EProtocolDataFrameScope.Read, f => f.SetAsString(strUserName)); }
		/// <summary>
		/// User name and XML travel as one string separated by a newline.
		/// </summary>
		public void QuerySendUserUI(string strUserName, string strXMLUI) { send((uint)EEveCommand.CmdQueryUserUI, EProtocolDataFrameScope.Write, f => f.SetAsString(strUserName + "\n" + strXMLUI)); }
		public void QueryDbMd5() { send((uint)EEveCommand.CmdQueryDbMd5, EProtocolDataFrameScope.Read, null); }
		public void QueryDbMaxSize() { send((uint)EEveCommand.CmdQueryDbMaxSize, EProtocolDataFrameScope.Read, null); }
		public void QueryClientLevel() { send((uint)EEveCommand.CmdQueryClientLevel, EProtocolDataFrameScope.Read, null); }
		public void QueryFolderCreate(string strFolder) { send((uint)EEveCommand.CmdQueryFolderCreate, EProtocolDataFrameScope.Write, f => f.SetAsString(strFolder)); }
		public void QueryFolderDelete(string strFolder) { send((uint)EEveCommand.CmdQueryFolderDelete, EProtocolDataFrameScope.Write, f => f.SetAsString(strFolder)); }
		public void QueryFileCreate(string strFile) { send((uint)EEveCommand.CmdQueryFileCreate, EProtocolDataFrameScope.Write, f => f.SetAsString(strFile)); }
		public void QueryFileDelete(string strFile) { send((uint)EEveCommand.CmdQueryFileDelete, EProtocolDataFrameScope.Write, f => f.SetAsString(strFile)); }
		public void QueryFileMd5(string strFile) { send((uint)EEveCommand.CmdQueryFileMd5, EProtocolDataFrameScope.Read, f => f.SetAsString(strFile)); }
		/// <summary>
		/// The MD5 file and the server file are joined with a pipe.
		/// </summary>
		public void QueryDbChange(String strMd5ServerFile, String strServerFile) { send((uint)EEveCommand.CmdQueryDbChange, EProtocolDataFrameScope.Write, f => f.SetAsString(strMd5ServerFile + "|" + strServerFile)); }
		public void QueryServerSerial() { send((uint)EEveCommand.CmdQueryServerSerial, EProtocolDataFrameScope.Read, null); }
		public void QueryServerVersion() { send((uint)EEveCommand.CmdQueryServerVersion, EProtocolDataFrameScope.Read, null); }
		public void QueryParameterReady(uint uid) { send((uint)EEveCommand.CmdQueryParameterReady, EProtocolDataFrameScope.Write, f => f.SetAsUInt(uid)); }
		public void QueryClientsCount() { send((uint)EEveCommand.CmdQueryClientsCount, EProtocolDataFrameScope.Read, null); }
		public void QueryServerTimeStamp() { send((uint)EEveCommand.CmdQueryServerTimeStamp, EProtocolDataFrameScope.Read, null); }
		public void QueryExecuteCommandLine(String strCommand) { send((uint)EEveCommand.CmdQueryExecuteCommandLine, EProtocolDataFrameScope.Write, f => f.SetAsString(strCommand)); }
		/// <summary>
		/// Four fields are joined with pipes, in this order.
		/// </summary>
		public void QueryFileAppendData(string strDestinationFile, String strSourceFile, int offset, int blockSize) { send((uint)EEveCommand.CmdQueryFileAppendData, EProtocolDataFrameScope.Write, f => f.SetAsString(strDestinationFile + "|" + strSourceFile + "|" + offset + "|" + blockSize)); }
		/// <summary>
		/// Closes any earlier download file and replaces its state without an end event. It then
		/// creates or truncates the destination file, captures the last known database MD5 and
		/// sends a file size request carrying strMd5Configuration. The replies then drive
		/// download_step.
		/// </summary>
		public void QueryDownloadConfiguration(string strFileDestination, string strMd5Configuration = "00000000000000000000000000000000")
		{
			try
			{
				lock(m_safeAccess)
				{
					close_download();
					m_download		= new DownloadConfiguration { clientFile = strFileDestination, serverMd5File = m_strDbMd5, errorInfo = string.Empty, clientMd5File = string.Empty, error = TcpClient.EUnitError.NoError };
					m_downloadFile	= new FileStream(strFileDestination, FileMode.Create);
					send((uint)EEveCommand.CmdQueryFileSize, EProtocolDataFrameScope.Read, f => f.SetAsString(strMd5Configuration));
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
				// If the file cannot be created, m_download is already set, so the download ends
				// as Failed and an event is queued.
				lock(m_safeAccess) if(m_download != null) end_download(TcpClient.EUnitError.Failed, e.SynthesizeException());
			}
		}
		public void QueryUploadConfiguration(string strFileSource, int blockSize = 524288) { Console.WriteLine("QueryUploadConfiguration: not provided by this client"); }
		/// <summary>
		/// The priority goes as its integer value, then a pipe, then the message.
		/// </summary>
		public void SendBroadcastMessage(String strMessage, EPriorityLevel eLevel) { send((uint)EEveCommand.CmdEdenMessage, EProtocolDataFrameScope.Write, f => f.SetAsString((int)eLevel + "|" + strMessage)); }
		public void SendBroadcastData(String strData) { send((uint)EEveCommand.CmdBroadcastData, EProtocolDataFrameScope.Write, f => f.SetAsString(strData)); }
		public void SendParameterValueAsFrame(IFrame iFrame) { AddFrameToQueue(iFrame); }
		/// <summary>
		/// bPhysical sends with Physical scope instead of Write; the other typed senders follow the
		/// same rule.
		/// </summary>
		public void SendParameterValueAsByte(uint uid, byte val, bool bPhysical = false) { send(uid, bPhysical ? EProtocolDataFrameScope.Physical : EProtocolDataFrameScope.Write, f => f.SetAsUChar(val)); }
		public void SendParameterValueAsFloat(uint uid, float val, bool bPhysical = false) { send(uid, bPhysical ? EProtocolDataFrameScope.Physical : EProtocolDataFrameScope.Write, f => f.SetAsFloat(val)); }
		public void SendParameterValueAsUint(uint uid, uint val, bool bPhysical = false) { send(uid, bPhysical ? EProtocolDataFrameScope.Physical : EProtocolDataFrameScope.Write, f => f.SetAsUInt(val)); }
		public void SendParameterValueAsString(uint uid, String val, bool bPhysical = false) { send(uid, bPhysical ? EProtocolDataFrameScope.Physical : EProtocolDataFrameScope.Write, f => f.SetAsString(val)); }
		public void SendParameterValueAsArray(uint uid, byte[] val, bool bPhysical = false) { send(uid, bPhysical ? EProtocolDataFrameScope.Physical : EProtocolDataFrameScope.Write, f => f.SetAsData(val)); }
	}
}
