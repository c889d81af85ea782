/*
 * Base record for queued connection events: it holds a kind tag and its creation time. Its four
 * typed accessors return null; each subclass overrides the one matching its kind to return itself,
 * so a consumer can switch on eType and read the typed view without casting.
 */
using System;

namespace syvelin.Eden
{
	public class EdenEvent : IEdenEvent
	{
		public enum EType { UnKnown, Completed, Error, Frame, DownloadConfiguration }
		
		private EType		m_eType		= EType.UnKnown;
		private DateTime	m_dateTime	= DateTime.Now;

		public EdenEvent(EType eType)
		{
			m_eType		= eType;
			m_dateTime	= DateTime.Now;
		}

		public EType		eType				{ get { return m_eType; } }
		public DateTime		dateTime			{ get { return m_dateTime; } }
		
		public virtual EdenEventCompleted			eventCompleted				{ get { return null; } }
		public virtual EdenEventError				eventError					{ get { return null; } }
		public virtual EdenEventFrame				eventFrame					{ get { return null; } }
		public virtual EdenEventDownloadConfiguration	eventDownloadConfiguration	{ get { return null; } }
		
		public override string ToString()
		{
			return "[" + m_dateTime + "][" + m_eType + "]";
		}
	}
}
