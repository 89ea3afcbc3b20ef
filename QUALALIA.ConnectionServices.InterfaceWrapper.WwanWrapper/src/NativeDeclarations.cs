using System;
using System.Runtime.InteropServices;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    // Native declarations of the WWAN SDK and the "Device Wizard for 3G Cards" library. Where the
    // wrapper reads a struct at fixed offsets, the fields here keep those offsets; otherwise a struct
    // holds only the fields the wrapper uses, and one it only passes on holds none.

    internal enum WAN_RESULT_ENUM
    {
        WAN_SUCCESS = 0
    }

    internal enum WAN_MESG_TYPE_ENUM
    {
    }

    internal enum WAN_SMS_STATUS_ENUM
    {
    }

    internal enum WAN_SMS_CLASS_ENUM
    {
    }

    internal enum WAN_DEV_MEM_ENUM
    {
    }

    internal enum WAN_PB_ENCODING_TYPE_ENUM
    {
    }

    internal enum WAN_PB_FIELD_ENUM
    {
    }

    /// <summary>
    /// The classes of trace objects; None marks a released one.
    /// </summary>
    internal enum IntfcTraceClass
    {
        None = 0,
        DevWiz = 1,
        WAN_TRACE_SMS_INTERFACE = 2,
        WAN_TRACE_PHONEBOOK_INTERFACE = 3
    }

    /// <summary>
    /// A trace object, constructed in 28 bytes of storage.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct IntfcTrace
    {
        public IntfcTraceClass traceClass;
    }

    /// <summary>
    /// The SDK's SMS and phonebook interfaces, used through pointers only.
    /// </summary>
    internal struct CWanSmsInterface
    {
    }

    internal struct CWanPbInterface
    {
    }

    /// <summary>
    /// A device detected during a driver installation, handed on to the library unread.
    /// </summary>
    public struct WAN_DEV_DETECT_CALLBACK_STRUCT
    {
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct tagDW_INIT_PARAMS_V1
    {
        public int size;
        public int flags;
        public fixed sbyte driverDir[260];
        public fixed sbyte threeGXmlFile[260];
        public fixed sbyte devInstXmlFile[260];
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct tagDW_DEVICE_INFO_V1
    {
        public int size;
        public fixed sbyte hardwareId[512];
        public fixed sbyte friendlyName[512];
        public fixed sbyte comPort[260];
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct tagDW_QUERY_DIAG_INFO_V1
    {
        public int size;
        public fixed sbyte manufacturerIdent[256];
        public fixed sbyte modemIdent[256];
        public fixed sbyte imei[256];
        public fixed sbyte revisionNumber[128];
        public fixed sbyte revisionBuildDate[128];
        public fixed sbyte subNumber[128];
        public int opened;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct WAN_SMS_TIME_STRUCT
    {
        public short Year;
        public sbyte Month;
        public sbyte Day;
        public sbyte Hour;
        public sbyte Minute;
        public int Second;
        public uint Dst;
    }

    /// <summary>
    /// The address, subject and message fields point to null-terminated ANSI strings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WAN_SMS_HEADER_STRUCT
    {
        public WAN_MESG_TYPE_ENUM type;
        public byte mesgChanged;
        public uint mesgSize;
        public uint reference;
        public WAN_SMS_STATUS_ENUM status;
        public uint encoding;
        public WAN_DEV_MEM_ENUM memory;
        public WAN_SMS_CLASS_ENUM msgClass;
        public WAN_SMS_TIME_STRUCT validityDate;
        public sbyte validityDateByte;
        public WAN_SMS_TIME_STRUCT msgTimestamp;
        public nint fromAddress;
        public nint toAddress;
        public nint replyAddress;
        public nint smscAddress;
        public nint subject;
        public nint message;
    }

    [StructLayout(LayoutKind.Sequential, Size = 0x48)]
    internal struct WAN_SMS_PARAMS_STRUCT
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 0x40)]
    internal struct WAN_SMS_SET_PARAMS_STRUCT
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 20)]
    internal struct WAN_SMS_STATUS_STRUCT
    {
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct WAN_PB_ENTRY_STRUCT
    {
        public WAN_PB_ENCODING_TYPE_ENUM encodingType;
        public WAN_DEV_MEM_ENUM memory;
        public uint entryIndex;
        public uint numFields;
        public nint fields;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct WAN_PB_FIELD_STRUCT
    {
        public WAN_PB_FIELD_ENUM fieldType;
        public nint pFieldString;
        public uint fieldStringLen;
        public uint fieldIndex;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct WAN_PB_PARAMS_STRUCT
    {
        public uint supportedMems;
        public uint supportedEncoding;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct WAN_PB_STATUS_STRUCT
    {
        public WAN_DEV_MEM_ENUM memory;
        public uint maxEntries;
        public uint numEntries;
        public uint numFields;
        public fixed byte supportedFieldTypes[11];
        public fixed uint maxFieldLength[11];
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct WAN_SDK_FEATURES_STRUCT
    {
        public nint sierraHpPowerApi;
    }
}
