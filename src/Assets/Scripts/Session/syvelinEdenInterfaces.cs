using UnityEngine;
using System;

namespace syvelin.Eden
{
	/// <summary>
	/// Command set of the Eden client; DriverEve exposes it through its eve property. Each Query
	/// method sends a request, and the reply comes back later as a frame. That frame's parameterID
	/// is the matching EEveCommand value and its scope is Response, which is how
	/// DriverEve.process_frame picks it up.
	/// </summary>
	public interface IEveCommands
	{
		// Add a command frame to eden queue ready to be send at the loop time each time is called.

		// use user data as outgoing queue!
		void AddFrameToQueue(IFrame iFrame);

		/*!
         * Get all the parameters identifiers available in the gateway.
         */
		void QueryParametersUID();

		/*!
		  * Get parameter value with specified unique id.
		  */
		void QueryParameterValue(uint uid);

		/*!
		  * Get parameter gateway internal configuration.
		  */
		void QueryParameterConfiguration(uint uid);

		/*!
		  * Get parameter settings.
		  */
		void QueryParameterSettings(uint uid);

		/*!
         * Get parameter User Interface configuration.
         */
		void QueryParameterUIConfiguration(uint uid);

		/*!
		  * Get the list of user interface.
		  *
		  * \param strUserName - Ating identifing a sigle declared user.
		  */
		void QueryUserUI(string strUserName = "");

		/*!
		  * Save user interface xml tree
		  *
		  * \param strUserName - A string identifing a single declared user
		  * \param strXMLUI, the XmlUI 
		  * 
		  * \since 1.3.0
		  */
		void QuerySendUserUI(string strUserName, string strXMLUI);

		/*!
         * Get gateway Md5 database fingerprint.			 
         */
		void QueryDbMd5();

		/*!
         * Get database maximum size.			 
		 *
		 * \since 1.3.5
         */
		void QueryDbMaxSize();

		/*!
		  * Get client level. 
		  *
		  */
		void QueryClientLevel();

		/*!
		  * Create folder.
		  * The QueryFolderCreate command allow you to create a subfolder. This is a privilegied command, and you need to have write permission to 
		  * success this command. This command work local on the server file system and is aware about linux or windows side.
		  * The authentication is disabled by default to avoid security threats. this function is called only if clientLevel is root!! 
		  */
		void QueryFolderCreate(string strFolder);

		/*!
		  * Delete folder.
		  * The QueryFolderCreate command allow you to delete a subfolder with all the contained subfolder and/or file. This is a privilegied command, 
		  * and you need to have write permission to  success this command. This command work local on the server file system and is aware about linux or 
		  * windows side.
		  */
		void QueryFolderDelete(string strFolder);

		/*!
         * Create a file
         * This is a privilegied command, use it with caution.
         */
		void QueryFileCreate(string strFile);

		/*!
         * Delete a file
         * This is a privilegied command, use it with caution.
         */
		void QueryFileDelete(string strFile);

		/*
		 * Calculate Md5 finger print that uniquely identifies a file 
		 */
		void QueryFileMd5(string strFile);

		/*!
         * Check if a database file on gateway is demand to change.
         *
         * Warning!!! This command should only be used when the client must provide the server new database,
         * if the demand change back to the server the client should redownload the database configuration.
         *
         * \param strMd5ServerFile - The md5 value of the server file that need to be changed.
         * \param strServerFile    - Dir and filename of the file that need to be changed.
         */
		void QueryDbChange(String strMd5ServerFile, String strServerFile);

		/*!
         * Get Eden Server application serial number
         * Every time the server is compile, a new serial number is genrated.
         */
		void QueryServerSerial();

		/*
		 * Return the Server build version in Major.minor.build format. 
		 */
		void QueryServerVersion();

		/*!
         * Tell the gateway that we are waiting for an Md5 configuration file we have change and demand a new download.
         *
         * This information is stored in a parameter in gateway and it's backuped. To define this parameter object custom data or settings must be setup correctly to enable file configuration handling.
         */
		void QueryParameterReady(uint uid);

		/*!
		  * Get the quantity of connected clients to the eden gateway
		  */
		void QueryClientsCount();

		/*!
         * Get server time cycle
         */
		void QueryServerTimeStamp();

		/*
		 * Execute a Command Line in shell
		 */
		void QueryExecuteCommandLine(String strCommand);

		/*!
		  * Append all the strSourceFile file to the tail of strDestinationFile.
		  *
		  * The command can be successfully verified only if strSourceFile is intended in the same folder of file handled from eden.
		  */
		void QueryFileAppendData(string strDestinationFile, String strSourceFile, int offset, int blockSize);

		/*
		 * Utility function to download an entire file file from server -> uses QueryFileSize+QueryFileData
		 */
		void QueryDownloadConfiguration(string strFileDestination, string strMd5Configuration = "00000000000000000000000000000000");
		
		/*
		 * Utility function to upload en entire file to server -> uses QueryFileCreate + QueryFileAppendData + QueryFileMd5
		 */
		void QueryUploadConfiguration(string strFileSource, int blockSize = 524288);

