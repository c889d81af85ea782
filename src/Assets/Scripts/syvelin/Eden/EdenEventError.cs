/*
 * Event for a connection error, carrying the client's error type, its state and an opaque data
 * object. Its eventError accessor returns itself and the others return null. DriverEve forwards
 * all three values to the error callback.
 */
namespace syvelin.Eden
{
	public class EdenEventError : EdenEvent
	{
		// Members Variable
		private TcpClient.EType		m_eType;
		private TcpClient.EState	m_eState;
		private object				m_oData;

		// Constructors
		public EdenEventError(TcpClient.EType eType, TcpClient.EState eState, object data) : base(EType.Error)
		{
			m_eType		= eType;
			m_eState	= eState;
			m_oData		= data;
		}

		// Properties
		public override EdenEventCompleted eventCompleted
		{
			get { return null; }
		}
		public override EdenEventError eventError
		{
			get { return this; }
		}
		public override EdenEventFrame eventFrame
		{
			get { return null; }
		}
		public override EdenEventDownloadConfiguration eventDownloadConfiguration
		{
			get { return null; }
		}
		/// <summary>
		/// This property hides the base eType. Through an EdenEventError reference it returns the
		/// TcpClient error type; through an EdenEvent reference it still returns EType.Error.
		/// </summary>
		public TcpClient.EType eType
		{
			get { return m_eType; }
		}
		public TcpClient.EState eState
		{
			get { return m_eState; }
		}
		public object data
		{
			get { return m_oData; }
		}
		public override string ToString()
		{
			return base.ToString() + "[" + m_eType + "][" + m_eState + "][" + m_oData + "]";
		}
	}
}
