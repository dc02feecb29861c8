using System;
using System.IO;
using VALVODEX.Core.Media;
using VALVODEX.Core.Media.Models;
using Xunit;

namespace VALVODEX.Tests
{
    public class PasswordTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public PasswordTests() => Directory.CreateDirectory(this.folder);

        public void Dispose() => Directory.Delete(this.folder, true);

        [Fact]
        public void HistoryThroughTheFileMatchesOnlyTheLatestPassword()
        {
            var manager = new SettingManager(this.folder);
            var time = new DateTime(2024, 1, 1, 9, 0, 0);
            foreach (var password in new[] { "first", "second", "third" })
            {
                var settings = manager.GetSettingsForOffline();
                settings.PasswordHistory.AddSaveLog(time = time.AddDays(1), password);
                manager.SetSettings(settings);
            }

            var history = manager.GetSettingsForOffline().PasswordHistory;

            Assert.True(history.EqualsToLatestPassword("third"));
            Assert.False(history.EqualsToLatestPassword("second"));
            Assert.Equal(time, history.LatestSavedTime);
            Assert.NotNull(history.SaveLog3);

            history.SaveLog1 = "damaged@not-ticks";
            Assert.False(history.ExistsLog());
            Assert.Null(history.LatestSavedTime);
            Assert.False(history.EqualsToLatestPassword("third"));
        }

        [Fact]
        public void PasswordManagerReadsBackTheSavedPassword()
        {
            var manager = new PasswordManager(this.folder);
            Assert.Null(manager.GetPassword());

            manager.SavePassword("p@ss!");

            Assert.Equal("p@ss!", new PasswordManager(this.folder).GetPassword());
        }
    }
}
