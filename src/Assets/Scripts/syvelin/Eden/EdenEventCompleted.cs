/*
 * Event for a connection state change, carrying the state and an opaque data object. Its
 * eventCompleted accessor returns itself and the others return null. DriverEve reads eState to
 * send its queries on Opened, then passes both values to the connected callback.
 */
namespace syvelin.Eden
{
	public class EdenEventCompleted : EdenEvent
	{
		// Members Variable
		private TcpClient.EState m_eState;
		private object					m_oData;

		// Constructors
		public EdenEventCompleted(TcpClient.EState eState, object data) : base(EType.Completed)
		{
			m_eState	= eState;
			m_oData		= data;
		}

		// Properties
		public override EdenEventCompleted eventCompleted
		{
			get { return this; }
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
			get { return null; }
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
			return base.ToString() + "[" + m_eState + "][" + m_oData + "]";
		}
	}
		
}
