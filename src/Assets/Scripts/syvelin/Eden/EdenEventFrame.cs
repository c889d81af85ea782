/*
 * Event wrapping one received protocol frame; its eventFrame accessor returns itself and the
 * others return null. DriverEve reads frame to update cached server values and pass it to the
 * frame callback.
 */
namespace syvelin.Eden
{
	public class EdenEventFrame : EdenEvent
	{
		// Members Variable
		private IFrame		m_iFrame;

		// Constructors
		public EdenEventFrame(IFrame iFrame) : base(EType.Frame)
		{
			m_iFrame = iFrame;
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
			get { return this; }
		}
		public override EdenEventDownloadConfiguration eventDownloadConfiguration
		{
			get { return null; }
		}
		public IFrame frame
		{
			get { return m_iFrame; }
		}
		public override string ToString()
		{
			// Appends the frame's own Dump text after the base time and kind.
			return base.ToString() + m_iFrame.Dump(32);
		}
	}
}
