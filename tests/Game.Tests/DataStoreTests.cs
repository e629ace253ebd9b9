/*
 * Checks that values written by one DataService and saved come back with their types from a new
 * instance after Load, as after a restart, and that text lookups come from the language file. Each
 * test starts the game first so that the store's file and the translations are in place.
 */
using System;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.MatchEngine.Libs.DataStore;
using Xunit;

namespace Game.Tests
{
    public class DataStoreTests
    {
        [Fact]
        public void StoredValuesComeBackWithTheirTypesAfterARestart()
        {
            TestGame.Start();
            var store = new DataService();
            var lives = new UserLivesData { NumberOfLives = 3, Timer = new DateTime(2026, 1, 2, 3, 4, 5) };
            store.SetValue(DataStoreKey.MaxMapLevel, 7);
            store.SetValue(DataStoreKey.Lives, lives);
            store.SetValue(DataStoreKey.MuteMusic, true);
            store.Save();

            // A second instance has nothing in memory, so everything it returns after Load came
            // from the saved file.
            var restarted = new DataService();
            restarted.Load();

            Assert.Equal(7, (int)restarted.GetValue(DataStoreKey.MaxMapLevel));
            Assert.Equal(lives, (UserLivesData)restarted.GetValue(DataStoreKey.Lives));
            Assert.True((bool?)restarted.GetValue(DataStoreKey.MuteMusic));
            // A key that was never stored reads as null.
            Assert.Null(restarted.GetValue(DataStoreKey.Language));
        }

        [Fact]
        public void TextsComeFromTheLanguageFileAndAnUnknownKeyReadsAsItself()
        {
            TestGame.Start();
            Assert.Equal("Yes", TranslationHelper.Instance.GetTextValue("strYes"));
            // An unknown key is returned unchanged instead of throwing or giving an empty text.
            Assert.Equal("noSuchKey", TranslationHelper.Instance.GetTextValue("noSuchKey"));
        }
    }
}
