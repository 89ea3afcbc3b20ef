using System;
using static QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.NativeModule;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    #region MWanSmsHeaderList
    public sealed unsafe partial class MWanSmsHeaderList : IDisposable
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
            // The finalizer path frees only the native chunk. The child headers are left to their
            // own finalizers.
            if (disposing)
            {
                Dispose_True();
            }
            else
            {
                CleanMemory();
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
        public uint NumHeaders
        {
            // This does not check for disposal and still returns the count after Dispose.
            get { return numHeaders; }
        }
        #endregion Proeprties

        /// <summary>
        /// The criteria pointer is stored but not owned, and it is never freed here.
        /// </summary>
        internal MWanSmsHeaderList(WAN_SMS_HEADER_STRUCT* crit)
        {
            this.headers = null;
            this.mesgs = null;
            this.criteria = crit;
            this.items = null;
        }
        #endregion Public Methods && Constructors

        #region Public Field/Internal Property Revealers (only available within this library)
        #endregion Public Field/Internal Property Revealers (only available within this library)

        #region Indexers
        /// <summary>
        /// Returns null rather than throwing for an out-of-range index.
        /// </summary>
        public MWanSmsHeader this[uint index]
        {
            get
            {
                uint count = this.numHeaders;

                // Validate the given index is in range
                if (index >= count)
                {
                    return null;
                }

                // (Re-)Initialize the item array
                if (items == null)
                {
                    // Wrappers are created lazily, one per index, and cached so repeated reads
                    // return the same object.
                    items = new MWanSmsHeader[count];
                }

                // create the object if its not instantiated
                if (items[index] == null)
                {
                    // Points into the list's header array. The wrapper is immutable and does not
                    // own this memory.
                    items[index] = new MWanSmsHeader(this.headers + index);
                }
                return items[index];
            }
        }
        #endregion

        #region Delegates
        #endregion Delegates

        #region Properties
        #endregion Properties

        #region Constructors
        #endregion Constructors

        #region Internal Methods
        /// <summary>
        /// Asks the SDK how much room the matching headers and their texts take, then has it fill
        /// one chunk: the headers first, the texts they point to after them.
        /// </summary>
        internal WAN_RESULT_ENUM Fill(CWanSmsInterface* smsInterface, bool markAsRead)
        {
            uint count;
            WAN_RESULT_ENUM result = MWanSmsInterface.WanSmsReadSize(smsInterface, criteria, out count, out mesgSize);
            if (result != WAN_RESULT_ENUM.WAN_SUCCESS)
            {
                return result;
            }
            headerMemSize = count * (uint)sizeof(WAN_SMS_HEADER_STRUCT);
            chunk = (byte*)Allocate(headerMemSize + mesgSize);
            headers = (WAN_SMS_HEADER_STRUCT*)chunk;
            mesgs = chunk + headerMemSize;
            result = MWanSmsInterface.WanSmsRead(smsInterface, criteria, markAsRead, headers, count, mesgs, mesgSize);
            if (result == WAN_RESULT_ENUM.WAN_SUCCESS)
            {
                numHeaders = count;
            }
            return result;
        }
        #endregion Internal Methods

        #region Private Methods
        private void Dispose_True()
        {
            if (items != null)
            {
                // The child wrappers are disposed first so that none keeps a pointer into the
                // chunk after it is freed.
                foreach (var item in items)
                {
                    if (item != null)
                    {
                        item.Dispose();
                    }
                }
                items = null;
            }
            // This object owns all of these items, therefore they all 
            // must be freed
            CleanMemory();
        }

        private void CleanMemory()
        {
            // chunk is the only native block this list frees. headers and mesgs are not freed
            // separately.
            if (chunk != null)
            {
                Free(chunk);
                chunk = null;
            }
        }
        #endregion Private Methods

        uint headerMemSize;
        uint numHeaders;			// Number of headers returned in a query.
        WAN_SMS_HEADER_STRUCT* headers;			// Dynamic array of Wan SMS headers
        uint mesgSize;
        byte* mesgs;
        WAN_SMS_HEADER_STRUCT* criteria;
        byte* chunk;
        MWanSmsHeader[] items;
    }
    #endregion MWanSmsHeaderList
}
