/*
 * Read-only view of a native phonebook status struct. It exposes the memory type, the maximum and
 * current entry counts, and the field count. It also exposes, for each field type, a support flag
 * and a maximum length. Both per-type lookups check the field type against WanPbField.NumTypes and
 * return false or 0 beyond it instead of indexing the native arrays. Dispose frees the struct and
 * clears the pointer.
 */
using System;
using static QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.NativeModule;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    #region MWanPbStatus
    public sealed unsafe partial class MWanPbStatus : IDisposable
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
        public WanDevMem Memory
        {
            get
            {
                return (WanDevMem)this.npss->memory;
            }
        }

        public uint MaxEntries
        {
            get
            {
                return this.npss->maxEntries;
            }
        }

        public uint CurrentEntries
        {
            get
            {
                return this.npss->numEntries;
            }
        }

        public uint NumFields
        {
            get
            {
                return this.npss->numFields;
            }
        }

        /// <summary>
        /// A nonzero byte means the field type is supported; NumTypes or anything above it returns
        /// false.
        /// </summary>
        public bool get_SupportedFieldTypes(WanPbField field)
        {
            if (field >= WanPbField.NumTypes)
            {
                return false;
            }
            else
            {
                return this.npss->supportedFieldTypes[(int)field] != 0;
            }
        }

        /// <summary>
        /// IndexerName makes this indexer appear as MaxFieldLength to other .NET languages; field
        /// types at or above NumTypes give 0.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("MaxFieldLength")]
        public uint this[WanPbField field]
        {
            get
            {
                if (field >= WanPbField.NumTypes)
                {
                    return 0;
                }
                else
                {
                    return this.npss->maxFieldLength[(int)field];
                }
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
            if (npss != null)
            {
                // Clearing the pointer after Free keeps a second Dispose from freeing it twice.
                Free(npss);
                npss = null;
            }
        }
        // make destructor protected, deprecating explicit Dispose call
        void Dispose_False()
        {
            ((IDisposable)this).Dispose();
        }
        #endregion Private Methods

        // WAN_PB_STATUS_STRUCT *
        internal WAN_PB_STATUS_STRUCT* __ToCType()
        {
            // Returns null once the object has been disposed.
            return this.npss;
        }

        private WAN_PB_STATUS_STRUCT* npss;
    }
    #endregion MWanPbStatus
}
