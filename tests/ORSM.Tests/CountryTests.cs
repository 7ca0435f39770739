/*
 * Checks that Country.GetWord follows CountryLanguage in the ini: 1 gives English for known words,
 * 0 keeps Japanese, and unknown words come back unchanged.
 */
using Xunit;

namespace ORSM.Tests
{
    public class CountryTests : IniTestBase
    {
        [Theory]
        [InlineData(1, "設定", "Settings")]
        [InlineData(0, "設定", "設定")]
        [InlineData(1, "辞書にない語", "辞書にない語")]
        public void GetWordAnswersInLanguageOfIni(int language, string word, string expected)
        {
            OpenIni("[COMMON]\r\nCountryLanguage=" + language + "\r\n");
            Country.Lang = Country.Language.None;
            Country.Init();
            Assert.Equal(expected, Country.GetWord(word));
        }
    }
}
