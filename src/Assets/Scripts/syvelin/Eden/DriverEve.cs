/*
 * Wraps a TcpClientEve connection and turns its queued events into optional callbacks, while
 * keeping a local database file in step with the server. When the connection reports Opened, it
 * queries the server serial, database MD5, client level, version and timestamp. The MD5 response
 * is compared with the MD5 saved locally for that serial. Depending on the result, it either
 * requests a download into a .tmp file or announces the existing .eden file. A completed download
 * replaces the .eden file, saves its MD5 and fires the db-ready callback. Frame, connection,
 * download and error callbacks run only from UpdateQueueEvents, so that method must be called
 * repeatedly.
 */
using System;
using syvelin.Storage.Data;

namespace syvelin.Eden
{
	public class DriverEve
	{
		public delegate void PrtOnStartCallback(DriverEve sender);
		public delegate void PrtOnPauseCallback(DriverEve sender);
		public delegate void PrtOnResumeCallback(DriverEve sender);
		public delegate void PrtOnStopCallback(DriverEve sender);
		public delegate void PrtOnConnectedCallback(DriverEve sender, TcpClient.EState eState, object info);
		public delegate void PrtOnErrorCallback(DriverEve sender, TcpClient.EType eType, TcpClient.EState eState, object info);
		
		public delegate void PrtOnDonwloadingDbCallback(DriverEve sender, TcpClientEve.IDownloadConfiguration iDonwload);
		public delegate void PrtOnDbReadyCallback(DriverEve sender, string strDbFile, string strUser);
		public delegate void PrtOnRefreshCallback(DriverEve sender);
		public delegate void PrtOnFrameCallback(DriverEve sender, IFrame iFrame);
		
		private PrtOnStartCallback		m_onStartCallback			= null;
		private PrtOnPauseCallback		m_onPauseCallback			= null;
		private PrtOnResumeCallback		m_onResumeCallback			= null;
		private PrtOnStopCallback		m_onStopCallback			= null;
		private PrtOnConnectedCallback	m_onConnectedCallback		= null;
		private PrtOnErrorCallback		m_onErrorCallback			= null;
		private PrtOnDonwloadingDbCallback	m_onDonwloadingDbCallback		= null;
		private PrtOnDbReadyCallback		m_onDbReadyCallback			= null;
		private PrtOnRefreshCallback		m_onRefreshCallback			= null;
		private PrtOnFrameCallback	m_onFrameCallback			= null;
		private string						m_strServerSerial			= string.Empty;
		private string						m_strServerVersion			= string.Empty;
		private string						m_strServerTimeStamp		= string.Empty;
		private string						m_strServerDbMd5			= string.Empty;
		private string						m_strClientWorkingDirectory	= string.Empty;
		private string						m_strClientDbMd5			= string.Empty;
		private TcpClientEve					m_eve						=  null;
		/// <summary>
		/// False until the first db-ready announcement; after that, a matching MD5 fires the
		/// refresh callback instead. Stop resets it to false.
		/// </summary>
		private bool						m_bNextIsARefresh			=  false;
		private EPriorityLevel				m_eClientLevel				= EPriorityLevel.Level_UnKnown;
		/// <summary>
		/// Cap on events handled per UpdateQueueEvents call. Because the counter is tested after
		/// dispatch, a value of 0 still lets one event through: ++ gives 1, and 1 &gt;= 0.
		/// </summary>
		private ushort						m_usMaxMessagePerFrame		= 5;

