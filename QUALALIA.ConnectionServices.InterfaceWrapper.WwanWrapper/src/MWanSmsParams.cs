using System;
using System.Runtime.InteropServices;
using System.Security;
using static QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.NativeModule;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    /// <summary>
    /// Wraps a native SMS parameters block and the two address buffers. Every property reads or
    /// writes the block directly, so none may be used after Dispose, when the pointers are null.
    /// </summary>
    unsafe public sealed class MWanSmsParams : IDisposable 
    {
		#region Private Fields
		private WAN_SMS_PARAMS_STRUCT *nsps;
		private byte* smscAddress;
        private byte* emailRelayAddress;
		#endregion
		#region Internal Methods
		internal WAN_SMS_PARAMS_STRUCT *GetParamsStruct()
        {
            return this.nsps;
        }

        internal WAN_SMS_SET_PARAMS_STRUCT *GetSetParamsStruct()
        {
            // The set-parameters view starts 8 bytes into the same block, so writes through it and
            // through ReceiveMem or PollInterval (offsets 0x10 and 20) land in the same memory.
            return (WAN_SMS_SET_PARAMS_STRUCT *)(((byte *) this.nsps) + 8);
        }
		#endregion
		#region Private Methods
        /// <summary>
        /// Frees the block and both address buffers, nulling each pointer so a second call does
        /// nothing.
        /// </summary>
        private void ReleaseNative()
        {
            byte* smscAddress;
            WAN_SMS_PARAMS_STRUCT *nsps = this.nsps;
            if (nsps != null)
            {
                Free(nsps);
                this.nsps = null;
            }
            // The local names are swapped here, but each buffer is freed once and its own field
            // cleared.
            byte* emailRelayAddress = this.smscAddress;
            if (emailRelayAddress != null)
            {
                Free(emailRelayAddress);
                this.smscAddress = null;
            }
            smscAddress = this.emailRelayAddress;
            if (smscAddress != null)
            {
                Free(smscAddress);
                this.emailRelayAddress = null;
            }
        }

        private void DisposeOnFinalize()
        {
            ((IDisposable)this).Dispose();
        }

        ~MWanSmsParams()
        {
            this.Dispose(false);
        }
		#endregion
		#region Internal Methods
		/// <summary>
		/// Zeroes every capability, size, receive memory, poll interval and address length/pointer
		/// field, from offset 0x10 up to 0x44, without freeing the block itself.
		/// </summary>
		internal unsafe void Reset()
        {
            ((int*) ((byte*) this.nsps + 40))[0] = 0;
            ((int*) ((byte*) this.nsps + 0x2c))[0] = 0;
            ((int*) ((byte*) this.nsps + 0x30))[0] = 0;
            ((int*) ((byte*) this.nsps + 0x34))[0] = 0;
            ((int*) ((byte*) this.nsps + 0x38))[0] = 0;
            ((int*) ((byte*) this.nsps + 60))[0] = 0;
            ((int*) ((byte*) this.nsps + 0x40))[0] = 0;
            ((int*) ((byte*) this.nsps + 0x44))[0] = 0;
            ((int*) ((byte*) this.nsps + 0x10))[0] = 0;
            ((int*) ((byte*) this.nsps + 20))[0] = 0;
            ((int*) ((byte*) this.nsps + 0x18))[0] = 0;
            ((int*) ((byte*) this.nsps + 0x1c))[0] = 0;
            ((int*) ((byte*) this.nsps + 0x20))[0] = 0;
            ((int*) ((byte*) this.nsps + 0x24))[0] = 0;
            // The address pointer fields at 0x20 and 0x24 are already zeroed, so the managed
            // copies are the only remaining handles to these buffers and must be freed here.
            byte* numPtr = this.smscAddress;
            if (numPtr != null)
            {
                Free(numPtr);
                this.smscAddress = null;
            }
            numPtr = this.emailRelayAddress;
            if (numPtr != null)
            {
                Free(numPtr);
                this.emailRelayAddress = null;
            }
        }
		#endregion
		#region Public Properties

        public uint SupportedReadMems
        {
            // Offsets from 40 to 0x44 are consecutive 4-byte fields; SupportedReadMems is 40, so
            // Max8bitSize is 40 + 7*4 = 68 (0x44).
            get { return (uint)((int*) ((byte*) this.nsps + 40))[0]; }
        }

        public uint SupportedWriteMems
        {
            get { return (uint)((int*) ((byte*) this.nsps + 0x2c))[0]; }
        }

        public uint SupportedReceiveMems
        {
            get { return (uint)((int*) ((byte*) this.nsps + 0x30))[0]; }
        }

        public uint SupportedEncoding
        {
            get { return (uint)((int*) ((byte*) this.nsps + 0x34))[0]; }
        }

        public uint CharSize
        {
            get { return (uint)((int*) ((byte*) this.nsps + 0x38))[0]; }
        }

        public uint Max7bitSize
        {
            get { return (uint)((int*) ((byte*) this.nsps + 60))[0]; }
        }

        public uint MaxUcs2Size
        {
            get { return (uint)((int*) ((byte*) this.nsps + 0x40))[0]; }
        }

        public uint Max8bitSize
        {
            get { return (uint)((int*) ((byte*) this.nsps + 0x44))[0]; }
        }

        public WanDevMem ReceiveMem
        {
            get { return (WanDevMem)((int*) ((byte*) this.nsps + 0x10))[0]; }
            // Writes go straight into the native block and take effect only when it is later
            // passed to native code.
            set { ((int*) ((byte*) this.nsps + 0x10))[0] = (int)value; }
        }

        public uint PollInterval
        {
            get { return (uint)((int*) ((byte*) this.nsps + 20))[0]; }
            set { ((int*) ((byte*) this.nsps + 20))[0] = (int)value; }
        }

        public string SmscAddress
        {
            get
            {
                WAN_SMS_PARAMS_STRUCT *p = this.nsps;
                // Builds the string from the pointer at 0x20 and the length at 0x18; the length is
                // read as unsigned.
                return NativeModule.PtrToStringAnsi(((int*) ((byte*) p + 0x20))[0], (uint)((int*) ((byte*) p + 0x18))[0]);
            }
        }

        public string EmailRelayAddress
        {
            get
            {
                WAN_SMS_PARAMS_STRUCT *p = this.nsps;
                // Same layout as the service centre address: pointer at 0x24, length at 0x1c.
                return NativeModule.PtrToStringAnsi(((int*) ((byte*) p + 0x24))[0], (uint)((int*) ((byte*) p + 0x1c))[0]);
            }
        }
		#endregion

        #region IDisposable Members
        /// <summary>
        /// From the finalizer (disposing false) this goes back through Dispose(), so native memory
        /// is also released during finalization.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseNative();
            }
            else
            {
                DisposeOnFinalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The native memory has already been freed, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