		/*!
         * Send a Broadcast message with a priority level.
         *
         * \param strMessage - The message you want to send.
         * \param level - An EPriorityLevel parameter that defines the level of the message.
         *
         * Warning! Important the messages on these broadcast channel are store in cyclic queue with a MAXEDENMESSAGEQUEUE size and a FIFO access type, so are user responsability to process these messages every time the eden gateway is calling the onSystemStatusCallback in the
         * EdenSession class.
         *
         */
		void SendBroadcastMessage(String strMessage, EPriorityLevel eLevel);

		/*
		 * Send a broadcast user data string, 
		 */
		void SendBroadcastData(String strData);

		/*!
         * Set new parameter value by passing the structure IFrame.
         *
         * \param iFrame - IFrame structure ready to be sent
         */
		void SendParameterValueAsFrame(IFrame iFrame);

		/*
		 * Set new parameter value from byte
		 */
		void SendParameterValueAsByte(uint uid, byte val, bool bPhysical = false);

		/*
		 * Set new parameter value from float
		 */
		void SendParameterValueAsFloat(uint uid, float val, bool bPhysical = false);

		/*
		 * Set new parameter value from uint
		 */
		void SendParameterValueAsUint(uint uid, uint val, bool bPhysical = false);

		/*
		 * Set new parameter value from string
		 */
		void SendParameterValueAsString(uint uid, String val, bool bPhysical = false);

		/*
		 * Set new parameter value from array
		 */
		void SendParameterValueAsArray(uint uid, byte[] val, bool bPhysical = false);
	}

	/// <summary>
	/// The commond for Eden Protocol Frame specification v1.2
	/// </summary>
	public interface IFrame
	{
		/// <summary>
		/// Dump an eden frame formatted string
		/// </summary>
		String Dump(int maxDataLength = 32);

		/// <summary>
		/// Return the frame checksum
		/// </summary>
		byte chk { get; }

		/// <summary>
		/// Return if the checksum is valid
		/// </summary>
		bool hasValidChk { get; }

		/// <summary>
		/// Return if small packet.
		/// </summary>
		bool isSmall { get;}

		/// <summary>
		/// Return buffer internal byte array pointer
		/// </summary>
		byte[] bufferPtr { get; }

		/// <summary>
		/// Return internal unmanaged buffer byte array size
		/// </summary>
		uint bufferSize { get; }

		#region IEveCommand
		/// <summary>
		/// In Frame this is the low nibble of header byte 0.
		/// </summary>
		EProtocolDataFrameScope scope { get; }
		/// <summary>
		/// In Frame the type is split: its low four bits sit in the high nibble of byte 0, its high
		/// four bits in the low nibble of byte 1.
		/// </summary>
		EValue typeValue { get; }
		/// <summary>
		/// A 20-bit identifier in Frame, built from the high nibble of byte 1 and bytes 2 and 3.
		/// </summary>
		uint parameterID { get; }
		/// <summary>
		/// Index of the first value byte. It is 9 when the buffer is longer than the header,
		/// otherwise 4, because small frames keep their value in header bytes 4 to 7.
		/// </summary>
		uint dataPtrIndex { get; }
		/// <summary>
		/// Byte count starting at dataPtrIndex: the size field for buffers longer than the header,
		/// a fixed 4 for header-only buffers.
		/// </summary>
		uint dataSize { get; }
		#endregion ***

		#region Value Accessor
		/// <summary>
		/// In Frame the typed getters read bytes at a fixed place without checking typeValue, so
		/// check typeValue first. Only GetAsString, GetAsObject and GetAsDouble look at the type.
		/// </summary>
		bool GetAsBool();
		char GetAsChar();
		byte GetAsUChar();
		short GetAsShort();
		ushort GetAsUShort();
		int GetAsInt();
		uint GetAsUInt();
		long GetAsLong();
		ulong GetAsULong();
		string GetAsString();
		float GetAsFloat();
		double GetAsDouble();
		object GetAsObject();
		#endregion
	};

	/// <summary>
	/// Read-only view of a connection's configured endpoint, credentials and live local and remote
	/// endpoints; the enums come from TcpClient.
	/// </summary>
	public interface ITcpClient
	{
		TcpClient.EType type { get; }
		String user { get; }
		String password { get; }
		String host { get; }
		ushort port { get; }
		TcpClient.EState state { get; }
		uint uid { get; }
		String localAddress { get; }
		ushort localPort { get; }
		String remoteAddress { get; }
		ushort remotePort { get; }
	}

	/// <summary>
	/// Eden Events
	/// </summary>
	public interface IEdenEvent
	{
		/// <summary>
		/// Tells which typed accessor below is filled. The one matching eType returns the event
		/// itself; the other three return null.
		/// </summary>
		EdenEvent.EType eType { get; }
		DateTime dateTime { get; }
		EdenEventCompleted eventCompleted { get; }
		EdenEventError eventError { get; }
		EdenEventFrame eventFrame { get; }
		EdenEventDownloadConfiguration eventDownloadConfiguration { get; }
	};
}
