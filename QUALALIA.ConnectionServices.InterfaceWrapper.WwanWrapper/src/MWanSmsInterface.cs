using System;
using System.Runtime.InteropServices;
using static QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.NativeModule;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    #region MWanSmsInterface
    public sealed unsafe partial class MWanSmsInterface : IDisposable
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
            if (disposing)
            {
                Dispose_True();
            }
            else
            {
                // Explicit disposal tears down the trace object.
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
 
        /// <summary>
        /// This holds the result of the last operation. It starts as WAN_SUCCESS.
        /// </summary>
        public WanResult Result { get { return (WanResult)result; } }
        #endregion Proeprties


        public MWanSmsHeaderList ReadSms(MWanSmsHeader criteria)
        {
            // Reads with the second flag false.
            return this.ReadSms(criteria, false);
        }

        /// <summary>
        /// Reads the headers and texts of the stored messages that match the criteria, a header of
        /// the caller's own; with markAsRead the SDK marks the unread ones among them read. Result
        /// tells how the read ended; after a failed read the list is empty.
        /// </summary>
        public MWanSmsHeaderList ReadSms(MWanSmsHeader criteria, bool markAsRead)
        {
            Check();
            MWanSmsHeaderList list = new MWanSmsHeaderList(criteria.__ToCType());
            result = list.Fill(nsi, markAsRead);
            return list;
        }

        /// <summary>
        /// The SMS interface of the WWAN SDK, or null when the SDK has none.
        /// </summary>
        public static MWanSmsInterface Open()
        {
            CWanSmsInterface* si = WanGetSmsInterface();
            return (si == null) ? null : new MWanSmsInterface(si);
        }
        #endregion Public Methods && Constructors

        #region Public Field/Internal Property Revealers (only available within this library)
        #endregion Public Field/Internal Property Revealers (only available within this library)

        #region Delegates
        #endregion Delegates

        #region Properties
        #endregion Properties

        #region Constructors
        #endregion Constructors

        #region Private Methods
        private void Dispose_True()
        {
            // The native SMS interface is borrowed. Clearing it makes Check throw afterwards.
            nsi = null;	// not owned, do not delete
            if (trace != null)
            {
                // Runs the trace's native destructor before freeing its memory. Reversing these
                // two calls would run the destructor on freed memory.
                ReleaseIntfcTrace(trace);
                Free(trace);
            }
            trace = null;
        }

        // make destructor protected, deprecating explicit Dispose call
        void Dispose_False()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Guards against use after Dispose by testing the borrowed pointer.
        /// </summary>
        private void Check()
        {
            if (nsi == null)
            {
                throw new InvalidOperationException("MWanSmsInterface object has been disposed");
            }
        }
        #endregion Private Methods

        internal MWanSmsInterface(CWanSmsInterface* si)
        {
            this.nsi = si;
            result = WAN_RESULT_ENUM.WAN_SUCCESS;
            // Allocates 28 bytes of raw storage for the trace, which is then constructed in place.
            IntfcTrace* allocated = (IntfcTrace*)Allocate(sizeof(IntfcTrace));
            try
            {
                // A null allocation leaves trace null, and the Dispose code tolerates that.
                trace = (allocated != null) ? InitIntfcTrace(allocated, IntfcTraceClass.WAN_TRACE_SMS_INTERFACE) : null;
            }
            catch
            {
                // If construction throws, the raw block is freed so that it does not leak, and the
                // exception is rethrown.
                Free(allocated);
                throw;
            }
        }

        #region WWAN SDK
        private const string WwanSdkLibrary = "WwanSdk";

        [DllImport(WwanSdkLibrary)]
        private static extern CWanSmsInterface* WanGetSmsInterface();

        [DllImport(WwanSdkLibrary)]
        internal static extern WAN_RESULT_ENUM WanSmsReadSize(CWanSmsInterface* smsInterface, WAN_SMS_HEADER_STRUCT* criteria,
            out uint numHeaders, out uint mesgSize);

        [DllImport(WwanSdkLibrary)]
        internal static extern WAN_RESULT_ENUM WanSmsRead(CWanSmsInterface* smsInterface, WAN_SMS_HEADER_STRUCT* criteria,
            [MarshalAs(UnmanagedType.U1)] bool markAsRead, WAN_SMS_HEADER_STRUCT* headers, uint numHeaders, byte* mesgs, uint mesgSize);
        #endregion WWAN SDK

        #region Members
        CWanSmsInterface* nsi; // not intended to be used explicitly
        WAN_RESULT_ENUM result;
        IntfcTrace* trace;
        #endregion Members
    }
    #endregion MWanSmsInterface
}
