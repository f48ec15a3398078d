// Rules of the game's own helper classes: table reading, the request/reply cipher, the server clock and the
// short big-number text.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using _load;
using QUASAREN_DES_CIPHER;
using Xunit;

namespace Tests.OwnRules
{
    /// <summary>
    /// Table reading follows the same order the table classes use: a header row, then data rows,
    /// each split into cells.
    /// </summary>
    public class TableReadingTests
    {
        // Reads rows the way the table classes do: one header line skipped, then every row.
        static List<string[]> ReadTable(string text)
        {
            var rows = new List<string[]>();
            LoadStringScript ss = new LoadStringScript(text);
            // If the text cannot be loaded, the method returns an empty list instead of failing.
            if (ss.IsLoad())
            {
                string[] args = null;
                ss.ReadLine(ref args); // header
                // ReadLine fills args and returns false when no rows remain. Each row gets its own
                // array, so keeping the reference is enough.
                while (ss.ReadLine(ref args))
                    rows.Add(args);
            }
            return rows;
        }

        [Fact]
        public void HeaderIsSkippedAndCellsSplitOnTabs()
        {
            // The second row ends in a tab, and the text ends in a newline.
            List<string[]> rows = ReadTable("ID\tNAME\tTRIBES\n1\tgoblin\t1,3\n2\tbird\t\n");

            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "1", "goblin", "1,3" }, rows[0]);
            // A trailing empty cell is kept as "", so every row keeps the header's three columns.
            // The final newline adds no empty row.
            Assert.Equal(new[] { "2", "bird", "" }, rows[1]);
        }

        [Fact]
        public void CrLfAndBlankLinesLeaveNoTraces()
        {
            // The text starts with a byte-order mark and a header, uses CRLF line ends, and
            // includes empty and whitespace-only lines.
            List<string[]> rows = ReadTable("\uFEFFnumber\tstring\r\n\r\n10\tsword\r\n   \r\n20\tshield\r\n\r\n");

            Assert.Equal(2, rows.Count);
            // Only the two data rows remain, and no "\r" is left on a cell.
            Assert.Equal("sword", rows[0][1]);
            Assert.Equal("shield", rows[1][1]);
        }
    }

    public class CipherTests
    {
        const string Json = "{\"ACCOUNT_CONFIRM_INFO\":{\"ACC_ID\":\"guest,1\",\"NICK\":\"용사\"}}";

        /// <summary>
        /// Builds a reply in the form the client checks: the cipher text, a comma, then the
        /// lowercase hex MD5 of the cipher text, not of the plain text.
        /// </summary>
        static string Reply(string plain, string key)
        {
            string cipher = DES_ENCRYPT.EncryptString(plain, key);
            string sum = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(cipher))).ToLowerInvariant();
            return cipher + "," + sum;
        }

        [Fact]
        public void ReplyRoundTripsThroughChecksumAndDecrypt()
        {
            string[] parts = Reply(Json, DES_ENCRYPT.CIPHER_ENCRYPT_SERVER_KEY).Split(',');

            // Exactly two parts means the cipher text contains no comma to confuse the split.
            Assert.Equal(2, parts.Length);
            Assert.True(DES_ENCRYPT.IsCheckSum(parts));
            Assert.Equal(Json, DES_DECRYPT.DecryptString(parts[0], DES_ENCRYPT.CIPHER_ENCRYPT_SERVER_KEY));
        }

        [Fact]
        public void BadChecksumOrAlteredCipherIsRejected()
        {
            string[] parts = Reply(Json, DES_ENCRYPT.CIPHER_ENCRYPT_SERVER_KEY).Split(',');

            // The three cases are a well-formed but wrong sum, cipher text altered in its first
            // character, and a reply with no sum part.
            Assert.False(DES_ENCRYPT.IsCheckSum(new[] { parts[0], "0123456789abcdef0123456789abcdef" }));
            Assert.False(DES_ENCRYPT.IsCheckSum(new[] { "A" + parts[0].Substring(1), parts[1] }));
            Assert.False(DES_ENCRYPT.IsCheckSum(new[] { parts[0] }));
        }
    }

    public class ClockTests
    {
        const string Fmt = "yyyyMMddHHmmss";

        [Fact]
        public void SetSecondTimeMovesToTheNextDay()
        {
            // 86400 seconds after the last day of a year must land on the first day of the next
            // year.
            var day = new GDateTime("20241231", "yyyyMMdd");
            day.SetSecondTime(day.GetTimeSecond() + 24 * 60 * 60);
            Assert.Equal(20250101, day.GetYourMonthDay());
        }

        [Fact]
        public void NowFollowsTheLoginTimeAndBothClocksAgree()
        {
            try
            {
                // Now is set to a login time, and the clock is expected to run on from there.
                GDateTime.Now = new GDateTime("20200101090000", Fmt);

                long login = new GDateTime("20200101090000", Fmt).GetTimeSecond();
                long now = GDateTime.Now.GetTimeSecond();
                // Allows up to five seconds for time passing while the test runs.
                Assert.InRange(now - login, 0, 5);
                Assert.Equal(20200101, GDateTime.Now.GetYourMonthDay());
                // The UTC clock and the local clock must agree to within one second of each other.
                Assert.InRange(GDateTimeUTC.Now.GetTimeMilliSecond() - GDateTime.Now.GetTimeMilliSecond(), -1000, 1000);
            }
            finally
            {
                // Restores the machine's current time, so that later tests do not see the 2020
                // login.
                GDateTime.Now = new GDateTime(DateTime.Now.ToString(Fmt), Fmt);
            }
        }
    }

    public class BigNumberTextTests
    {
        [Theory]
        [InlineData(12.5, "12.5")]
        [InlineData(999999, "999.9K")]
        [InlineData(1e93, "1.0ba")]
        [InlineData(-12345, "-12.3K")]
        public void ShortText(double value, string text)
        {
            // 999999 gives 999.9K, which is 999.999 cut to one decimal, not rounded up to 1000. A
            // negative value keeps its sign in front of the short form.
            Assert.Equal(text, new CustomDouble(value).toString);
        }
    }
}
