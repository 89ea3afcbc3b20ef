/*
 * Read-only view of a native phonebook parameters struct that reports the supported memories and
 * encodings as raw uint values. The properties read through npps directly. CleanMemory frees the
 * struct and clears the pointer, and __ToCType exposes that pointer for native calls.
 */
using System;
using static QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.NativeModule;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    #region MWanPbParams
    public sealed unsafe partial class MWanPbParams : IDisposable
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
            // Both branches end in CleanMemory, the false one by way of the public Dispose.
            if (disposing)
            {
                CleanMemory();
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
        /// <summary>
        /// Returned as the raw native uint, not split into memory types.
        /// </summary>
        public uint SupportedMems
        {
            get
            {
                return this.npps->supportedMems;
            }
        }

        public uint SupportedEncoding
        {
            get
            {
                return this.npps->supportedEncoding;
            }
        }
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
        private void CleanMemory()
        {
            // Clearing npps after Free makes a second Dispose do nothing.
            if (npps != null)
            {
                Free(npps);
                npps = null;
            }
        }
        // make destructor protected, deprecating explicit Dispose call
        void Dispose_False()
        {
            ((IDisposable)this).Dispose();
        }
        #endregion Private Methods

        // WAN_PB_PARAMS_STRUCT *
        internal WAN_PB_PARAMS_STRUCT* __ToCType()
        {
            // Returns null once the object has been disposed.
            return this.npps;
        }

        private WAN_PB_PARAMS_STRUCT* npps;
    }
    #endregion MWanPbParams
}
