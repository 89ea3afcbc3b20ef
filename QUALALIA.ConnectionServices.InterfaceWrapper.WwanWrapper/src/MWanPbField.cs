/*
 * Wraps one native phonebook field struct, which holds a type, an ANSI string pointer with its
 * length, and an index. The internal constructor gives a read-only view of a struct inside an
 * entry's field array. The public constructor allocates and zeroes an owned struct, and its
 * setters write straight into native memory. Dispose frees the string and the struct only for an
 * owned field, and clears the pointer so later access throws. __ToCType hands only an owned struct
 * to native code.
 */
using System;
using static QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.NativeModule;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    #region MWanPbField
    public sealed unsafe partial class MWanPbField : IDisposable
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
            // The false branch calls the public Dispose, so both branches end in Dispose_True.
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
        /// <summary>
        /// Borrowed view: never freed here, and every setter throws.
        /// </summary>
        internal MWanPbField(WAN_PB_FIELD_STRUCT* field)
        {
            this.npfs = field;
            this.immutable = true;
        }

        /// <summary>
        /// A zero string pointer means there is no string, which Dispose_True checks before
        /// freeing.
        /// </summary>
        private void init()
        {
            CheckImmutable();
            npfs->fieldType = 0;
            npfs->pFieldString = 0;
            npfs->fieldStringLen = 0;
            npfs->fieldIndex = 0;
        }
        
        #region Properties
        public WanPbField Type
        {
            get
            {
                CheckDisposed();
                return (WanPbField)this.npfs->fieldType;
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                this.npfs->fieldType = (WAN_PB_FIELD_ENUM)value;
            }
        }

        public string FieldString
        {
            get
            {
                CheckDisposed();
                // Reads the ANSI string at the stored pointer, passing UInt32.MaxValue as the
                // limit, so fieldStringLen is not used here.
                return npfs->pFieldString.PtrToStringAnsi(UInt32.MaxValue);
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                // The helper writes a newly built native string into pFieldString, and the length
                // it returns is stored in fieldStringLen.
                this.npfs->fieldStringLen = (UInt32)value.StringToFixedLengthStringAnsi(&this.npfs->pFieldString);
            }
        }

        public uint Index
        {
            get
            {
                CheckDisposed();
                return this.npfs->fieldIndex;
            }
            set
            {
                CheckDisposed();
                CheckImmutable();
                this.npfs->fieldIndex = value;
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
        /// A mutable field of its own, owning its struct and its string.
        /// </summary>
        public MWanPbField()
        {
            // Allocate, then zero; init needs immutable to be false already.
            this.npfs = (WAN_PB_FIELD_STRUCT*)Allocate(sizeof(WAN_PB_FIELD_STRUCT));
            this.immutable = false;
            init();
        }
        #endregion Constructors

        #region Private Methods
        /// <summary>
        /// Owned: free the string if one is set, then the struct. Borrowed: only drop the pointer.
        /// </summary>
        private void Dispose_True()
        {
            if (!immutable)
            {
                if (npfs != null)
                {
                    if (0 != npfs->pFieldString)
                    {
                        Free(npfs->pFieldString);
                    }
                    Free(npfs);
                }
            }
            npfs = null;
        }

        // make destructor protected, deprecating explicit Dispose call
        void Dispose_False()
        {
            ((IDisposable)this).Dispose();
        }
        #endregion Private Methods

        private void CheckImmutable()
        {
            if (immutable)
            {
                throw new InvalidOperationException("Tempting to modify an immutable MWanPbField object.");
            }
        }

        private void CheckDisposed()
        {
            if (npfs == null)
            {
                throw new InvalidOperationException("Tempting to use a disposed MWanPbField object.");
            }
        }

        //WAN_PB_FIELD_STRUCT *
        internal WAN_PB_FIELD_STRUCT* __ToCType()
        {
            // Only an owned field may be passed to native code this way; a borrowed view throws.
            CheckImmutable();
            return this.npfs;
        }

        WAN_PB_FIELD_STRUCT* npfs;
        /// <summary>
        /// Fixed by a constructor: true for a view into an entry's array, false for an owned
        /// struct.
        /// </summary>
        bool immutable;
    }
    #endregion MWanPbField
}
