using System;
using System.IO;
using System.Text;

using UnityEngine;

namespace syvelin {
	public static class Globals {
		private static String _S_VERSION = "2.0.0";
		private static UTF8Encoding _S_ENCODING = new UTF8Encoding();
		
		public static String version {
			get { return _S_VERSION; }
		}
		
		public static UTF8Encoding encoding {
			get { return _S_ENCODING; }
		}
		
		public static char DirectorySeparatorChar {
			get { return System.IO.Path.DirectorySeparatorChar; }
		}

		public static String DirectoryUserData {
			get { return UnityEngine.Application.persistentDataPath; }
		}
		
		/// <summary>
		///   <para>Make word by merging two bytes</para>
		/// </summary>
		/// <param name="l">Low byte</param>
		/// <param name="h">High byte</param>
		/// <returns>The word</returns>
		public static UInt16 MakeWord(byte l, byte h) {
			return (UInt16)(
					(Byte)(l & 0xFF) |
				((Byte)(h & 0xFF) << 8)
			);
		}
		
		/// <summary>
		///   <para>Make dword (double word: 4-bytes) by merging two words</para>
		/// </summary>
		/// <param name="l">Low word</param>
		/// <param name="h">High word</param>
		/// <returns>The dword</returns>
		public static UInt32 MakeDWord(UInt16 l, UInt16 h) {
			return (UInt16)(l & 0xFFFF) |
				((UInt32)(UInt16)(h & 0xFFFF) << 16);
		}
	}
}
