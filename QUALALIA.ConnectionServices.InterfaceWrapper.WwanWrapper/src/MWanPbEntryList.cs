/*
 * Exposes a native array of phonebook entries as MWanPbEntry objects. The internal constructor
 * records a memory type and starts read-only. In that mode the indexer hands out cached entry
 * views at pbEntries plus index, bounded by numEntries. The public constructor starts owned and
 * empty, and holds entries the caller assigns in a managed list. Dispose first disposes every
 * entry object in the list. It then frees chunk if set and, in owned mode, the entry array, and
 * finally clears pbEntries.
 */
using System;
using System.Collections.Generic;
using static QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.NativeModule;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    #region MWanPbEntryList
    /// This type is nearly identical to WAN_PB_ENTRY_LIST_STRUCT, with the exception
    /// that the fields member is a parent to all of the underlying MWanPbEntry-objects
    /// so it will deallocate them when itself is "disposed".
    public sealed unsafe partial class MWanPbEntryList : IDisposable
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
            // The false branch releases native memory only and leaves the entry objects alone.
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

        /// <summary>
        /// Read-only list for one memory type. pbEntries stays null here, and CheckDisposed treats
        /// a read-only list with a null pbEntries as disposed.
        /// </summary>
        internal MWanPbEntryList(WAN_DEV_MEM_ENUM memory)
        {
            this.memory = memory;
            this.pbEntries = null;
            this.immutable = true;
        }
        
        /// <summary>
        /// Owned, empty list whose entries come only from the indexer setter; memory keeps its
        /// default value.
        /// </summary>
        public MWanPbEntryList()
        {
            this.pbEntries = null;
            this.immutable = false;
        }

        #region Public Methods && Constructors
        #region Properties
        /// <summary>
        /// Read-only mode gives the native count; owned mode gives the list length, null gaps
        /// included.
        /// </summary>
        public uint NumEntries
        {
            get
            {
                CheckDisposed();
                if (immutable)
                {
                    return this.numEntries;
                }
                else if (items != null)
                {
                    return (uint)items.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public MWanPbEntry this[int index]
        {
            get
            {
                CheckDisposed();
                if (immutable)
                {
                    // Cast to uint, a negative index exceeds any count, so it returns null like an
                    // index past the end.
                    uint count = this.numEntries;

                    // Validate the given index is in range
                    if ((uint)index >= count)
                    {
                        return null;
                    }

                    // (Re-)Initialize the item array
                    if (items == null)
                    {
                        items = new List<MWanPbEntry>((int) count);
                    }
                    // Pads with nulls until slot index exists.
                    while (index >= items.Count)
                    {
                        items.Add(null);
                    }

                    // create the object if its not instantiated
                    if (items[index] == null)
                    {
                        // Typed pointer arithmetic moves pbEntries forward by index whole structs.
                        // The view borrows that struct, so disposing the view frees no native
                        // memory.
                        items[index] = new MWanPbEntry(this.pbEntries + index);
                    }
                }
                else if (items == null || (uint)index >= items.Count)
                {
                    // An owned list returns only what was assigned; gaps and negative indexes give
                    // null.
                    return null;
                }

                // return the entry at the given index
                return items[index];
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                if (items == null)
                {
                    items = new List<MWanPbEntry>();
                }

                while (index >= items.Count)
                {
                    items.Add(null);
                }
                // Replacing a slot does not dispose the entry that was there.
                items[index] = value;
            }
        }
        #endregion Proeprties

        #endregion Public Methods && Constructors

        #region Public Field/Internal Property Revealers (only available within this library)
        #endregion Public Field/Internal Property Revealers (only available within this library)

        #region Properties
        #endregion Properties

        #region Constructors
        #endregion Constructors

        #region Private Methods
        /// <summary>
        /// Disposes every entry object, borrowed views and caller-assigned entries alike, before
        /// the native memory is released.
        /// </summary>
        private void Dispose_True()
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    if (item != null)
                    {
                        item.Dispose();
                    }
                }
            }
            CleanMemory();
        }

        /// <summary>
        /// chunk is freed in either mode whenever it is set; pbEntries is freed only in owned mode,
        /// and is cleared in both.
        /// </summary>
        private void CleanMemory()
        {
            if (chunk != null)
            {
                Free(chunk);
                chunk = null;
            }
            if (!immutable)
            {
                if (pbEntries != null)
                {
                    Free(pbEntries);
                }
            }
            this.pbEntries = null;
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
            // Only a read-only list is checked, where a null pbEntries counts as disposed; an
            // owned list never throws here.
            if (immutable && this.pbEntries == null)
            {
                throw new InvalidOperationException("Tempting to use a disposed MWanPbEntry object.");
            }
        }

        WAN_DEV_MEM_ENUM memory;      // MemoryType of the entries.
        UInt32 memSize;               // sizeof memory allocation 
        UInt32 numEntries;            // Number of entries returned in read.
        /// <summary>
        /// Entry array read by the read-only indexer at pbEntries plus index.
        /// </summary>
        WAN_PB_ENTRY_STRUCT* pbEntries;        // Dyanamic array of phonebook entries.
        /// <summary>
        /// Freed and cleared by CleanMemory whenever it is non-null.
        /// </summary>
        byte* chunk;
        bool immutable;
        /// <summary>
        /// Lazy cache of entry views, or caller-assigned entries in owned mode.
        /// </summary>
        List<MWanPbEntry> items;
    }
    #endregion MWanPbEntryList
}
