using System;

namespace syvelin
{
    /// <summary>
    /// Errors codes .. 
    /// </summary>
    public enum EError
    {
        NoError = 0,                                                /// <summary>No Error</summary>
        Warning = 1,                                                /// <summary>No Fatal Error</summary>
        Failed = 2,                                                 /// <summary>Common Exit Status</summary>
        StdError = 3,                                               /// <summary>No Fatal Error, but can be a std Error</summary>
        Unknown = 4,                                                /// <summary>No Error Exit Status</summary>
		InvalidPointer = 5,                                         /// <summary>Pointer is not Valid</summary>
        OutOfMemory = 6,                                            /// <summary>No Memory</summary>
        InvalidArgument = 7,                                        /// <summary>Arguments wrong</summary>
        OutOfRange = 8,                                             /// <summary>invalid Index</summary>
        DivisionByZero = 9,                                         /// <summary>try divide by zero</summary>
        SocketError = 10,                                           /// <summary>socket error</summary>
        NotImplemented = 11                                         /// <summary>Implementation is not provided</summary>
    };

    /// <summary>
    /// Defines the priority level of an incoming signal.
    /// </summary>
    public enum EPriorityLevel
    {
        Level_UnKnown,                                              /// <summary> Represent an undefined State of priority </summary>
        Level_1,                                                    /// <summary> Level_1 priority </summary>
        Level_2,                                                    /// <summary> Level_2 priority </summary>
        Level_3,                                                    /// <summary> Level_3 priority </summary>
        Level_4,                                                    /// <summary> Level_4 priority </summary>
        Level_5,                                                    /// <summary> Level_5 priority </summary>
        Level_6,                                                    /// <summary> Level_6 priority </summary>
        Level_7,                                                    /// <summary> Level_7 priority </summary>
        Level_8,                                                    /// <summary> Level_8 priority </summary>
		Level_9,                                                    /// <summary> Level_9 priority </summary>
    };

    /// <summary>
    /// Defining the eden protocol frame scope.
    /// </summary>
    public enum EProtocolDataFrameScope
    {
        Read      = 0,                                              /// <summary> Frame directed to read value command. </summary>
        Write     = 1,                                              /// <summary> Frame directed to write value command. </summary>
        Response  = 2,                                              /// <summary> Frame response. </summary>
        Physical  = 3                                               /// <summary> Frame notify a change in physical entity. </summary>
    };


    public enum EValue
    {
        UnKnown,                                                    /// <summary>UnKnown value</summary>
        Bool,                                                       /// <summary>bool Value .. true or false</summary>
        Char,                                                       /// <summary>char Type</summary>
        UChar,                                                      /// <summary>unisigned char Type</summary>
        Short,                                                      /// <summary>short Type</summary> 
        UShort,                                                     /// <summary>unisigned short Type</summary>
        Int,                                                        /// <summary>int Type</summary>
        UInt,                                                       /// <summary>unisigned int Type</summary>
        Long,                                                       /// <summary>long Type </summary>
        ULong,                                                      /// <summary>unisigned long Type</summary>
        Float,                                                      /// <summary>float Type</summary>
        Double,                                                     /// <summary>double Type</summary>
        CharString,                                                 /// <summary>String in ascii format</summary>
        BinaryData,                                                 /// <summary>binary pointer value</summary>
	};

	/// <summary>
	/// EveCommand codes, must be shared between client & servers
	/// </summary>
	public enum EEveCommand
	{
		CmdQueryParametersUID = 1010001,
		CmdQueryParameterConfiguration = 1010002,
		CmdSystemReload = 1010003,
		CmdQueryParameterUIConfiguration = 1010004,
		CmdQueryUserUI = 1010005,
		CmdQueryDownloadConfiguration = 1010006,
		CmdQueryDbMd5 = 1010007,
		CmdQueryDbMaxSize = 1010008,
		CmdQueryClientLevel = 1010009,
		CmdQueryFolderDelete = 1010010,
		CmdQueryFolderCreate = 1010011,
		CmdQueryFileDelete = 1010012,
		CmdQueryFileCreate = 1010013,
		CmdQueryFileAppendData = 1010014,
		CmdQueryFileMd5 = 1010015,
		CmdQueryDbChange = 1010016,
		CmdQueryServerSerial = 1010017,
		CmdQueryParameterReady = 1010018,
		CmdQueryClientsCount = 1010019,
		CmdNewClientConnected = 1010020,
		CmdQueryServerTimeStamp = 1010021,
		CmdEdenMessage = 1010022,
		CmdQueryParameterSettings = 1010023,
		CmdQueryExecuteCommandLine = 1010024,
		CmdBroadcastData = 1010025,
		CmdQueryFileSize = 1010026,
		CmdQueryFileData = 1010027,
		CmdQueryServerVersion = 1010028,
		CmdQueryParameterCustomData = 1010029
	};

	public enum EEdenSystemParameters
	{
		Application = 1000000,					/// EdenSystem::EParameters_ApplicationBit
		Monitor = 1000001,						/// EdenSystem::EParameters_MonitorBit
		Command = 1000002,						/// EdenSystem::EParameters_CommandBit
		Relation = 1000003,						/// EdenSystem::EParameters_RelationBit
		HeartBeat = 1000004,
		UserData = 1010000						/// EdenSystem::EParameters_UserData
	};

	public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7
	};
}
