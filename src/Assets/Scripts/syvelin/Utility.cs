// Utility: login field obfuscation, file helpers, byte search and exception text used by storage, network and video.
using System;
using System.IO;
using System.Net.Sockets;

namespace syvelin {
	public static class Utility {
		private const String _S_KEY = "syvelin.Eden";

		/// <summary>
		/// Encodes the text with Globals.encoding, XORs each byte with the key character at the
		/// same position modulo the key's 12 characters, and returns Base64. DecryptString undoes
		/// this in reverse order, since the same XOR applied twice restores a byte. Null maps to
		/// null.
		/// </summary>
		public static String CryptString(String str) {
			if (str == null) return null;
			byte[] data = Globals.encoding.GetBytes(str);
			for (int i = 0; i < data.Length; i++) data[i] ^= (byte)_S_KEY[i % _S_KEY.Length];
			return Convert.ToBase64String(data);
		}

		public static String DecryptString(String str) {
			if (str == null) return null;
			// Input that is not Base64 throws FormatException.
			byte[] data = Convert.FromBase64String(str);
			for (int i = 0; i < data.Length; i++) data[i] ^= (byte)_S_KEY[i % _S_KEY.Length];
			return Globals.encoding.GetString(data);
		}

		public static bool FileExists(String path) {
			return File.Exists(path);
		}

		public static void FileDelete(String path) {
			File.Delete(path);
		}

		public static void FileMove(String src, String dst) {
			File.Move(src, dst);
		}

		/// <summary>
		/// Byte arrays are returned as they are; any other object is serialized with
		/// BinaryFormatter.
		/// </summary>
		public static byte[] BinaryFormatter(object obj) {
			byte[] data = obj as byte[];
			if (data != null) return data;
			using (MemoryStream ms = new MemoryStream()) {
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(ms, obj);
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Returns the first index from start at which the whole pattern matches and ends at or
		/// before end, or -1 if there is none. Example: pattern {2,3} in {1,2,3} with start 0 and
		/// end 3 returns 1.
		/// </summary>
		public static int Find(byte[] buf, byte[] pattern, int start, int end) {
			for (int i = start; i <= end - pattern.Length; i++) {
				int j = 0;
				while (j < pattern.Length && buf[i + j] == pattern[j]) j++;
				if (j == pattern.Length) return i;
			}
			return -1;
		}

		/// <summary>
		/// Gives the type name, then for a SocketException its error code in parentheses, then a
		/// colon and the message, for example SocketException(TimedOut): followed by the text.
		/// </summary>
		public static String SynthesizeException(this Exception e) {
			SocketException se = e as SocketException;
			return e.GetType().Name + (se != null ? "(" + se.SocketErrorCode + ")" : String.Empty) + ": " + e.Message;
		}
	}
}
