/*
 * Packs a typed value into a 9-byte header, plus a trailing data block for larger types, and reads
 * it back, with an XOR checksum that is kept in step with every change. Bytes 0–3 hold the scope,
 * an 8-bit type code and a 20-bit parameter ID as nibble fields. Bytes 4–7 hold either the value
 * itself (small types) or the data length (big types), and byte 8 holds the checksum. Each setter
 * rewrites the fields it owns and then recomputes byte 8, while `adjust_buffer` resizes the buffer
 * without losing bytes 0–3. To decode, call `SetFromHeader` first to size the buffer; the data
 * bytes are then filled from index 9 of `bufferPtr`.
 */
using System;
using System.Text;

namespace syvelin.Eden {
    /// <summary>
    /// Small Frame(header only), Big Frame(header + data bytes)
    /// </summary>
    public class Frame : IFrame {
        #region Global Static Method

        /// <summary>
        /// Nine bytes: bytes 0–3 for the identity fields, bytes 4–7 for the inline value or length,
        /// and byte 8 for the checksum.
        /// </summary>
        static private uint _S_HEADER_SIZE = 9; // 4n+9byte.
        static public uint headerSize {
            get { return _S_HEADER_SIZE; }
        }
        /// <summary>
        /// XOR of the first eight bytes, so any single-bit change in bytes 0–7 changes the result.
        /// For example, bytes 0x01, 0x02 and six zeros give 0x03. Expects at least eight bytes.
        /// </summary>
        static public byte GetChk(byte[] p8) {
            return (byte)(p8[0] ^ p8[1] ^ p8[2] ^ p8[3] ^ p8[4] ^ p8[5] ^ p8[6] ^ p8[7]);
        }
        static public EProtocolDataFrameScope GetScope(byte byte0) {
            // Scope.
            return (EProtocolDataFrameScope)(byte0 & 0x0f);
        }
        /// <summary>
        /// The type code is split across nibbles: its low nibble sits in the high half of byte0 and
        /// its high nibble in the low half of byte1. For example, code 0x2A is stored as byte0 =
        /// 0xA? and byte1 = 0x?2.
        /// </summary>
        static public EValue GetTypeValue(byte byte0, byte byte1) {
            // TypeValue.
            return (EValue)(byte)(((byte0 >> 4) & 0x0f) | (byte)((byte1 & 0x0f) << 4));
        }
        /// <summary>
        /// Rebuilds the 20-bit ID from the high nibble of byte1 (bits 0–3) and the word formed from
        /// byte2 and byte3 (shifted up by 4); the mask drops anything above bit 19.
        /// </summary>
        static public uint GetParameterID(byte byte1, byte byte2, byte byte3) {
            // Parameter ID.
            return (((uint)Globals.MakeWord(byte2, byte3) << 4) | (uint)(byte1 >> 4)) & 0x0fffff;
        }
        static public uint GetDataSize(byte byte4, byte byte5, byte byte6, byte byte7) {
            return Globals.MakeDWord(Globals.MakeWord(byte4, byte5), Globals.MakeWord(byte6, byte7));
        }
        /// <summary>
        /// Only the listed types fit in bytes 4–7 with no trailing data. Every other code,
        /// including Double, CharString and BinaryData, counts as big.
        /// </summary>
        static public bool IsSmall(EValue typeValue) {
            bool isSmall = false;
            switch(typeValue) {
                case EValue.UnKnown: isSmall = true; break;
                case EValue.Bool: isSmall = true; break;
                case EValue.Char: isSmall = true; break;
                case EValue.UChar: isSmall = true; break;
                case EValue.Short: isSmall = true; break;
                case EValue.UShort: isSmall = true; break;
                case EValue.Int: isSmall = true; break;
                case EValue.UInt: isSmall = true; break;
                case EValue.Long: isSmall = true; break;
                case EValue.ULong: isSmall = true; break;
                case EValue.Float: isSmall = true; break;
            }
            return isSmall;
        }
        #endregion
        #region Contructor
        /// <summary>
        /// The field initializer already allocated nine bytes, so reset_buffer zeroes them in
        /// place; the all-zero header gives checksum 0.
        /// </summary>
        public Frame() {
            reset_buffer(headerSize);
            m_pBuffer[8] = GetChk(m_pBuffer);
        }

        #endregion
        #region Public Method

