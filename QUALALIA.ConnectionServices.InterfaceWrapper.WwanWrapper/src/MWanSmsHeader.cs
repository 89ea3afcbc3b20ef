/*
 * Wraps a native SMS header struct holding the message type, status, class, encoding, memory,
 * validity, timestamp and several ANSI strings. Headers taken from a read list are borrowed,
 * read-only views over the list's memory. The public constructor allocates an owned header that
 * callers fill through the setters, for example as read criteria handed to native code by
 * __ToCType. Every accessor checks the pointer first, so any use after Dispose throws. Dispose
 * frees the struct only when it is owned, and frees mesgBuffer whenever it is set.
 */
using System;
using static QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.NativeModule;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    #region MWanSmsHeader
    /// <summary>
    /// This class provides an opaque (internal) view of the WAN_SMS_HEADER_STRUCT
    /// </summary>
    public sealed unsafe partial class MWanSmsHeader : IDisposable
    {
        #region Nested Types
        #region Dispose
        /// <summary>
        /// simple implementation of the dispose pattern as described in:
        /// K0578068/CH15/HTML/image071.gif
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            // The false branch calls the public Dispose, so both paths end in Dispose_True.
            if (disposing)
            {
                Dispose_True();
            }
            else
            {
                Dispose_False();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Dispose
        #endregion Nested Types

        #region Public Methods && Constructors
        #region Properties
        public WanMesgType Type
        {
            get
            {
                CheckDisposed();
                return (WanMesgType)nshs->type;
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                nshs->type = (WAN_MESG_TYPE_ENUM)value;
            }
        }

        /// <summary>
        /// Stored as a byte: any nonzero value reads as true, and the setter writes 1 or 0.
        /// </summary>
        public bool MesgChanged
        {
            get
            {
                CheckDisposed();
                return nshs->mesgChanged != 0;
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                nshs->mesgChanged = value ? (byte)1 : (byte)0;
            }
        }

        /// <summary>
        /// No setter; only the native struct supplies this value.
        /// </summary>
        public uint MesgSize
        {
            get
            {
                CheckDisposed();
                return nshs->mesgSize;
            }
        }

        public uint Reference
        {
            get
            {
                CheckDisposed();
                return nshs->reference;
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                nshs->reference = value;
            }
        }

        public WanSmsStatus Status
        {
            get
            {
                CheckDisposed();
                return (WanSmsStatus)nshs->status;
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                nshs->status = (WAN_SMS_STATUS_ENUM)value;
            }
        }
        /// <summary>
        /// Passed through as a raw uint with no enum mapping.
        /// </summary>
        public uint Encoding
        {
            get
            {
                CheckDisposed();
                return nshs->encoding;
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                nshs->encoding = value;
            }
        }

        /// <summary>
        /// Exposed as uint although it is stored as the memory enum; the setter casts back.
        /// </summary>
        public uint Memory
        {
            get
            {
                CheckDisposed();
                return (UInt32)nshs->memory;
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                nshs->memory = (WAN_DEV_MEM_ENUM)value;
            }
        }

        public WanSmsClass Class
        {
            get
            {
                CheckDisposed();
                return (WanSmsClass)nshs->msgClass;
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                nshs->msgClass = (WAN_SMS_CLASS_ENUM)value;
            }
        }

        public TimeSpan ValiditySpan
        {
            set
            {
                CheckDisposed();
                CheckImmutable();
                // Relative validity: the whole span is stored in Second as a count of seconds, and
                // every other date part is zeroed. Example: 1 day, 2 hours and 30 minutes gives
                // ((1*24+2)*60+30)*60 = 95400. Milliseconds are dropped.
                UInt32 seconds = (UInt32)(((value.Days * 24 + value.Hours) * 60 + value.Minutes) * 60 + value.Seconds);
                nshs->validityDate.Year = 0;
                nshs->validityDate.Month = 0;
                nshs->validityDate.Day = 0;
                nshs->validityDate.Hour = 0;
                nshs->validityDate.Minute = 0;
                nshs->validityDate.Second = (int)seconds;
                nshs->validityDate.Dst = 0;
                // Both validity setters clear validityDateByte.
                nshs->validityDateByte = 0;
            }
        }

        public DateTime ValidityDate
        {
            set
            {
                CheckDisposed();
                CheckImmutable();
                // Absolute validity: the date and time parts of value are copied as given, and Dst
                // then receives the offset from UTC.
                nshs->validityDate.Year = (short)value.Year;
                nshs->validityDate.Month = (sbyte)value.Month;
                nshs->validityDate.Day = (sbyte)value.Day;
                nshs->validityDate.Hour = (sbyte)value.Hour;
                nshs->validityDate.Minute = (sbyte)value.Minute;
                nshs->validityDate.Second = value.Second;

                DateTime zulu = value.ToUniversalTime();
                // The offset between value and its UTC form; for a DateTime of kind Utc it is
                // zero.
                TimeSpan delta = value.Subtract(zulu);

                // Offset in quarter hours. Example: UTC+5:30 gives 5*4 + 30/15 = 22, and UTC+1:00
                // gives 4.
                int quarterHours = (int)(delta.Hours * 4 + delta.Minutes / 15.0);
                nshs->validityDate.Dst = (uint)quarterHours;
                nshs->validityDateByte = 0;
            }
        }

        public DateTime Timestamp
        {
            get
            {
                CheckDisposed();

                // Points into the struct itself, so no copy is made before the fields are checked.
                WAN_SMS_TIME_STRUCT* timestamp = &nshs->msgTimestamp;
                int year = timestamp->Year;
                // An all-zero timestamp is treated as "no date" and read as DateTime.MinValue.
                if (timestamp->Year == 0 && timestamp->Month == 0 && timestamp->Day == 0 && timestamp->Hour == 0 && timestamp->Minute == 0 && timestamp->Second == 0)
                {
                    return DateTime.MinValue;
                }
                // Two-digit years are mapped to the range 1969 to 2068: 68 becomes 2068 and 69
                // becomes 1969.
                if (year < 100)
                {
                    year += (year < 69) ? 2000 : 1900;
                }
                
                // A month, day or time part outside its valid range makes the DateTime constructor
                // throw ArgumentOutOfRangeException.
                return new DateTime(year,
                    timestamp->Month,
                    timestamp->Day,
                    timestamp->Hour,
                    timestamp->Minute,
                    timestamp->Second);
            }
        }


        public string FromAddress
        {
            get
            {
                CheckDisposed();
                // Each string getter reads the ANSI text at its pointer, passing UInt32.MaxValue
                // as the limit.
                return nshs->fromAddress.PtrToStringAnsi(UInt32.MaxValue);
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                // The helper writes a newly built native string into the struct's pointer member;
                // the length it returns is not kept for addresses.
                value.StringToFixedLengthStringAnsi(&nshs->fromAddress);
            }
        }

        public string ToAddress
        {
            get
            {
                CheckDisposed();
                return nshs->toAddress.PtrToStringAnsi(UInt32.MaxValue);
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                value.StringToFixedLengthStringAnsi(&nshs->toAddress);
            }
        }

        public string ReplyToAddress
        {
            get
            {
                CheckDisposed();
                return nshs->replyAddress.PtrToStringAnsi(UInt32.MaxValue);
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                value.StringToFixedLengthStringAnsi(&nshs->replyAddress);
            }
        }

        public string SmscAddress
        {
            get
            {
                CheckDisposed();
                return nshs->smscAddress.PtrToStringAnsi(UInt32.MaxValue);
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                value.StringToFixedLengthStringAnsi(&nshs->smscAddress);
            }
        }

        public string Subject
        {
            get
            {
                CheckDisposed();
                return nshs->subject.PtrToStringAnsi(UInt32.MaxValue);
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                value.StringToFixedLengthStringAnsi(&nshs->subject);
            }
        }

        public string Mesg
        {
            get
            {
                CheckDisposed();
                // No setter. For headers from a read, the text lives in the list's chunk after the
                // header array.
                return nshs->message.PtrToStringAnsi(UInt32.MaxValue);
            }
        }
        #endregion Proeprties

        #region Constructors
        /// <summary>
        /// A header of its own, filled through the setters, for example as the criteria of a read.
        /// </summary>
        public MWanSmsHeader()
        {
            // Owned header: immutable is false, so the setters and __ToCType are allowed.
            this.nshs = (WAN_SMS_HEADER_STRUCT*)Allocate(sizeof(WAN_SMS_HEADER_STRUCT));
            this.mesgBuffer = null;
            this.immutable = false;
        }
        #endregion Constructors

        #endregion Public Methods && Constructors

        #region Public Field/Internal Property Revealers (only available within this library)
        #endregion Public Field/Internal Property Revealers (only available within this library)

        #region Delegates
        #endregion Delegates

        #region Properties
        #endregion Properties

        #region Constructors
        #endregion Constructors

        /// <summary>
        /// Borrowed view of a header inside a list's chunk; the list frees that memory, so this
        /// object never does.
        /// </summary>
        internal MWanSmsHeader(WAN_SMS_HEADER_STRUCT* header)
        {
            this.nshs = header;
            this.mesgBuffer = null;
            this.immutable = true;
        }
        #region Private Methods
        /// <summary>
        /// The struct is freed only when owned, while mesgBuffer is freed whenever it is set. Both
        /// pointers are then cleared, so a repeated Dispose does nothing and later access throws.
        /// </summary>
        private void Dispose_True()
        {
            if (!immutable)
            {
                if (nshs != null)
                {
                    Free(nshs);
                }
            }
            nshs = null;
            if (mesgBuffer != null)
            {
                Free(mesgBuffer);
            }
            mesgBuffer = null;
        }

        // make destructor protected, deprecating explicit Dispose call
        void Dispose_False()
        {
            ((IDisposable)this).Dispose();
        }
        #endregion Private Methods
        private void CheckImmutable()
        {
            if (immutable)
            {
                throw new InvalidOperationException("Tempting to modify an immutable MWanSmsHeader object.");
            }
        }

        private void CheckDisposed()
        {
            if (nshs == null)
            {
                throw new InvalidOperationException("Tempting to use a disposed MWanSmsHeader object.");
            }
        }

        //WAN_SMS_HEADER_STRUCT *
        internal WAN_SMS_HEADER_STRUCT* __ToCType()
        {
            // Only an owned header can be passed to native code, as ReadSms does with its
            // criteria; a borrowed view throws.
            CheckImmutable();
            return this.nshs;
        }

        WAN_SMS_HEADER_STRUCT* nshs; // not intended to be used explicitly
        /// <summary>
        /// Released by Dispose_True in either mode when it is non-null.
        /// </summary>
        byte* mesgBuffer;
        bool immutable;
    }
    #endregion MWanSmsHeader
}
