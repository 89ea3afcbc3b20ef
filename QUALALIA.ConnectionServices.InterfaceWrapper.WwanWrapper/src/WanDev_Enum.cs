using System;
using System.Linq;
using System.Text;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    [Flags]
    public enum WanDevMem
    {
        /// <summary>
        /// Any is a separate bit and not the union of the other areas, so testing a value against
        /// All will not match Any.
        /// </summary>
        Any = 0x4000,
        Broadcast = 0x200,
        None = 0,
        /// <summary>
        /// All is 0x81FF: the nine bits Sim through Fixed plus 0x8000, which has no named member.
        /// Broadcast, Status, Terminal and Any are left out, so All does not include them.
        /// </summary>
        All = 0x81FF,
        Status = 0x0400,
        Terminal = 0x0800,
        Fixed = 0x0100,
        Own = 0x0080,
        Emergency = 0x0040,
        Service = 0x0020,
        LastRecvd = 0x0010,
        LastMissed = 0x0008,
        LastDialed = 0x0004,
        Device = 0x0002,
        Sim = 0x0001
    }
    
    [Flags]
    public enum WanDevPowerLevel
    {
        /// <summary>
        /// HardwareOff and UnsupportedState sit in the high byte, away from the radio bits, so they
        /// can be combined with or masked from RadioOff through MinPower.
        /// </summary>
        HardwareOff = 0x8000,
        UnsupportedState = 0x4000,
        RadioOff = 0x0010,
        RxRfOff = 0x0008,
        TxRfOff = 0x0004,
        FullPower = 0x0002,
        MinPower = 0x0001,
        Unknown = 0x0000,
        /// <summary>
        /// Unknown and NotSupported are both 0, so the two cannot be told apart, and HasFlag with
        /// either one is true for every value.
        /// </summary>
        NotSupported = 0x0000
    }
    
    public enum WanDevReady
    {
        ImsiReady = 1,
        None = 0
    }

    public enum WanDevStrings
    {
        /// <summary>
        /// MaxStrings must stay one above the highest field index, so with FriendlyName at 0 it
        /// counts the 16 slots 0 through 15; adding a field past 15 means raising this value too.
        /// </summary>
        MaxStrings = 16,           //Must be the maximum value of this enum
        DeviceMatchParent = 15,
        DeviceDepends = 14,
        /// <summary>
        /// DeviceDll and DeviceFeatures share index 13, so both names read and write the same
        /// string slot.
        /// </summary>
        DeviceDll = 13,
        DeviceFeatures = 13,
        DevicePhoneNum = 12,
        DeviceImeiEsn = 11,
        DeviceRevDate = 10,       //device last rev date
        DeviceRevision = 9,
        DeviceModel = 8,
        /// <summary>
        /// DeviceManufacturer and ConstantSettings share index 7, so converting 7 back to a name
        /// gives whichever the runtime picks and not a fixed one.
        /// </summary>
        DeviceManufacturer = 7,
        ConstantSettings = 7,
        DeviceInstanceId = 6,    //WWAN devices only; instance id from driver
        DriverVer = 4,           //RAS dial name
        CommPort = 3,            //string representing port com device is using COM1 etc.
        DriverName = 1,          //Short title of the driver
        FriendlyName = 0,        //The 'friendly' name of the device
        DriverDate = 5,           //driver date
        HardwareId = 2            //The hardware brand name
    }

    /// <summary>
    /// The wrapper raises its device events through this callback, passing one WanEventArgs.
    /// </summary>
    public delegate void WanEventRaiser(WanEventArgs e);
    /// <summary>
    /// Returns a tick count as a long, supplied by the caller rather than read inside the wrapper.
    /// </summary>
    public delegate long WanEventTickCount();

    [Flags]
    public enum WanMesgType
    {
        Unknown = 0,
        Sms = 1,
        Email = 2,
        Status = 4
    }

    public enum WanPbEncodingType
    {
        None,
        Ascii,
        Ucs
    }

    public enum WanPbEvents
    {
        ReadStarted,
        ReadDone,
        WriteStarted,
        WriteDone,
        ErrorDetected,
        Ready
    }

    public enum WanPbField
    {
        /// <summary>
        /// NumTypes is 11, one past OtherNum, because the fields count up from Unknown at 0. Adding
        /// a field after OtherNum means raising NumTypes as well.
        /// </summary>
        NumTypes = 11,
        Unknown = 0,
        Name,
        Number,
        Email,
        Group,
        Text,
        HomeNum,
        MobileNum,
        WorkNum,
        FaxNum,
        OtherNum
    }

    [Flags]
    public enum WanProfileDComp
    {
        /// <summary>
        /// CompMax is 3 and counts the named schemes, not a bit. As a flag value it equals Default
        /// | V42bis, so keep it out of bitwise tests.
        /// </summary>
        CompMax = 3,
        V44 = 0x04,
        V42bis = 0x02,
        Default = 0x01,
        Off = 0x00,
        /// <summary>
        /// Off and NotSupported are both 0, so a value of 0 cannot tell whether compression was
        /// turned off or was never available.
        /// </summary>
        NotSupported = 0x00
    }

    [Flags]
    public enum WanProfileDnsReg
    {
        Full = 0x01,
        None = 0x00,
        Domain = 0x02,
        /// <summary>
        /// Default sets both bits, Full and Domain, so it reads as 0x03.
        /// </summary>
        Default = Full | Domain
    }

    [Flags]
    public enum WanProfileHComp
    {
        /// <summary>
        /// CompMax is 4 and counts the header schemes; as a bit value it collides with Rfc2507, so
        /// never use it as a flag.
        /// </summary>
        CompMax = 4,
        Rfc3095 = 0x8,
        Rfc2507 = 0x4,
        Rfc1144 = 0x2,
        Default = 0x01,
        Off = 0x00,
        NotSupported = 0x00
    }

    [Flags]
    public enum WanProfilePdpTypes
    {
        /// <summary>
        /// Max is 5, the number of PDP types, but as a bit value it reads as X25 | Ospih... no, as
        /// X25 | Ipv6 (0x01 | 0x04), so it must not be tested as a flag.
        /// </summary>
        Max = 5,
        X25 = 0x01,
        Ip = 0x02,
        Ipv6 = 0x04,
        Ospih = 0x08,
        Ppp = 0x10,
        Unknown = 0x00,
        /// <summary>
        /// Unknown and Default are both 0, so a profile with no PDP type and one left at default
        /// look the same.
        /// </summary>
        Default = 0x00
    }

    [Flags]
    public enum WanProfileProperties
    {
        NdisConnection = 0x01,
        RasConnection = 0x02,
        RasEntrySupported = 0x04,
        NdisRasEntrySupported = 0x08,
        None = 0
    }

    [Flags]
    public enum WanProfileSecurity
    {
        /// <summary>
        /// Max counts the five auth methods from Pap to Mschap2; its value 5 equals Pap | Chap as
        /// flags, so compare it only as a count.
        /// </summary>
        Max = 5,
        Pap = 0x01,
        Spap = 0x02,
        Chap = 0x04,
        Mschap = 0x08,
        Mschap2 = 0x10,
        /// <summary>
        /// SingleType uses the sign bit of the int base type, which needs the unchecked cast; the
        /// value is negative when read as an int.
        /// </summary>
        SingleType = unchecked((int)0x80000000),
        Unknown = 0x00,
        Default = 0x00
    }

    [Flags]
    public enum WanProfileSuffix
    {
        /// <summary>
        /// UseList is 0, so it is not a bit: a value means the search list only when neither append
        /// bit is set.
        /// </summary>
        UseList = 0x00,
        AppendPrimary = 0x01,
        AppendParentPrimary = 0x02,
        /// <summary>
        /// Default combines both append bits and is 0x03.
        /// </summary>
        Default = AppendPrimary | AppendParentPrimary
    }

    /// <summary>
    /// Enumeration of all return codes from the WWAN interface. Used as the return value of all interface
    /// calls and data members of events.
    /// </summary>
    public enum WanResult
    {
        /// <summary>
        /// The function succeeded.
        /// </summary>
        Success = 0, 
        //
        // Summary:
        //     An unidentified error has occurred; this most likely was generated by a call
        //     into the device driver
        Error = 1,
        //
        // Summary:
        //     A parameter passed in was not supported
        InvalidParameter = 3,
        //
        // Summary:
        //     A null pointer was passed into the function
        NullPointer = 4,
        //
        // Summary:
        //     A structure passed into the function was not of the correct size
        InvalidStruct = 5,
        //
        // Summary:
        //     An out of memory condition was encountered
        InvalidMemSize = 6,
        //
        // Summary:
        //     The operation is not supported by this device on this OS
        NotSupported = 2,
        //
        // Summary:
        //     No messages were returned either because there are none on the device or
        //     because no parameters were set for the query
        NoMessages = 7,
        //
        // Summary:
        //     The version is not supported by the device
        VersionNotSupported = 8,
        //
        // Summary:
        //     Returned on WanSmsWrite 1) Invalid PDU encoded on first try (may return valid
        //     PDU encoding on second try)
        CantEncode = 9,
        //
        // Summary:
        //     Returned on Write/SmsWriteSmsc, the string provided too long
        TooLarge = 10,
        //
        // Summary:
        //     Invalid character size was used with DeviceStringGet
        CharSizeNotSupported = 11,
        //
        // Summary:
        //     Specified device is not present on the system
        NoDevice = 12,
        //
        // Summary:
        //     Device info was changed on the driver (for example new language packet)
        DevInfoChanged = 13,
        //
        // Summary:
        //     Memory type set by WanDeviceMessageMemorySet() is not supported
        MemTypeNotSupported = 14,
        //
        // Summary:
        //     Specified operation could not be performed because the device was not initialized
        NotReady = 15,
        //
        // Summary:
        //     Specified operation is not currently available, try back later
        NotAvailable = 16,
        //
        // Summary:
        //     Communication failed with the driver, try again 
        DevcomFailed = 17,
        //
        // Summary:
        //     The specified workitem was aborted
        Aborted = 18,
        //
        // Summary:
        //     Connection port can not be opened or is used
        PortBlocked = 19,
        //
        // Summary:
        //     Invalid SMS validity period
        InvalidSmsValidity = 20,
        //
        // Summary:
        //     Timeout occurred performing the requested operation
        Timeout = 21,
        //
        // Summary:
        //     Invalid Mobile Station Level
        InvalidMsl = 22,
        //
        // Summary:
        //     Returned from connect attempt: Dial up networking not enabled
        NotEnabled = 23,
        //
        // Summary:
        //     Returned from connect: profile is locked, call WanSecurityUnlock()
        NotUnlocked = 24
    }

    /// <summary>
    /// Unknown is 0 and None is bit 0x01, so "no service" is reported and is not the same as an
    /// unset value. The bits jump from 0x40 to 0x100 and from 0x2000 to 0x10000; the gaps are
    /// unused.
    /// </summary>
    [Flags]
    public enum WanServiceType
    {   /// <summary>
        /// Undefined
        /// </summary>
        Unknown = 0x00,
        /// <summary>
        /// None
        /// </summary>
        None = 0x01,
        /// <summary>
        /// All forms of data
        /// </summary>
        Packet = 0x02,
        /// <summary>
        /// Voice band
        /// </summary>
        Circuit = 0x04,
        /// <summary>
        /// IEEE 802.11
        /// </summary>
        BestEffort = 0x08,
        /// <summary>
        /// GSM
        /// </summary>
        Gsm = 0x10,
        /// <summary>
        /// General Packet Radio Service
        /// </summary>
        Gprs = 0x20,
        /// <summary>
        /// Enhanced data rate for GSM
        /// </summary>
        Edge = 0x40,
        /// <summary>
        /// CDMA one service
        /// </summary>
        Cdma = 0x100,
        /// <summary>
        /// Quick Net Connect
        /// </summary>
        Qnc = 0x200,
        /// <summary>
        /// 1xRTT
        /// </summary>
        _1xRtt = 0x400,
        /// <summary>
        /// 3xRLP/3xPacket
        /// </summary>
        EvDo = 0x800,
        /// <summary>
        /// 3xRLP/3xPacket
        /// </summary>
        EvDv = 0x1000,
        /// <summary>
        /// iDEN OTsP service
        /// </summary>
        Iota = 0x2000,
        /// <summary>
        /// UMTS, ACTUALLY DENOTES WCDMA
        /// </summary>
        Umts = 0x10000,
        /// <summary>
        /// High speed downlink packet access.
        /// </summary>
        Hsdpa = 0x20000
    }

    /// <summary>
    /// Enumeration of Short message alert status on received messages 
    /// </summary>
    [Flags]
    public enum WanSmsClass
    {
        None = 0,
        Class0 = 0x01,
        Class1 = 0x02,
        Class2 = 0x04,
        Class3 = 0x08
    }

    /// <summary>
    /// Enumeration of Short Message Coding schemes
    /// </summary>
    [Flags]
    public enum WanSmsCoding
    {
        Unknown = 0x00,
        _7Bit = 0x01,
        _8Bit = 0x02,
        Ucs2 = 0x04
    }

    /// <summary>
    /// Short message Events returned via WanSmsEventArgs, passed to delegate assigned to WanSmsEvent event handler
    /// </summary>
    public enum WanSmsEvent
    {
        Error = 0,
        New = 1,
        Status = 2,
        ReadStarted = 3,
        ReadDone = 4,
        WriteStarted = 5,
        WriteDone = 6,
        PollStarted = 7,
        PollDone = 8,
        Ready = 9
    }

    /// <summary>
    /// Enumeration of Short message status on received messages 
    /// </summary>
    [Flags]
    public enum WanSmsStatus
    {
        Unknown = 0x00,
        /// <summary>
        /// Error is the high bit 0x8000 and can appear alongside the storage and read bits.
        /// </summary>
        Error = 0x8000,
        RecRead = 0x01,
        RecUnread = 0x02,
        StoSent = 0x04,
        StoUnsent = 0x08,
        Incomplete = 0x10,
        StoDraft = 0x20
    }

    public enum WanTripletRequest
    {
        /// <summary>
        /// Success
        /// </summary>
        Success = 0,
        /// <summary>
        /// No SIM card UI handler
        /// </summary>
        NoUiIfaceSet = 1,
        /// <summary>
        /// CLass error creating random number
        /// </summary>
        BadRand = 3,
        /// <summary>
        /// Memory could not be allocated
        /// </summary>
        ErrorMemoryAlloc = 2,
        /// <summary>
        /// Failed in the No Handler case
        /// </summary>
        FailedNohandler = 4
    }

    public enum WanTripletRequestType
    {
        /// <summary>
        /// Uses _3G if available then tries _2G if unsuccessful.
        /// </summary>
        Default,
        /// <summary>
        /// Uses the 2G Triplet mechanism.
        /// </summary>
        _2G,
        /// <summary>
        /// Uses the 3G Triplet mechanism.
        /// </summary>
        _3G
    }

    public enum WanTripletResponse
    {
        Success,
        NoDevice,
        CsimFailed,
        NoTripletsFromDevice
    }

    public enum WanUssdStatus
    {
        Done,
        ActionRequired,
        NetCanceled,
        OtherClientResponded,
        NotSupported,
        NetTimeout,
        Error
    }

    /// <summary>
    /// The current state and available service of a WWAN device.
    /// </summary>
    public enum WwanState
    {
        /// <summary>
        /// Undefined state, only seen at startup.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// No WWAN device available on the sytem
        /// </summary>
        NoDevice = 1,
        /// <summary>
        /// Appropriate WWAN service is not available, RF could be off or no service in the area (roaming, tunnel, rural areas etc.).
        /// </summary>
        SearchingForNetwork = 3,
        /// <summary>
        /// Device is available and searching for carrier services
        /// </summary>
        AcquiringDataService = 4,
        /// <summary>
        /// The device is ready for connection, not connected.
        /// </summary>
        ReadyToConnect = 5,
        /// <summary>
        /// Device SIM requires lock password.
        /// </summary>
        DeviceLocked = 6,
        /// <summary>
        /// Device doesn't have a SIM card inserted.
        /// </summary>
        NoSim = 7,
        /// <summary>
        /// Device is currently connected and data transfer can occur.
        /// </summary>
        Connected = 2
    }
}