        /// <summary>
        /// Builds a one-line text summary. For BinaryData at most maxDataLength bytes are printed
        /// before "..."; other types go through GetAsObject.
        /// </summary>
        public string Dump(int maxDataLength = 32) {
            string dump_string = "[" + (this.isSmall ? "Small" : "Big") + "]"
                            + "[" + this.scope + "]"
                            + "[" + this.typeValue + "]";
            // IDs strictly between Application and UserData print as system parameter names, IDs
            // above UserData print as command names, and everything else, including both bounds,
            // prints as a raw number.
            if(this.parameterID > (uint)EEdenSystemParameters.Application && this.parameterID < (uint)EEdenSystemParameters.UserData) {
                dump_string += "[" + (EEdenSystemParameters)this.parameterID + "]"; // 시스템 Parameter ID
            } else if (this.parameterID > (uint)EEdenSystemParameters.UserData) {
                dump_string += "[" + (EEveCommand)this.parameterID + "]"; // 유저정의 Command ID
            } else {
                dump_string += "[id][" + this.parameterID + "]"; // 유저정의 값.
            }
            dump_string += "[size][" + this.dataSize + "]";
            dump_string += "[chk][" + string.Format("0x{0:X2}", this.chk) + "][";
            if(typeValue == EValue.BinaryData) {
                uint cnt = this.dataSize;
                for (uint i = 0; i < cnt; i++) {
                    if(i == maxDataLength) {
                        dump_string += "...";
                        break;
                    }
                    dump_string += string.Format("0x{0:X2} ", this.bufferPtr[dataPtrIndex + i]);
                }
            } else {
                dump_string += GetAsObject();
            }
            dump_string += "]";
            return dump_string;
        }
        #endregion
        #region Property
        public byte chk { get { return m_pBuffer[8]; } }
        public bool hasValidChk {
            // Recomputes the XOR over bytes 0–7 and compares it with the stored byte 8.
            get { return m_pBuffer[8] == GetChk(m_pBuffer) ? true : false; }
        }
        public bool isSmall {
            get {
                return IsSmall(this.typeValue);
            }
        }
        public byte[] bufferPtr { get { return m_pBuffer; } }
        public uint bufferSize { get { return (uint)m_pBuffer.Length; } }
        public EProtocolDataFrameScope scope { get { return GetScope(m_pBuffer[0]); } }
        public EValue typeValue { get { return GetTypeValue(m_pBuffer[0], m_pBuffer[1]); } }
        public uint parameterID { get { return GetParameterID(m_pBuffer[1], m_pBuffer[2], m_pBuffer[3]); } }
        /// <summary>
        /// A header-only buffer keeps its value inline at byte 4. A longer buffer keeps its data
        /// after the header, so the typed getters read from the right place for either layout.
        /// </summary>
        public uint dataPtrIndex {
            get {
                return m_pBuffer.Length > headerSize ? headerSize : 4;
            }
        }
        /// <summary>
        /// A header-only frame reports 4, the width of the inline value slot, because bytes 4–7
        /// then hold a value, not a length.
        /// </summary>
        public uint dataSize {
            get {
                return m_pBuffer.Length > headerSize ? GetDataSize(m_pBuffer[4], m_pBuffer[5], m_pBuffer[6], m_pBuffer[7]) : 4;
            }
        }
        #endregion
        #region Public Method
        /// <summary>
        /// Whole 4-byte words only: a 10-byte block gives two elements, and the last two bytes are
        /// not read. Returns null for any type other than BinaryData.
        /// </summary>
        public uint[] GetDataAsUInt32Array() {
            if (typeValue == EValue.BinaryData) {
                uint[] newArrUInt32 = new uint[dataSize / 4];
                for (int i = 0; i < newArrUInt32.Length; i++) {
                    newArrUInt32[i] = BitConverter.ToUInt32(m_pBuffer, (int)dataPtrIndex + (i * 4));
                }
                return newArrUInt32;
            }
            return null;
        }
        public bool GetAsBool() {
            // Any nonzero byte counts as true, not just the 1 written by SetAsBool.
            return m_pBuffer[4] > 0 ? true : false;
        }
        public char GetAsChar() {
            return (char)m_pBuffer[4];
        }
        public byte GetAsUChar() {
            return m_pBuffer[4];
        }
        public short GetAsShort() {
            return BitConverter.ToInt16(m_pBuffer, (int)dataPtrIndex);
        }
        public ushort GetAsUShort() {
            return BitConverter.ToUInt16(m_pBuffer, (int)dataPtrIndex);
        }
        public int GetAsInt() {
            return BitConverter.ToInt32(m_pBuffer, (int)dataPtrIndex);
        }
        public uint GetAsUInt() {
            return BitConverter.ToUInt32(m_pBuffer, (int)dataPtrIndex);
        }
        /// <summary>
        /// Reads four bytes from the data slot, matching the four bytes SetAsLong writes into bytes
        /// 4–7.
        /// </summary>
        public Int64 GetAsLong() {
            return BitConverter.ToInt32(m_pBuffer, (int)dataPtrIndex);
        }
        public UInt64 GetAsULong() {
            return BitConverter.ToUInt32(m_pBuffer, (int)dataPtrIndex);
        }
        /// <summary>
        /// Returns the placeholder "UnKnown" for type codes not handled below.
        /// </summary>
        public string GetAsString() {
            string ret = "UnKnown";
            switch (typeValue) {
                case EValue.CharString:
                    // Decodes every byte after the header and then strips NUL characters, which
                    // removes the terminator SetAsString appends.
                    ret = Encoding.UTF8.GetString(m_pBuffer, (int)headerSize, m_pBuffer.Length - (int)headerSize).Replace("\0", string.Empty); ;
                    break;

                case EValue.Bool:
                    ret = GetAsBool().ToString();
                    break;
                case EValue.Char:
                    ret = GetAsChar().ToString();
                    break;
                case EValue.Double:
                    ret = GetAsDouble().ToString();
                    break;
                case EValue.Float:
                    ret = GetAsFloat().ToString();
                    break;
                case EValue.Int:
                    ret = GetAsInt().ToString();
                    break;
                case EValue.Long:
                    ret = GetAsLong().ToString();
                    break;
                case EValue.Short:
                    ret = GetAsShort().ToString();
                    break;
                case EValue.UChar:
                    ret = GetAsUChar().ToString();
                    break;
                case EValue.UInt:
                    ret = GetAsUInt().ToString();
                    break;
                case EValue.ULong:
                    ret = GetAsULong().ToString();
                    break;
                case EValue.UShort:
                    ret = GetAsUShort().ToString();
                    break;
                case EValue.BinaryData:
                    ret = string.Empty;
                    uint cnt = this.dataSize;
                    for(uint i = 0; i < cnt;i++) {
                        ret += string.Format("0x{0:X2} ", this.bufferPtr[dataPtrIndex + i]);
                    }
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Boxes the value in its native CLR type. Returns null for unhandled type codes.
        /// </summary>
        public object GetAsObject() {
            object ret = null;
            switch (typeValue) {
                case EValue.CharString:
                    // Leaves the final byte out of decoding, which is the terminator written by
                    // SetAsString, and strips any other NULs. For example, "AB" stored as 41 42 00
                    // decodes two bytes.
                    ret = Encoding.UTF8.GetString(m_pBuffer, (int)headerSize, m_pBuffer.Length - (int)headerSize - 1).Replace("\0", string.Empty); ;
                    break;

                case EValue.Bool:
                    ret = GetAsBool();
                    break;
                case EValue.Char:
                    ret = GetAsChar();
                    break;
                case EValue.Double:
                    ret = GetAsDouble();
                    break;
                case EValue.Float:
                    ret = GetAsFloat();
                    break;
                case EValue.Int:
                    ret = GetAsInt();
                    break;
                case EValue.Long:
                    ret = GetAsLong();
                    break;
                case EValue.Short:
                    ret = GetAsShort();
                    break;
                case EValue.UChar:
                    ret = GetAsUChar();
                    break;
                case EValue.UInt:
                    ret = GetAsUInt();
                    break;
                case EValue.ULong:
                    ret = GetAsULong();
                    break;
                case EValue.UShort:
                    ret = GetAsUShort();
                    break;
                case EValue.BinaryData:
                    uint byte_size = dataSize;
                    // Copies the data into a new array, so the caller can change the result
                    // without touching the frame.
                    byte[] ret_array = new byte[byte_size];
                    for (uint i = 0; i < byte_size; i++) {
                        ret_array[i] = bufferPtr[dataPtrIndex + i];
                    }
                    ret = ret_array;
                    break;
            }
            return ret;
        }
        public float GetAsFloat() {
            return BitConverter.ToSingle(m_pBuffer, (int)dataPtrIndex);
        }
        /// <summary>
        /// Double is a big type, so its eight bytes sit after the header. Any other type code
        /// yields 0.
        /// </summary>
        public double GetAsDouble() {
            if (typeValue == EValue.Double) {
                return BitConverter.ToDouble(m_pBuffer, (int)headerSize);
            }
            return 0;
        }
        public void Reset() {
            // A big buffer is replaced by a fresh nine-byte one, while a header-size buffer is
            // zeroed in place; either way every field becomes zero and so does the checksum.
            reset_buffer(headerSize);
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        public bool IsCommand(EEveCommand eCmdType) {
            return parameterID == (uint)eCmdType ? true : false;
        }
        public bool IsScope(EProtocolDataFrameScope eScopeType) {
            return scope == eScopeType ? true : false;
        }

        /// <summary>
        /// Return codes: 1 if the input is not exactly nine bytes, 2 if its checksum does not
        /// match, and 0 on success. On code 2 the buffer already holds the copied header. On 0 a
        /// big frame has been grown to header plus the declared length, with zeroed data waiting to
        /// be filled.
        /// </summary>
        public int SetFromHeader(byte[] p9bytes) {
            if (p9bytes.Length == headerSize) {
                reset_buffer(headerSize);
                Buffer.BlockCopy(p9bytes, 0, m_pBuffer, 0, (int)headerSize);
                if (!this.hasValidChk) { return 2; }
                reinterpret_frame();
                return 0;
            } return 1;
        }

        public void SetFrameScope(EProtocolDataFrameScope scope) {
            // Keeps the high nibble of byte0, which carries part of the type code.
            m_pBuffer[0] = (byte)(((byte)scope & 0x0f) | (m_pBuffer[0] & 0xf0));
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }

        /// <summary>
        /// Keeps the scope nibble in byte0 and the parameter-ID nibble in byte1; bits above the
        /// eighth are lost in the byte casts. Does not resize the buffer, so the value setters call
        /// adjust_buffer first.
        /// </summary>
        public void SetTypeValue(byte type) {
            m_pBuffer[0] = (byte)((m_pBuffer[0] & 0x0f) | (type << 4));
            m_pBuffer[1] = (byte)((m_pBuffer[1] & 0xf0) | (type >> 4));
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }

        /// <summary>
        /// Writes ID bits 0–3 into the high nibble of byte1, bits 4–11 into byte2 and bits 12–19
        /// into byte3. With little-endian GetBytes, 0x12345 gives byte1 high nibble 5, byte2 0x34
        /// and byte3 0x12; bits above 19 are dropped.
        /// </summary>
        public void SetParameterID(uint prmID) {
            byte[] prmIDBytes = BitConverter.GetBytes(prmID);
            m_pBuffer[1] =  (byte)((m_pBuffer[1] & 0x0f) | (prmIDBytes[0] << 4));
            m_pBuffer[2] = (byte)((prmIDBytes[0]>>4) | (prmIDBytes[1] << 4));
            m_pBuffer[3] = (byte)((prmIDBytes[1]>> 4) | (prmIDBytes[2] << 4));
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }

        public void SetParameterID(EEdenSystemParameters sysParameterID) {
            SetParameterID((uint)sysParameterID);
        }

        public void SetAsData(byte[] pData) {
            // Resizing to header plus payload stores the payload length in bytes 4–7 and keeps
            // bytes 0–3, so only the type code and the data need writing afterwards.
            adjust_buffer((uint)(headerSize + pData.Length));
            SetTypeValue((byte)EValue.BinaryData);
            Buffer.BlockCopy(pData, 0, m_pBuffer, (int)headerSize, pData.Length);
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        public void SetAsBool(bool val) {
            // Shrinks any big buffer back to nine bytes, keeping scope, type and ID. The unused
            // inline bytes are zeroed so leftovers do not feed the value or the checksum.
            adjust_buffer(headerSize);
            SetTypeValue((byte)EValue.Bool);
            m_pBuffer[4] = val ? (byte)1 : (byte)0;
            m_pBuffer[5] = m_pBuffer[6] = m_pBuffer[7] = 0;
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        public void SetAsChar(char val) {
            adjust_buffer(headerSize);
            SetTypeValue((byte)EValue.Char);
            m_pBuffer[4] = (byte)val;
            m_pBuffer[5] = m_pBuffer[6] = m_pBuffer[7] = 0;
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        public void SetAsUChar(byte val) {
            adjust_buffer(headerSize);
            SetTypeValue((byte)EValue.UChar);
            m_pBuffer[4] = val;
            m_pBuffer[5] = m_pBuffer[6] = m_pBuffer[7] = 0;
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        public void SetAsShort(short val) {
            adjust_buffer(headerSize);
            SetTypeValue((byte)EValue.Short);
            // Written low byte first. For example, -2 (0xFFFE) becomes 0xFE, 0xFF, 0x00, 0x00.
            m_pBuffer[4] = (byte)((val) & 0xff);
            m_pBuffer[5] = (byte)((val) >> 8);
            m_pBuffer[6] = m_pBuffer[7] = 0;
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        public void SetAsUShort(ushort val) {
            adjust_buffer(headerSize);
            SetTypeValue((byte)EValue.UShort);
            m_pBuffer[4] = (byte)((val) & 0xff);
            m_pBuffer[5] = (byte)((val) >> 8);
            m_pBuffer[6] = m_pBuffer[7] = 0;
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        public void SetAsInt(int val) {
            adjust_buffer(headerSize);
            SetTypeValue((byte)EValue.Int);
            m_pBuffer[4] = (byte)((val) & 0xff);
            m_pBuffer[5] = (byte)((val) >> 8);
            m_pBuffer[6] = (byte)((val) >> 16);
            m_pBuffer[7] = (byte)((val) >> 24);
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        public void SetAsUInt(uint val) {
            adjust_buffer(headerSize);
            SetTypeValue((byte)EValue.UInt);
            m_pBuffer[4] = (byte)((val) & 0xff);
            m_pBuffer[5] = (byte)((val) >> 8);
            m_pBuffer[6] = (byte)((val) >> 16);
            m_pBuffer[7] = (byte)((val) >> 24);
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        /// <summary>
        /// Only the low 32 bits fit in bytes 4–7. For example, 0x1_0000_0005 is stored as 05 00 00
        /// 00.
        /// </summary>
        public void SetAsLong(Int64 val) {
            adjust_buffer(headerSize);
            SetTypeValue((byte)EValue.Long);
            m_pBuffer[4] = (byte)((val) & 0xff);
            m_pBuffer[5] = (byte)((val) >> 8);
            m_pBuffer[6] = (byte)((val) >> 16);
            m_pBuffer[7] = (byte)((val) >> 24);
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        public void SetAsULong(UInt64 val) {
            adjust_buffer(headerSize);
            SetTypeValue((byte)EValue.ULong);
            m_pBuffer[4] = (byte)((val) & 0xff);
            m_pBuffer[5] = (byte)((val) >> 8);
            m_pBuffer[6] = (byte)((val) >> 16);
            m_pBuffer[7] = (byte)((val) >> 24);
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        public void SetAsFloat(float val) {
            adjust_buffer(headerSize);
            SetTypeValue((byte)EValue.Float);
            // GetBytes uses the host byte order, and GetAsFloat reads with the same converter.
            byte[] temp = BitConverter.GetBytes(val);
            m_pBuffer[4] = temp[0];
            m_pBuffer[5] = temp[1];
            m_pBuffer[6] = temp[2];
            m_pBuffer[7] = temp[3];
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        public void SetAsDouble(double val) {
            // Eight data bytes make this a big frame: the size field becomes 8 and the value
            // occupies bytes 9–16.
            adjust_buffer(headerSize + 8);
            SetTypeValue((byte)EValue.Double);
            byte[] temp = BitConverter.GetBytes(val);
            m_pBuffer[headerSize + 0] = temp[0];
            m_pBuffer[headerSize + 1] = temp[1];
            m_pBuffer[headerSize + 2] = temp[2];
            m_pBuffer[headerSize + 3] = temp[3];
            m_pBuffer[headerSize + 4] = temp[4];
            m_pBuffer[headerSize + 5] = temp[5];
            m_pBuffer[headerSize + 6] = temp[6];
            m_pBuffer[headerSize + 7] = temp[7];
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        public void SetAsString(string str) {
            // A NUL is appended before encoding, so "AB" becomes three bytes, the buffer grows to
            // 12 and the size field reads 3.
            byte[] temp = new UTF8Encoding().GetBytes(str + '\0');
            adjust_buffer(headerSize + (uint)temp.Length);
            SetTypeValue((byte)EValue.CharString);
            Buffer.BlockCopy(temp, 0, m_pBuffer, (int)headerSize, temp.Length);
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
        }
        /// <summary>
        /// Converts to whatever type code the frame already holds, so set the type first. The casts
        /// are unboxing casts: a boxed int passed to a Long frame throws InvalidCastException.
        /// Returns -1 for null or an unhandled type, and 0 after a successful write.
        /// </summary>
        public int SetValueWithCast(object val) { // 성능보단 편의성을 위한 메서드.
            if(val == null) { return -1; }
            switch(typeValue) {
                case EValue.CharString: SetAsString(val.ToString()); return 0;
                case EValue.Bool: SetAsBool((bool)val); return 0;
                case EValue.Char: SetAsChar((char)val); return 0;
                case EValue.Double: SetAsDouble((double)val); return 0;
                case EValue.Float: SetAsFloat((float)val); return 0;
                case EValue.Int: SetAsInt((int)val); return 0;
                case EValue.Long: SetAsLong((Int64)val); return 0;
                case EValue.Short: SetAsShort((short)val); return 0;
                case EValue.UChar: SetAsUChar((byte)val); return 0;
                case EValue.UInt: SetAsUInt((uint)val); return 0;
                case EValue.ULong: SetAsULong((UInt64)val); return 0;
                case EValue.UShort: SetAsUShort((ushort)val); return 0;
                case EValue.BinaryData: SetAsData(Utility.BinaryFormatter(val)); return 0;
                default: return -1;
            }
        }
        #endregion
        #region Private Method
        /// <summary>
        /// A buffer that already has the requested length is zeroed in place, and its size field is
        /// not written. Otherwise the size is raised to at least nine and a new array is allocated.
        /// Any length beyond the header is then written low byte first into bytes 4–7.
        /// </summary>
        private byte[] reset_buffer(uint size) {
            if (size == m_pBuffer.Length) {
                for (uint i = 0; i < size; i++) {
                    m_pBuffer[i] = 0;
                }
                return m_pBuffer;
            }
            if(size < headerSize) {
                size = headerSize;
            }
            m_pBuffer = new byte[size];
            for (uint i = 0; i < size; i++) {
                m_pBuffer[i] = 0;
            }
            if(size > headerSize) {
                uint dataSize = size - headerSize;
                m_pBuffer[0 + 4] = (byte)((dataSize) & 0xff);
                m_pBuffer[1 + 4] = (byte)((dataSize) >> 8);
                m_pBuffer[2 + 4] = (byte)((dataSize) >> 16);
                m_pBuffer[3 + 4] = (byte)((dataSize) >> 24);
            }
            return m_pBuffer;
        }
        /// <summary>
        /// A matching length changes nothing, so existing data and bytes 4–8 stay. Otherwise bytes
        /// 0–3 (scope, type, ID) are saved across the rebuild and put back. The checksum is left
        /// stale for the caller to recompute.
        /// </summary>
        private byte[] adjust_buffer(uint size) {
            if (size == m_pBuffer.Length) { return m_pBuffer; }
            byte[] temp = {
                m_pBuffer[0],m_pBuffer[1],m_pBuffer[2],m_pBuffer[3]
            };
            reset_buffer(size);
            m_pBuffer[0] = temp[0];
            m_pBuffer[1] = temp[1];
            m_pBuffer[2] = temp[2];
            m_pBuffer[3] = temp[3];
            return m_pBuffer;
        }
        /// <summary>
        /// Small frames keep their value inline and need no data area. Big frames are resized to
        /// header plus the declared length. Because the rebuild rewrites bytes 4–7 from that same
        /// length, the checksum normally comes out unchanged.
        /// </summary>
        private bool reinterpret_frame() {
            if(isSmall) { return true; }
            uint dataSize = Frame.GetDataSize(m_pBuffer[4], m_pBuffer[5], m_pBuffer[6], m_pBuffer[7]);
            adjust_buffer(Frame.headerSize + dataSize);
            m_pBuffer[8] = Frame.GetChk(m_pBuffer);
            return true;
        }
        #endregion
        /// <summary>
        /// The only state. It always holds at least the nine header bytes, and every accessor
        /// indexes into it directly.
        /// </summary>
        private byte[] m_pBuffer = new byte[Frame.headerSize]; 
    }
}
