/*
 * Checks reading SMS through MWanSmsInterface from a store file named by WWAN_SMS_STORE. Criteria
 * builds a header with only its status set, and ReadSms returns the stored messages of that
 * status. Two stored messages give one match for RecUnread and none for StoSent. After Dispose,
 * headers from the list and the interface itself throw InvalidOperationException.
 */
using System;
using System.IO;
using QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper;
using Xunit;

namespace QUALALIA.Tests.WwanWrapper
{
    /// <summary>
    /// MWanSmsInterface on the WWAN SDK stand-in, with an unread and a read message stored.
    /// </summary>
    public class SmsTests
    {
        public SmsTests()
        {
            TestEnvironment.Init();
            string store = TestEnvironment.DataDirectory + "messages.txt";
            // In each line the status comes first, the timestamp fourth as yy/MM/dd,HH:mm:ss, then
            // sender and recipient, with the text last.
            File.WriteAllText(store,
                "RecUnread|Sms|Sim|07/12/24,10:30:05|+4930111|+4930999||+4930000||Hello\n" +
                "RecRead|Sms|Device|98/03/01,08:15:00|+4930222|+4930999||+4930000||Old news\n");
            Environment.SetEnvironmentVariable("WWAN_SMS_STORE", store);
        }

        /// <summary>
        /// Only Status is set, and the tests select messages by it alone.
        /// </summary>
        private static MWanSmsHeader Criteria(WanSmsStatus status)
        {
            MWanSmsHeader criteria = new MWanSmsHeader();
            criteria.Status = status;
            return criteria;
        }

        [Fact]
        public void ReadReturnsTheMessagesMatchingTheCriteria()
        {
            MWanSmsInterface sms = MWanSmsInterface.Open();
            MWanSmsHeader criteria = Criteria(WanSmsStatus.RecUnread);
            // A header whose timestamp is all zero has no date.
            Assert.Equal(DateTime.MinValue, criteria.Timestamp);

            MWanSmsHeaderList headers = sms.ReadSms(criteria);

            // Result holds the outcome of the last call.
            Assert.Equal(WanResult.Success, sms.Result);
            Assert.Equal(1u, headers.NumHeaders);
            // An index past the end gives null.
            Assert.Null(headers[1]);
            MWanSmsHeader header = headers[0];
            Assert.Equal(WanSmsStatus.RecUnread, header.Status);
            // The two-digit year is read into the 2000s.
            Assert.Equal(new DateTime(2007, 12, 24, 10, 30, 5), header.Timestamp);
            Assert.Equal("+4930111", header.FromAddress);
            Assert.Equal("+4930999", header.ToAddress);
            Assert.Equal("Hello", header.Mesg);
            headers.Dispose();
            sms.Dispose();
            // The header ends with its list, and the interface refuses calls after Dispose.
            Assert.Throws<InvalidOperationException>(() => header.Mesg);
            Assert.Throws<InvalidOperationException>(() => sms.ReadSms(criteria));
        }

        [Fact]
        public void ReadWithoutMatchGivesAnEmptyList()
        {
            // The list is disposed before the interface.
            using (MWanSmsInterface sms = MWanSmsInterface.Open())
            using (MWanSmsHeaderList headers = sms.ReadSms(Criteria(WanSmsStatus.StoSent)))
            {
                Assert.Equal(WanResult.Success, sms.Result);
                Assert.Equal(0u, headers.NumHeaders);
                // An empty list gives null even for index 0.
                Assert.Null(headers[0]);
            }
        }
    }
}
