/*
 * Event carrying download progress or completion data for the configuration file. Its
 * eventDownloadConfiguration accessor returns itself and the others return null. DriverEve
 * forwards downloadData to the downloading callback and checks isEnd and error to decide whether
 * to install the file.
 */
namespace syvelin.Eden
{
	public class EdenEventDownloadConfiguration : EdenEvent
	{
		// Members Variable
		private TcpClientEve.IDownloadConfiguration	m_iDownloadData;

		// Constructors
		public EdenEventDownloadConfiguration(TcpClientEve.IDownloadConfiguration pDownload) : base(EType.DownloadConfiguration)
		{
			// Keeps the object returned by Clone rather than the reference passed in; DriverEve
			// later reads isEnd, error and clientMd5File from this stored object.
			m_iDownloadData	= pDownload.Clone();	// Clone download data ref.
		}

		// Properties
		public override EdenEventCompleted eventCompleted
		{
			get { return null; }
		}
		public override EdenEventError eventError
		{
			get { return null; }
		}
		public override EdenEventFrame eventFrame
		{
			get { return null; }
		}
		public override EdenEventDownloadConfiguration eventDownloadConfiguration
		{
			get { return this; }
		}
		public TcpClientEve.IDownloadConfiguration downloadData
		{
			get { return m_iDownloadData; }
		}
		public override string ToString()
		{
			// Adds, each in brackets: the end flag, error, error info, byte counts, percentage,
			// client file, and both MD5s.
			return base.ToString() + "[" + (m_iDownloadData.isEnd ? "true" : "false") + "]"
										+ "[" + m_iDownloadData.error + "]"
										+ "[" + m_iDownloadData.errorInfo + "]"
										+ "[" + m_iDownloadData.serverBytes + "]"
										+ "[" + m_iDownloadData.receivedBytes + "]"
										+ "[" + m_iDownloadData.percentage + "]"
										+ "[" + m_iDownloadData.clientFile + "]"
										+ "[" + m_iDownloadData.clientMd5File + "]"
										+ "[" + m_iDownloadData.serverMd5File + "]";
		}
	}
}
