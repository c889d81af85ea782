// Stand-in for the Eden/Eve gateway's frame codec: 9-byte header (scope, value type, 20-bit id, value or length, xor) and payload.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace EdenGateway
{
	public enum GwScope { Read = 0, Write = 1, Response = 2, Physical = 3 }

	public enum GwType { UnKnown, Bool, Char, UChar, Short, UShort, Int, UInt, Long, ULong, Float, Double, CharString, BinaryData }

	public class GwFrame
	{
		public const int HeaderSize = 9;

		public uint id;
		public GwScope scope;
		public GwType type;
		public byte[] data = new byte[4];	// Small: the 4 value bytes; Big: the payload

		public bool isSmall { get { return type < GwType.Double; } }

		public GwFrame() { }

		public GwFrame(uint uid, GwScope eScope, GwType eType, object val)
		{
			id = uid;
			scope = eScope;
			type = eType;
			data = Pack(eType, val);
		}

		public GwFrame Copy(uint uid, GwScope eScope)
		{
			return new GwFrame { id = uid, scope = eScope, type = type, data = (byte[])data.Clone() };
		}

		public object value
		{
			get
			{
				switch(type)
				{
				case GwType.Bool: return data[0] != 0;
				case GwType.Char: return (char)data[0];
				case GwType.UChar: return data[0];
				case GwType.Short: return BitConverter.ToInt16(data, 0);
				case GwType.UShort: return BitConverter.ToUInt16(data, 0);
				case GwType.Int: return BitConverter.ToInt32(data, 0);
				case GwType.UInt: return BitConverter.ToUInt32(data, 0);
				case GwType.Long: return (long)BitConverter.ToInt32(data, 0);
				case GwType.ULong: return (ulong)BitConverter.ToUInt32(data, 0);
				case GwType.Float: return BitConverter.ToSingle(data, 0);
				case GwType.Double: return data.Length >= 8 ? BitConverter.ToDouble(data, 0) : 0.0;
				case GwType.CharString: return Encoding.UTF8.GetString(data).Replace("\0", string.Empty);
				case GwType.BinaryData: return data;
				}
				return null;
			}
		}

		public string text
		{
			get
			{
				object v = value;
				if(v == null) return "-";
				if(v is byte[]) return ToHex((byte[])v);
				if(v is float) return ((float)v).ToString("R", CultureInfo.InvariantCulture);
				if(v is double) return ((double)v).ToString("R", CultureInfo.InvariantCulture);
				return Convert.ToString(v, CultureInfo.InvariantCulture);
			}
		}

		public string name
		{
			get
			{
				if(id >= 1010000) return Enum.IsDefined(typeof(GwCommand), (int)id) ? ((GwCommand)id).ToString() : "UnknownCommand";
				if(id >= 1000000 && id < 1010000) return id == 1000001 ? "Monitor" : id == 1000002 ? "Command" : id == 1000003 ? "Relation" : id == 1000004 ? "HeartBeat" : "System";
				return "uid";
			}
		}

		public byte[] Encode()
		{
			bool bSmall = isSmall;
			byte[] buf = new byte[HeaderSize + (bSmall ? 0 : data.Length)];
			byte t = (byte)type;
			buf[0] = (byte)(((byte)scope & 0x0f) | ((t & 0x0f) << 4));
			buf[1] = (byte)(((t >> 4) & 0x0f) | ((id & 0x0f) << 4));
			buf[2] = (byte)((id >> 4) & 0xff);
			buf[3] = (byte)((id >> 12) & 0xff);
			if(bSmall) Buffer.BlockCopy(data, 0, buf, 4, 4);
			else
			{
				Buffer.BlockCopy(BitConverter.GetBytes((uint)data.Length), 0, buf, 4, 4);
				Buffer.BlockCopy(data, 0, buf, HeaderSize, data.Length);
			}
			buf[8] = (byte)(buf[0] ^ buf[1] ^ buf[2] ^ buf[3] ^ buf[4] ^ buf[5] ^ buf[6] ^ buf[7]);
			return buf;
		}

		// Reads one frame; null when the stream ended.
		public static GwFrame Read(Stream s)
		{
			byte[] h = new byte[HeaderSize];
			if(!read_all(s, h)) return null;
			if(h[8] != (byte)(h[0] ^ h[1] ^ h[2] ^ h[3] ^ h[4] ^ h[5] ^ h[6] ^ h[7])) throw new InvalidDataException("bad checksum");
			var f = new GwFrame();
			f.scope = (GwScope)(h[0] & 0x0f);
			f.type = (GwType)(((h[0] >> 4) & 0x0f) | ((h[1] & 0x0f) << 4));
			f.id = (uint)((h[1] >> 4) | (h[2] << 4) | (h[3] << 12)) & 0x0fffff;
			if(f.isSmall)
			{
				f.data = new byte[4];
				Buffer.BlockCopy(h, 4, f.data, 0, 4);
			}
			else
			{
				uint n = BitConverter.ToUInt32(h, 4);
				if(n > 64 * 1024 * 1024) throw new InvalidDataException("frame too big: " + n);
				f.data = new byte[n];
				if(!read_all(s, f.data)) return null;
			}
			return f;
		}

		public static byte[] Pack(GwType eType, object val)
		{
			var ic = CultureInfo.InvariantCulture;
			byte[] b = new byte[4];
			switch(eType)
			{
			case GwType.UnKnown: break;
			case GwType.Bool: b[0] = Convert.ToBoolean(val, ic) ? (byte)1 : (byte)0; break;
			case GwType.Char: b[0] = (byte)Convert.ToChar(val, ic); break;
			case GwType.UChar: b[0] = Convert.ToByte(val, ic); break;
			case GwType.Short: Buffer.BlockCopy(BitConverter.GetBytes(Convert.ToInt16(val, ic)), 0, b, 0, 2); break;
			case GwType.UShort: Buffer.BlockCopy(BitConverter.GetBytes(Convert.ToUInt16(val, ic)), 0, b, 0, 2); break;
			case GwType.Int: b = BitConverter.GetBytes(Convert.ToInt32(val, ic)); break;
			case GwType.UInt: b = BitConverter.GetBytes(Convert.ToUInt32(val, ic)); break;
			case GwType.Long: b = BitConverter.GetBytes(unchecked((int)Convert.ToInt64(val, ic))); break;
			case GwType.ULong: b = BitConverter.GetBytes(unchecked((uint)Convert.ToUInt64(val, ic))); break;
			case GwType.Float: b = BitConverter.GetBytes(Convert.ToSingle(val, ic)); break;
			case GwType.Double: b = BitConverter.GetBytes(Convert.ToDouble(val, ic)); break;
			case GwType.CharString: b = Encoding.UTF8.GetBytes(Convert.ToString(val, ic) + "\0"); break;
			case GwType.BinaryData: b = val as byte[] ?? FromHex(Convert.ToString(val, ic)); break;
			}
			return b;
		}

		// Type names of the `set` command and of values.txt: bool char uchar short ushort int uint long ulong float double string binary (or the GwType names).
		public static GwType ParseType(string strType)
		{
			switch(strType.ToLowerInvariant())
			{
			case "string": case "str": return GwType.CharString;
			case "binary": case "bin": case "hex": return GwType.BinaryData;
			case "byte": return GwType.UChar;
			}
			GwType t;
			if(Enum.TryParse(strType, true, out t) && t != GwType.UnKnown) return t;
			throw new ArgumentException("unknown type " + strType + " (bool char uchar short ushort int uint long ulong float double string binary)");
		}

		public static object ParseValue(GwType eType, string strValue)
		{
			switch(eType)
			{
			case GwType.CharString: return strValue;
			case GwType.BinaryData: return FromHex(strValue);
			case GwType.Char: return strValue.Length == 1 ? (object)strValue[0] : Convert.ToChar(Convert.ToByte(strValue, CultureInfo.InvariantCulture));
			case GwType.Bool: return strValue == "1" || strValue.Equals("true", StringComparison.OrdinalIgnoreCase);
			}
			return strValue.Trim();
		}

		public static string ToHex(byte[] b)
		{
			var sb = new StringBuilder(b.Length * 2);
			foreach(var x in b) sb.Append(x.ToString("x2"));
			return sb.ToString();
		}

		public static byte[] FromHex(string s)
		{
			s = s.Replace(" ", string.Empty).Replace("-", string.Empty);
			if(s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) s = s.Substring(2);
			byte[] b = new byte[s.Length / 2];
			for(int i = 0; i < b.Length; i++) b[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
			return b;
		}

		private static bool read_all(Stream s, byte[] buf)
		{
			int n = 0;
			while(n < buf.Length)
			{
				int r = s.Read(buf, n, buf.Length - n);
				if(r <= 0) return false;
				n += r;
			}
			return true;
		}
	}

	public enum GwCommand
	{
		CmdQueryParametersUID = 1010001, CmdQueryParameterConfiguration, CmdSystemReload, CmdQueryParameterUIConfiguration,
		CmdQueryUserUI, CmdQueryDownloadConfiguration, CmdQueryDbMd5, CmdQueryDbMaxSize, CmdQueryClientLevel,
		CmdQueryFolderDelete, CmdQueryFolderCreate, CmdQueryFileDelete, CmdQueryFileCreate, CmdQueryFileAppendData,
		CmdQueryFileMd5, CmdQueryDbChange, CmdQueryServerSerial, CmdQueryParameterReady, CmdQueryClientsCount,
		CmdNewClientConnected, CmdQueryServerTimeStamp, CmdEdenMessage, CmdQueryParameterSettings,
		CmdQueryExecuteCommandLine, CmdBroadcastData, CmdQueryFileSize, CmdQueryFileData, CmdQueryServerVersion,
		CmdQueryParameterCustomData
	}
}
