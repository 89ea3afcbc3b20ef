/*
 * Wraps one native phonebook entry struct in one of two modes. The internal constructor gives a
 * read-only view of a struct that belongs to someone else. Its indexer builds MWanPbField views
 * over the struct's field array on first access, and every setter throws. The public constructor
 * allocates and zeroes a struct of its own, and the caller assigns managed field objects through
 * the indexer. Those objects are kept in a list and are not written into the native array. Dispose
 * disposes every field object still in that list, frees native memory only for an owned entry, and
 * clears the pointer so any later access throws.
 */
using System;
using System.Collections.Generic;
using static QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.NativeModule;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    #region MWanPbEntry
    /// <summary>
    /// This type is nearly identical to WAN_PB_ENTRY_STRUCT, with the exception
    /// that the fields member is a parent to all of the underlying MWanPbField-objects
    /// so it will deallocate them when itself is "disposed".
    /// </summary>
    public sealed unsafe partial class MWanPbEntry : IDisposable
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
            // With disposing true the field objects are disposed as well; the false branch touches
            // only the native memory, not the field list.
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
            // The native memory has already been released, so the GC is told not to finalize this
            // object.
            GC.SuppressFinalize(this);
        }
        #endregion Dispose
        #endregion Nested Types

        #region Public Methods && Constructors
        /// <summary>
        /// Borrowed view: the caller keeps ownership of the struct, so this object never frees it
        /// and rejects every write. The fields list starts null and is filled on demand by the
        /// indexer.
        /// </summary>
        internal MWanPbEntry(WAN_PB_ENTRY_STRUCT* entry)
        {
            this.npes = entry;
            this.immutable = true;
            this.fields = null;
        }
        #region Properties

        /// <summary>
        /// Zeroes a newly allocated struct so that a zero fields member tells CleanMemory there is
        /// no field array to free. CheckImmutable makes this throw for a borrowed struct.
        /// </summary>
        private void init()
        {
            CheckImmutable();
            npes->encodingType = 0;
            npes->memory = 0;
            npes->entryIndex = 0;
            npes->numFields = 0;
            npes->fields = 0;
        }
        
        public WanPbEncodingType Encoding
        {
            get
            {
                CheckDisposed();
                return (WanPbEncodingType)(this.npes->encodingType);
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                this.npes->encodingType = (WAN_PB_ENCODING_TYPE_ENUM)value;
            }
        }

        public WanDevMem Memory
        {
            get
            {
                CheckDisposed();
                return (WanDevMem)this.npes->memory;
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                this.npes->memory = (WAN_DEV_MEM_ENUM)value;
            }
        }

        public uint Index
        {
            get
            {
                CheckDisposed();
                return this.npes->entryIndex;
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                this.npes->entryIndex = value;
            }
        }

        /// <summary>
        /// A borrowed entry reports the native count. An owned entry reports the list length, which
        /// includes null gaps left by the setter: assigning only index 4 gives 5.
        /// </summary>
        public uint NumFields
        {
            get
            {
                CheckDisposed();
                if (immutable)
                {
                    return this.npes->numFields;
                }
                else if (fields != null)
                {
                    return (UInt32)fields.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        [System.Runtime.CompilerServices.IndexerName("Fields")]
        public MWanPbField this[int index]
        {
            get
            {
                CheckDisposed();
                if (immutable)
                {
                    // The uint cast turns a negative index into a huge value, so -1 fails the
                    // range test just as an index past the count does.
                    uint count = npes->numFields;

                    // Validate the given index is in range
                    if ((uint)index >= count)
                    {
                        return null;
                    }

                    // (Re-)Initialize the item array
                    if (fields == null)
                    {
                        // The capacity is the native count, but slots are appended only up to the
                        // requested index.
                        fields = new List<MWanPbField>((int)count);
                    }

                    // Pads the list with nulls so that slot index exists. Reading index 3 first on
                    // an empty list adds four nulls, then fills slot 3.
                    while (index >= fields.Count)
                    {
                        fields.Add(null);
                    }

                    // create the object if its not instantiated
                    if (fields[index] == null)
                    {
                        // The field struct is at the base address plus index times the struct
                        // size; fields holds a numeric address, hence the arithmetic and the cast.
                        // The wrapper is cached, so repeated reads return the same object.
                        fields[index] = new MWanPbField((WAN_PB_FIELD_STRUCT*)(npes->fields + index * sizeof(WAN_PB_FIELD_STRUCT)));
                    }
                }
                else if (fields == null || (uint)index >= fields.Count)
                {
                    // A mutable entry returns only what was assigned. Unassigned slots below Count,
                    // like negative indexes, come back as null.
                    return null;
                }
                // Both modes arrive here with an index inside the list; an owned entry can still
                // return null for a gap.
                return fields[index];
            }
            set
            {
                CheckDisposed();
                // Only owned entries accept fields. A negative index skips the padding loop and is
                // then rejected by the list's own indexer with ArgumentOutOfRangeException.
                CheckImmutable();
                if (fields == null)
                {
                    fields = new List<MWanPbField>();
                }

                while (index >= fields.Count)
                {
                    fields.Add(null);
                }

                // Replacing a slot does not dispose the object previously stored there; Dispose
                // only reaches objects still in the list.
                fields[index] = value;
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
        /// <summary>
        /// A mutable entry of its own; its fields are set through the indexer and disposed with it.
        /// </summary>
        public MWanPbEntry()
        {
            // Owned mode: allocate, then zero through init, which needs immutable already set to
            // false or it throws.
            this.npes = (WAN_PB_ENTRY_STRUCT*)Allocate(sizeof(WAN_PB_ENTRY_STRUCT));
            this.immutable = false;
            this.fields = null;
            init();
        }
        #endregion Constructors

        #region Private Methods
        /// <summary>
        /// Disposes each field object in the list, including ones the caller assigned, so an owned
        /// entry takes over whatever is put into it.
        /// </summary>
        private void Dispose_True()
        {
            if (fields != null)
            {
                foreach (var field in fields)
                {
                    if (field != null)
                    {
                        field.Dispose();
                    }
                }
                // With the list cleared, a second Dispose skips the loop.
                fields = null;
            }
            CleanMemory();
        }

        /// <summary>
        /// Frees the native field array and the struct only in owned mode. npes is cleared in both
        /// modes, and that null is what CheckDisposed tests.
        /// </summary>
        private void CleanMemory()
        {
            if (!immutable)
            {
                if (npes != null)
                {
                    if (0 != npes->fields)
                    {
                        Free(npes->fields);
                    }
                    Free(npes);
                }
            }
            npes = null;
        }
        #endregion Private Methods

        private void CheckImmutable()
        {
            if (immutable)
            {
                throw new InvalidOperationException("Tempting to modify an immutable MWanPbEntry object.");
            }
        }

        private void CheckDisposed()
        {
            if (npes == null)
            {
                throw new InvalidOperationException("Tempting to use a disposed MWanPbEntry object.");
            }
        }

        WAN_PB_ENTRY_STRUCT* npes; // not intended to be used explicitly
        /// <summary>
        /// Set once by a constructor: true for a borrowed view, false for an owned entry.
        /// </summary>
        bool immutable;
        /// <summary>
        /// Cache of field wrappers, or of caller-assigned fields in owned mode; stays null until
        /// first used.
        /// </summary>
        List<MWanPbField> fields;
    }
    #endregion MWanPbEntry
}
