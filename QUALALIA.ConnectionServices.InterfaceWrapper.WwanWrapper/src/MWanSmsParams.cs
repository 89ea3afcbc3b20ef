/*
 * Wraps a natively allocated SMS parameter block, reached through the nsps pointer, and exposes
 * its 32-bit fields as properties read and written at fixed byte offsets. Native calls receive the
 * block either whole or, through GetSetParamsStruct, from byte 8 onward. Reset zeroes the fields
 * from offset 0x10 through 0x44 and frees both address buffers. Disposal, whether explicit or from
 * the finalizer, ends in ReleaseNative, which frees all three buffers and nulls their pointers.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using static QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.NativeModule;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    unsafe public sealed class MWanSmsParams : IDisposable 
    {
		#region Private Fields
		/// <summary>
		/// Every property dereferences this pointer without a null check, so it must point to a
		/// block of at least 0x48 bytes, which is where the last field at 0x44 ends; after disposal
		/// it is null.
		/// </summary>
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
            // The set-params view lies over the same memory, shifted by 8 bytes, so writes through
            // it land in the block that the properties read; it is a pointer offset, not a
            // separate allocation.
            return (WAN_SMS_SET_PARAMS_STRUCT *)(((byte *) this.nsps) + 8);
        }
		#endregion
		#region Private Methods
        /// <summary>
        /// Each pointer is nulled after it is freed, so a repeated call skips it instead of freeing
        /// the same memory twice.
        /// </summary>
        private void ReleaseNative()
        {
            if (this.nsps != null)
            {
                Free(this.nsps);
                this.nsps = null;
            }
            if (this.smscAddress != null)
            {
                Free(this.smscAddress);
                this.smscAddress = null;
            }
            if (this.emailRelayAddress != null)
            {
                Free(this.emailRelayAddress);
                this.emailRelayAddress = null;
            }
        }

        private void DisposeOnFinalize()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// The finalizer passes false, which routes through DisposeOnFinalize to the public
        /// Dispose, so native memory is released on this path too.
        /// </summary>
        ~MWanSmsParams()
        {
            this.Dispose(false);
        }
		#endregion
		#region Internal Methods
		/// <summary>
		/// Fourteen consecutive ints, from 0x10 to 0x44, are zeroed, and the first 16 bytes keep
		/// their values; unlike ReleaseNative, this keeps the block itself allocated.
		/// </summary>
		internal unsafe void Reset()
        {
            *(int*)((byte*)this.nsps + 40) = 0;
            *(int*)((byte*)this.nsps + 0x2c) = 0;
            *(int*)((byte*)this.nsps + 0x30) = 0;
            *(int*)((byte*)this.nsps + 0x34) = 0;
            *(int*)((byte*)this.nsps + 0x38) = 0;
            *(int*)((byte*)this.nsps + 60) = 0;
            *(int*)((byte*)this.nsps + 0x40) = 0;
            *(int*)((byte*)this.nsps + 0x44) = 0;
            *(int*)((byte*)this.nsps + 0x10) = 0;
            *(int*)((byte*)this.nsps + 20) = 0;
            *(int*)((byte*)this.nsps + 0x18) = 0;
            *(int*)((byte*)this.nsps + 0x1c) = 0;
            *(int*)((byte*)this.nsps + 0x20) = 0;
            *(int*)((byte*)this.nsps + 0x24) = 0;
            if (this.smscAddress != null)
            {
                Free(this.smscAddress);
                this.smscAddress = null;
            }
            if (this.emailRelayAddress != null)
            {
                Free(this.emailRelayAddress);
                this.emailRelayAddress = null;
            }
        }
		#endregion
		#region Public Properties

        public uint SupportedReadMems
        {
            // The native int is reinterpreted as unsigned, so a stored -1 reads as 4294967295; the
            // other read-only properties below work the same way.
            get { return (uint)*(int*)((byte*)this.nsps + 40); }
        }

        public uint SupportedWriteMems
        {
            get { return (uint)*(int*)((byte*)this.nsps + 0x2c); }
        }

        public uint SupportedReceiveMems
        {
            get { return (uint)*(int*)((byte*)this.nsps + 0x30); }
        }

        public uint SupportedEncoding
        {
            get { return (uint)*(int*)((byte*)this.nsps + 0x34); }
        }

        public uint CharSize
        {
            get { return (uint)*(int*)((byte*)this.nsps + 0x38); }
        }

        public uint Max7bitSize
        {
            get { return (uint)*(int*)((byte*)this.nsps + 60); }
        }

        public uint MaxUcs2Size
        {
            get { return (uint)*(int*)((byte*)this.nsps + 0x40); }
        }

        public uint Max8bitSize
        {
            get { return (uint)*(int*)((byte*)this.nsps + 0x44); }
        }

        public WanDevMem ReceiveMem
        {
            get { return (WanDevMem)(*(int*)((byte*)this.nsps + 0x10)); }
            // Stores the enum's integer value at 0x10, so after Reset this property reads back as
            // WanDevMem value 0.
            set { *(int*)((byte*)this.nsps + 0x10) = (int)value; }
        }

        public uint PollInterval
        {
            get { return (uint)*(int*)((byte*)this.nsps + 20); }
            set { *(int*)((byte*)this.nsps + 20) = (int)value; }
        }

        public string SmscAddress
        {
            get
            {
                // The int at 0x20 is passed as the first argument and the value at 0x18 as the
                // second; EmailRelayAddress follows the same pattern with 0x24 and 0x1c.
                return NativeModule.PtrToStringAnsi(*(int*)((byte*)this.nsps + 0x20), (uint)*(int*)((byte*)this.nsps + 0x18));
            }
        }

        public string EmailRelayAddress
        {
            get
            {
                return NativeModule.PtrToStringAnsi(*(int*)((byte*)this.nsps + 0x24), (uint)*(int*)((byte*)this.nsps + 0x1c));
            }
        }
		#endregion

        #region IDisposable Members
        /// <summary>
        /// Both branches end in ReleaseNative: false goes through DisposeOnFinalize, which calls
        /// the public Dispose and so reaches Dispose(true).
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
            // Suppressing finalization after release keeps the finalizer from entering the
            // disposal path again.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
