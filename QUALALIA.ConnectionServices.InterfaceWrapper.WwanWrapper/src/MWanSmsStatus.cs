/*
 * Wraps a natively allocated SMS storage-status block and reads its memory type and two slot
 * counts as 32-bit values at byte offsets 8, 12 and 16, so the block must span at least 20 bytes.
 * Disposal, whether explicit or from the finalizer, frees the block and nulls the pointer so that
 * it is not freed twice.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using static QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.NativeModule;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{	
    unsafe public sealed class MWanSmsStatus : IDisposable
    {
		#region Private Fields
		private WAN_SMS_STATUS_STRUCT *nsss;
		#endregion
		#region Internal Methods
		internal WAN_SMS_STATUS_STRUCT *GetStatusStruct()
        {
            return this.nsss;
        }
		#endregion
		#region Private Methods
        private void ReleaseNative()
        {
            if (this.nsss != null)
            {
                Free(this.nsss);
                this.nsss = null;
            }
        }

        private void DisposeOnFinalize()
        {
            ((IDisposable)this).Dispose();
        }

        ~MWanSmsStatus()
        {
            // With false this reaches the public Dispose through DisposeOnFinalize, so the block
            // is freed on the finalizer path as well.
            this.Dispose(false);
        }
		#endregion
		#region Public Properties

        public WanDevMem Memory
        {
            get { return (WanDevMem)(*(int*)((byte*)this.nsss + 8)); }
        }

        public uint MaxSlots
        {
            // Each read goes straight to native memory, so the value reflects the block's current
            // contents; a stored -1 would read as 4294967295.
            get { return (uint)*(int*)((byte*)this.nsss + 12); }
        }

        public uint FreeSlots
        {
            get { return (uint)*(int*)((byte*)this.nsss + 16); }
        }
		#endregion

        #region IDisposable Members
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
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
