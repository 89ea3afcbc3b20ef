/*
 * Managed handle for a native phonebook interface pointer received from the caller, plus a trace
 * object of its own. The constructor allocates and initializes the trace, and frees the allocation
 * if initialization throws. Dispose releases and frees the trace but only drops the interface
 * pointer, which it does not own. Result reports the recorded outcome, which starts as success.
 */
using System;
using static QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.NativeModule;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    #region MWanPbInterface
    public sealed unsafe partial class MWanPbInterface : IDisposable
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


        public WanResult Result { get { return (WanResult)result; } }
        #endregion Proeprties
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
            npi = null;	// not owned, do not delete
            if (trace != null)
            {
                // The trace is released before its memory is freed, and the pointer is cleared
                // afterwards so a second Dispose skips it.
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
        /// Throws once Dispose has cleared npi, or if the constructor received null.
        /// </summary>
        private void Check()
        {
            if (npi == null)
            {
                throw new InvalidOperationException("MWanPbInterface object has been disposed");
            }
        }
        #endregion Private Methods

        internal MWanPbInterface(CWanPbInterface* pi)
        {
            this.npi = pi;
            result = WAN_RESULT_ENUM.WAN_SUCCESS;
            // If Allocate returns null, trace stays null and Dispose skips it.
            IntfcTrace* allocated = (IntfcTrace*)Allocate(sizeof(IntfcTrace));
            try
            {
                trace = (allocated != null) ? InitIntfcTrace(allocated, IntfcTraceClass.WAN_TRACE_PHONEBOOK_INTERFACE) : null;
            }
            catch
            {
                // Frees the allocation when InitIntfcTrace throws, so it is not left unreferenced,
                // then rethrows the same exception.
                Free(allocated);
                throw;
            }
        }

        #region Members
        CWanPbInterface* npi; // not intended to be used explicitly
        /// <summary>
        /// Starts as success; Result casts it to the public enum.
        /// </summary>
        WAN_RESULT_ENUM result;
        IntfcTrace* trace;
        #endregion Members
    }
    #endregion MWanPbInterface
}
