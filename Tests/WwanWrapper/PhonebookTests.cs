/*
 * Checks the phonebook wrappers' indexers and lifetime. Setting an entry or field at index n
 * raises the count to n + 1, and the skipped slots read as null. Indexes out of range, negative
 * ones included, give null. Disposing the list makes the entry and fields it holds throw
 * InvalidOperationException, though they were never disposed themselves. WanSdkFeatures likewise
 * refuses access after Dispose.
 */
using System;
using QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper;
using Xunit;

namespace QUALALIA.Tests.WwanWrapper
{
    public class PhonebookTests
    {
        [Fact]
        public void EntryListHoldsEntriesAndFieldsByIndexUntilDisposed()
        {
            MWanPbEntryList list = new MWanPbEntryList();
            MWanPbEntry entry = new MWanPbEntry();
            entry.Encoding = WanPbEncodingType.Ascii;
            entry.Memory = WanDevMem.Sim;
            entry.Index = 4;
            MWanPbField name = new MWanPbField();
            name.Type = WanPbField.Name;
            name.FieldString = "Alice";
            MWanPbField number = new MWanPbField();
            number.Type = WanPbField.MobileNum;
            number.FieldString = "+49 30 1234";
            number.Index = 2;
            entry[0] = name;
            entry[2] = number;
            list[1] = entry;

            // Setting only index 1 gives two entries, with index 0 empty.
            Assert.Equal(2u, list.NumEntries);
            Assert.Null(list[0]);
            Assert.Null(list[2]);
            MWanPbEntry read = list[1];
            // Fields set at 0 and 2 give three fields, with index 1 null.
            Assert.Equal(3u, read.NumFields);
            Assert.Equal(WanDevMem.Sim, read.Memory);
            Assert.Equal(4u, read.Index);
            Assert.Equal("Alice", read[0].FieldString);
            Assert.Null(read[1]);
            Assert.Equal(WanPbField.MobileNum, read[2].Type);
            Assert.Equal("+49 30 1234", read[2].FieldString);
            Assert.Null(read[3]);
            // A negative index gives null here, where MDwDevList throws.
            Assert.Null(read[-1]);
            Assert.Null(list[-1]);
            using (MWanPbEntry empty = new MWanPbEntry())
            {
                Assert.Null(empty[0]);
            }

            // The entry and fields are not disposed themselves; disposing the list ends them too.
            list.Dispose();

            Assert.Throws<InvalidOperationException>(() => entry.Index);
            Assert.Throws<InvalidOperationException>(() => number.FieldString);
            Assert.Throws<InvalidOperationException>(() => name.Type = WanPbField.Email);
        }

        [Fact]
        public void SdkFeaturesAreRefusedAfterDispose()
        {
            WanSdkFeatures features = new WanSdkFeatures();
            // A fresh object has no path set.
            Assert.Null(features.SierraHpPowerApiPath);

            features.Dispose();

            Assert.Throws<InvalidOperationException>(() => features.SierraHpPowerApiPath);
        }
    }
}