		public DriverEve(bool useQueueEvents = false, bool useRelations = true)
		{
			m_eve			= new TcpClientEve(useQueueEvents, useRelations);
		}
		public PrtOnStartCallback onStartCallback
		{
			get { return m_onStartCallback; }
			set { m_onStartCallback = value; }
		}
		public PrtOnPauseCallback onPauseCallback
		{
			get { return m_onPauseCallback; }
			set { m_onPauseCallback = value; }
		}
		public PrtOnResumeCallback onResumeCallback
		{
			get { return m_onResumeCallback; }
			set { m_onResumeCallback = value; }
		}
		public PrtOnStopCallback onStopCallback
		{
			get { return m_onStopCallback; }
			set { m_onStopCallback = value; }
		}
		public PrtOnConnectedCallback onConnectedCallback
		{
			get { return m_onConnectedCallback; }
			set { m_onConnectedCallback = value; }
		}
		public PrtOnErrorCallback onErrorCallback
		{
			get { return m_onErrorCallback; }
			set { m_onErrorCallback = value; }
		}
		public PrtOnDonwloadingDbCallback onDonwloadingDbCallback
		{
			get { return m_onDonwloadingDbCallback; }
			set { m_onDonwloadingDbCallback = value; }
		}
		public PrtOnDbReadyCallback onDbReadyCallback
		{
			get { return m_onDbReadyCallback; }
			set { m_onDbReadyCallback = value; }
		}
		public PrtOnRefreshCallback onRefreshCallback
		{
			get { return m_onRefreshCallback; }
			set { m_onRefreshCallback = value; }
		}
		public PrtOnFrameCallback onFrameCallback
		{
			get { return m_onFrameCallback; }
			set { m_onFrameCallback = value; }
		}
		public ushort maxMessagePerFrame
		{
			get { return m_usMaxMessagePerFrame; }
			set { m_usMaxMessagePerFrame = value; }
		}
		/// <summary>
		/// Exposes the client through IEveCommands so callers can send their own queries.
		/// </summary>
		public IEveCommands eve { get { return m_eve; } }
		public bool isReady { get { return m_eve.isReady; } }
		
		
		// Methods
		public void Start(string strHost = "demo.server.example", ushort usPort = 18000, string strUserName = "demo", string strPassword = "DEMO_PASSWORD")
		{
			// Stop runs first, so every Start fires the stop callback and clears the refresh flag,
			// even with no earlier session. The working directory is captured before connecting
			// because db_file_path builds every file path from it.
			try
			{
				Stop();
				m_strClientWorkingDirectory	 = Globals.DirectoryUserData;
				// Reset for the new session; this value is what query_download_db sends with a
				// download request.
				m_strClientDbMd5			 = "00000000000000000000000000000000";
				m_eve.Start(strHost, usPort, strUserName, strPassword);
				if(m_onStartCallback != null)
				{
					m_onStartCallback(this);
				}
			}
			catch(System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
		public void Stop()
		{
			try
			{
				m_eve.Stop();
				m_bNextIsARefresh	= false;
				if(m_onStopCallback != null)
				{
					m_onStopCallback(this);
				}
			}
			catch(System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
		public void Pause()
		{
			try
			{
				m_eve.Pause();
				if(m_onPauseCallback != null)
				{
					m_onPauseCallback(this);
				}
			}
			catch(System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
		public void Resume()
		{
			try
			{
				m_eve.Resume();
				if(m_onResumeCallback != null)
				{
					m_onResumeCallback(this);
				}
			}
			catch(System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
		/// <summary>
		/// Drains the queue in bounded batches. For example, with the cap at 5 and 8 events queued,
		/// one call handles 5 and leaves 3 for the next call. Each process_ method catches its own
		/// exceptions, so a failing handler does not end the batch; an exception from DequeueEvent
		/// does.
		/// </summary>
		public void UpdateQueueEvents()
		{
			try
			{
				ushort			usMsgPerFrame	= 0;
				IEdenEvent	iEvent			= m_eve.DequeueEvent();
				while(iEvent != null)
				{
					switch(iEvent.eType)
					{
					case EdenEvent.EType.Frame:
						{
							process_frame(iEvent.eventFrame.frame);
						}break;
						
					case EdenEvent.EType.Completed:
						{
							process_connected(iEvent.eventCompleted.eState, iEvent.eventCompleted.data);
						}break;
						
					case EdenEvent.EType.DownloadConfiguration:
						{
							process_download_db(iEvent.eventDownloadConfiguration.downloadData);
						}break;
						
					case EdenEvent.EType.Error:
						{
							process_error(iEvent.eventError);
						}break;
					}
					
					if(++usMsgPerFrame >= m_usMaxMessagePerFrame)
					{
						break;
					}
					
					iEvent = m_eve.DequeueEvent();
				}
			}
			catch(System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
		/// <summary>
		/// The serial is queried before the MD5 so that, if responses arrive in request order,
		/// m_strServerSerial is set before the MD5 handler uses it for the saved-MD5 lookup and the
		/// file paths.
		/// </summary>
		public void QueryRefreshAll()
		{
			try
			{
				m_eve.QueryServerSerial();
				m_eve.QueryDbMd5();
				m_eve.QueryClientLevel();
				m_eve.QueryServerVersion();
				m_eve.QueryServerTimeStamp();
			}
			catch(System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
		private void process_error(EdenEventError eventError)
		{
			try
			{
				if(m_onErrorCallback != null)
				{
					m_onErrorCallback(this, eventError.eType, eventError.eState, eventError.data);
				}
			}
			catch(System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
		/// <summary>
		/// Only the Opened state triggers the refresh queries. The connected callback still
		/// receives every state, after those queries have been sent.
		/// </summary>
		private void process_connected(TcpClient.EState eState, object info)
		{
			try
			{
				switch(eState)
				{
				case TcpClient.EState.Opened:
					{
						QueryRefreshAll();
					}	break;
				}
				
				if(m_onConnectedCallback != null)
				{
					m_onConnectedCallback(this, eState, info);
				}
			}
			catch(System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
		/// <summary>
		/// Only frames with Response scope update the cached server values. Every frame, handled or
		/// not, is then passed to the frame callback after those updates.
		/// </summary>
		private void process_frame(IFrame iFrame)
		{
			try
			{
				switch(iFrame.parameterID)
				{
				case (uint)EEveCommand.CmdQueryClientLevel:
					if(iFrame.scope == EProtocolDataFrameScope.Response)
					{
						m_eClientLevel = (EPriorityLevel)iFrame.GetAsUChar();
					}
					break;
					
				case (uint)EEveCommand.CmdQueryServerVersion:
					if (iFrame.scope == EProtocolDataFrameScope.Response)
					{
						m_strServerVersion = iFrame.GetAsString();
					}
					break;
					
				case (uint)EEveCommand.CmdQueryServerTimeStamp:
					if (iFrame.scope == EProtocolDataFrameScope.Response)
					{
						m_strServerTimeStamp = iFrame.GetAsString();
					}
					break;
					
				case (uint)EEveCommand.CmdQueryServerSerial:
					if (iFrame.scope == EProtocolDataFrameScope.Response)
					{
						m_strServerSerial = iFrame.GetAsString();
					}
					break;
					
				case (uint)EEveCommand.CmdQueryDbMd5:
					if (iFrame.scope == EProtocolDataFrameScope.Response)
					{
						m_strServerDbMd5			= iFrame.GetAsString();
						// The saved MD5 record is looked up by server serial, the same key
						// SaveLocalDbMd5 writes after a download.
						Setting.LocalDbMb5 localDb 		= Setting.LoadLocalDbMd5(m_strServerSerial);
						
						// There are four outcomes: no saved record, or a saved MD5 that differs,
						// requests a download. A match with the .eden file present announces it or
						// refreshes. A match with the file missing resets the client MD5 and
						// downloads. The comparison ignores case, so "AB12" matches "ab12".
						if(localDb == null)
						{
							query_download_db();
						}
						else if (!(m_strServerDbMd5.Equals(localDb.MD5, StringComparison.CurrentCultureIgnoreCase)))
						{
							query_download_db();
						}
						else if (db_file_exists())
						{
							m_strClientDbMd5 = m_strServerDbMd5;
							// The first match in a session announces the file path and user; later
							// matches, such as those after a system reload, only fire refresh.
							if (!m_bNextIsARefresh)
							{
								if(m_onDbReadyCallback != null)
								{
									m_onDbReadyCallback(this, db_file_path(".eden"), m_eve.user);
								}
								
								m_bNextIsARefresh = true;
							}
							else if(m_onRefreshCallback != null)
							{
								m_onRefreshCallback(this);
							}
						}
						else
						{
							m_strClientDbMd5 = "00000000000000000000000000000000";
							query_download_db();
						}
					}
					break;
					
				// A reload re-queries the MD5 whatever the frame's scope, so a changed server
				// database leads back into the download branch above.
				case (uint)EEveCommand.CmdSystemReload:
					m_eve.QueryDbMd5();
					break;
				}
				
				if(m_onFrameCallback != null)
				{
					m_onFrameCallback(this, iFrame);
				}
			}
			catch(System.Exception e)
			{
				Console.WriteLine(e);
			}
		}

		/// <summary>
		/// The progress callback sees every download event, including the last one. Only the final
		/// event with NoError swaps the files. On an error nothing further happens here, and the
		/// flag and saved MD5 stay as they were.
		/// </summary>
		private void process_download_db(TcpClientEve.IDownloadConfiguration iDonwload)
		{
			try
			{
				if(m_onDonwloadingDbCallback != null)
				{
					m_onDonwloadingDbCallback(this, iDonwload);
				}
				
				if (iDonwload.isEnd)
				{
					if (iDonwload.error == TcpClient.EUnitError.NoError)
					{
						string strTargetFileName = db_file_path(".eden");
						
						// The existing .eden file is deleted before the .tmp file is moved onto
						// its name. If the move throws, the catch skips saving the MD5 and the
						// db-ready callback.
						if (Utility.FileExists(strTargetFileName))
						{
							Utility.FileDelete(strTargetFileName);
						}
						Utility.FileMove(db_file_path(".tmp"), strTargetFileName);
						// Saves the MD5 the download reports for the client file, keyed by server
						// serial, which process_frame reads on the next MD5 response.
						Setting.SaveLocalDbMd5(new Setting.LocalDbMb5 { MD5 = iDonwload.clientMd5File, SERVER = m_strServerSerial });
						
						m_strClientDbMd5 = m_strServerDbMd5;
						if(m_onDbReadyCallback != null)
						{
							m_onDbReadyCallback(this, strTargetFileName, m_eve.user);
						}
						m_bNextIsARefresh = true;
					}
				}
			}
			catch(System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
		/// <summary>
		/// Deletes any leftover .tmp file before asking the client to save the download under that
		/// name, sending the current client MD5 with the request.
		/// </summary>
		private void query_download_db()
		{
			try
			{
				string strSaveAsFileName = db_file_path(".tmp");
				if(Utility.FileExists(strSaveAsFileName))
				{
					Utility.FileDelete(strSaveAsFileName);
				}
				
				m_eve.QueryDownloadConfiguration(strSaveAsFileName, m_strClientDbMd5);
			}
			catch(System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
		/// <summary>
		/// Returns false on any exception, including the ArgumentException that db_file_path throws
		/// for an unusable serial.
		/// </summary>
		private bool db_file_exists()
		{
			bool bExists = false;
			try
			{
				bExists = Utility.FileExists(db_file_path(".eden"));
			}
			catch(System.Exception e)
			{
				bExists = false;
				Console.WriteLine(e);
			}

			return bExists;
		}
		/// <summary>
		/// Rejects serials containing invalid file-name characters or either slash, so the result
		/// stays one file name inside the working directory. For example, serial "S1" with ".eden"
		/// gives the working directory, then the separator, then "S1.eden".
		/// </summary>
		private string db_file_path(string strExtension)
		{
			if (m_strServerSerial.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0
				|| m_strServerSerial.IndexOfAny(new char[] { '/', '\\' }) >= 0)
			{
				throw new ArgumentException("Invalid server serial for a file name: " + m_strServerSerial);
			}
			return m_strClientWorkingDirectory + Globals.DirectorySeparatorChar + m_strServerSerial + strExtension;
		}
	}
}
