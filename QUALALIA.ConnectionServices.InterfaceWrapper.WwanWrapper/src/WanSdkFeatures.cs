/*
 * Owns a native SDK features struct, allocated by the field initializer, so the constructor body
 * can already write to it. The constructor clears the struct's string pointer.
 * SierraHpPowerApiPath reads the ANSI string that pointer holds, and __ToCType exposes the struct
 * for native calls. Dispose frees the string if one is set, then the struct, and clears the
 * pointer so later reads throw.
 */
using System;
using System.Runtime.InteropServices;
using static QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.NativeModule;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    /// <summary>
    /// This type is a managed wrapper around the WAN_SDK_FEATURES_STRUCT,
    /// for retrieving certain features for the SDK
    /// </summary>
    public sealed unsafe partial class WanSdkFeatures : IDisposable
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
                // Both branches end in Dispose_True, the false one by way of the public Dispose.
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

        public WanSdkFeatures()
        {
            // Field initializers run before the constructor body, so nwsf is already allocated
            // here. A zero string pointer means no path, and lets Dispose skip freeing it.
            nwsf->sierraHpPowerApi = 0;
        }

        #region Properties

        public string SierraHpPowerApiPath
        {
            get
            {
                Check();
                // Marshal.PtrToStringAnsi returns null for a zero pointer, so an unset path reads
                // as null.
                return Marshal.PtrToStringAnsi(nwsf->sierraHpPowerApi);
            }
        }
        #endregion Properties

        #region Private Methods
        /// <summary>
        /// The string is freed first, because its pointer lives inside the struct freed next.
        /// </summary>
        private void Dispose_True()
        {
            if (nwsf != null)
            {
                if (0 != nwsf->sierraHpPowerApi)
                {
                    Free(nwsf->sierraHpPowerApi);
                }
                Free(nwsf);
                nwsf = null;
            }
        }

        // make destructor protected, deprecating explicit Dispose call
        void Dispose_False()
        {
            ((IDisposable)this).Dispose();
        }
        #endregion Private Methods

        // WAN_SDK_FEATURES_STRUCT *
        internal WAN_SDK_FEATURES_STRUCT* __ToCType()
        {
            // Returns null once the object has been disposed.
            return this.nwsf;
        }

        private void Check()
        {
            if (nwsf == null)
            {
                throw new InvalidOperationException("WanSdkFeatures object has been disposed");
            }
        }

        #region Members
        /// <summary>
        /// Allocated once per instance when the object is created; owned here and freed by
        /// Dispose_True.
        /// </summary>
        WAN_SDK_FEATURES_STRUCT* nwsf = (WAN_SDK_FEATURES_STRUCT*)Allocate(sizeof(WAN_SDK_FEATURES_STRUCT));
        #endregion Members

    }
}
