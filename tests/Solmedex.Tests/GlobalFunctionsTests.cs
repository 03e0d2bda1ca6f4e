/*
 * Checks the static helpers of GlobalFunctions against fixed inputs: Persian calendar text turned
 * into DateTime and back, Persian and Arabic digits and letters mapped to plain forms,
 * national-code validation, page counts and money text. Each test only calls a helper and compares
 * its result, so the tests share no state and run in any order.
 */
using System;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    public class GlobalFunctionsTests
    {
        [Fact]
        public void PersianDatesConvertBothWays()
        {
            Assert.Equal(new DateTime(2024, 3, 20), GlobalFunctions.ConvertPersianDate("1403/01/01"));
            Assert.Equal(new DateTime(2024, 3, 25), GlobalFunctions.ConvertPersianDate("۱۴۰۳/۰۱/۰۶"));
            // ConvertPersianDateTime takes the time as hour, minute, second and millisecond; the
            // parts left out default to zero, as the 8:30 case shows.
            Assert.Equal(new DateTime(2024, 3, 19, 23, 59, 59, 996), GlobalFunctions.ConvertPersianDateTime("1402/12/29", 23, 59, 59, 996));
            Assert.Equal(new DateTime(2024, 3, 20, 8, 30, 0), GlobalFunctions.ConvertPersianDateTime("1403/01/01", 8, 30));
            Assert.Equal("1403/01/06", new DateTime(2024, 3, 25, 17, 0, 0).PersianDate());
            Assert.Equal("1402/12/29", GlobalFunctions.PersianDate(new DateTime(2024, 3, 19)));
            // Pay period: the start day in the date's Persian month, and one Persian month later.
            DateTime start = GlobalFunctions.GetPersianStartDate(new DateTime(2024, 4, 1), 5);
            Assert.Equal(new DateTime(2024, 3, 24), start);
            Assert.Equal(new DateTime(2024, 4, 24), GlobalFunctions.GetPersianOneMonthLater(start));
        }

        [Fact]
        public void DigitsAndLettersAreNormalised()
        {
            // ASCII, Persian and Arabic-Indic digits may be mixed in one string; each becomes
            // ASCII and other characters such as the dash stay.
            Assert.Equal("0912-3456789", "۰۹۱۲-٣٤٥6789".PersianArabicNumberToEnglish());
            Assert.Equal("علی کریمی", GlobalFunctions.ArabicToPersian("علي كريمي"));
            Assert.Null(GlobalFunctions.PersianArabicNumberToEnglish(null));
        }

        /// <summary>
        /// Ten digits pass only with a matching last digit (1234567891 passes, 1234567890 fails)
        /// and not as one repeated digit. The eight-digit form of a valid code passes, but seven or
        /// eleven digits, a letter or an empty string do not.
        /// </summary>
        [Theory]
        [InlineData("0013542419", true)]
        [InlineData("13542419", true)]
        [InlineData("1234567891", true)]
        [InlineData("1234567890", false)]
        [InlineData("1111111111", false)]
        [InlineData("1354241", false)]
        [InlineData("00135424190", false)]
        [InlineData("00135424a9", false)]
        [InlineData("", false)]
        public void CheckMelliCode(string code, bool valid)
        {
            Assert.Equal(valid, GlobalFunctions.CheckMelliCode(code));
        }

        [Fact]
        public void PagingAndMoney()
        {
            // The page count is items over page size rounded up: 40/10 gives 4, 41/10 gives 5, and
            // 0 items give 0 pages.
            Assert.Equal(4, GlobalFunctions.GetPageCount(40, 10));
            Assert.Equal(5, GlobalFunctions.GetPageCount(41, 10));
            Assert.Equal(0, GlobalFunctions.GetPageCount(0, 10));
            Assert.Equal("1,500,000", GlobalFunctions.GetStringMoney(1500000m));
            Assert.Equal("-2,500", GlobalFunctions.GetStringMoney(-2500m));
            Assert.Equal("0", GlobalFunctions.GetStringMoney(0m));
        }
    }
}
