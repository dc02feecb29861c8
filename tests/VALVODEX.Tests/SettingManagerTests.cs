/*
 * Runs SettingManager and PasswordManager against setting.ini in a fresh temporary folder. It
 * checks round trips of the settings models, defaults when the file is missing, and how a write
 * keeps foreign lines and places new keys by section. It also checks empty-value handling and a
 * password history that passes through the file between saves.
 */
using System;
using System.IO;
using System.Linq;
using VALVODEX.Core.Media;
using VALVODEX.Core.Media.Models;
using Xunit;

namespace VALVODEX.Tests
{
    public class SettingManagerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder, and
        /// Dispose deletes it along with all it wrote.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly SettingManager manager;

        public SettingManagerTests()
        {
            Directory.CreateDirectory(this.folder);
            this.manager = new SettingManager(this.folder);
        }

        public void Dispose() => Directory.Delete(this.folder, true);

        private string FilePath => Path.Combine(this.folder, "setting.ini");

        [Fact]
        public void SettingsForOfflineReadBackAsWritten()
        {
            var recorder = new DriveRecorder
            {
                Brake = 1, MeterEmpty = 1, Blinker = 1, EnabledDigitacho = 1, Pulse = 16,
                VideoFrameRate = 29, VideoFrameRateForEvent = 7,
                MainCameraResolution = "FHD", MainCameraResolutionForEvent = "qHD",
                SubCameraResolution = "HD", SubCameraResolutionForEvent = "qHD",
                EnabledSubCamera = 0, MicrophoneVolume = 3, EnabledLed = 0, EnabledBuzzer = 0,
                Event1ThresholdOfAccelerationX = 0.1, Event1ThresholdOfAccelerationY = 0.2, Event1ThresholdOfAccelerationZ = 0.3,
                Event1ThresholdOfSpeed = 20.5,
                Event2ThresholdOfAccelerationX = 1.5, Event2ThresholdOfAccelerationY = 2.5, Event2ThresholdOfAccelerationZ = 3
            };
            var history = new PasswordHistory();
            history.AddSaveLog(new DateTime(2024, 5, 1, 10, 0, 0), "hash");
            this.manager.SetSettings(new SettingsForOffline
            {
                DriveRecorder = recorder,
                OfflineMode = new OfflineMode { EncryptPassword = "5e88489", VisibleEncryptPassword = "visible-secret" },
                PasswordHistory = history
            });

            var read = this.manager.GetSettingsForOffline();

            Assert.True(this.manager.ExistsSettings());

            // Compares every public property of DriveRecorder by reflection, so a newly added
            // property is covered without editing the test.
            foreach (var property in typeof(DriveRecorder).GetProperties())
            {
                Assert.Equal(property.GetValue(recorder), property.GetValue(read.DriveRecorder));
            }
            Assert.Equal("5e88489", read.OfflineMode.EncryptPassword);
            // VisibleEncryptPassword is expected to stay out of the file: it reads back null and
            // its text never appears in setting.ini.
            Assert.Null(read.OfflineMode.VisibleEncryptPassword);
            Assert.Equal(history.SaveLog1, read.PasswordHistory.SaveLog1);
            Assert.True(read.PasswordHistory.EqualsToLatestPassword("hash"));
            Assert.DoesNotContain("visible-secret", File.ReadAllText(this.FilePath));
        }

        [Fact]
        public void MissingFileReadsAsDefaults()
        {
            // With no setting.ini, each value is the model's own default, such as Pulse 4 and a
            // null radio number.
            var read = this.manager.GetSettingsFull();

            Assert.False(this.manager.ExistsSettings());
            Assert.Equal(4, read.DriveRecorder.Pulse);
            Assert.Equal("qHD", read.DriveRecorder.MainCameraResolution);
            Assert.Equal(0.4, read.DriveRecorder.Event1ThresholdOfAccelerationX);
            Assert.Null(read.Network.RadioNumber);
            Assert.Null(read.OfflineMode.EncryptPassword);
        }

        [Fact]
        public void SetSettingsKeepsTheOtherLinesAndAddsNewKeysToTheirSections()
        {
            // The first key stands before any section, a blank line ends DriveRecorder, and
            // History and Other hold lines that Settings does not own.
            File.WriteAllLines(this.FilePath, new[]
            {
                "rec.encryption.password=abc",
                "[DriveRecorder]",
                "sensor.speedpulse.count=8",
                "",
                "[History]",
                "history.p1=x@1",
                "[Other]",
                "vendor.key = kept"
            });

            var before = this.manager.GetSettings().DriveRecorder;
            Assert.Equal(8, before.Pulse);
            // VideoFrameRate is absent from the file, so it reads as the model default of 14.
            Assert.Equal(14, before.VideoFrameRate);

            this.manager.SetSettings(new Settings
            {
                DriveRecorder = new DriveRecorder { Pulse = 2 },
                Network = new Network(5, "", "ssid", "pw")
            });

            var lines = File.ReadAllLines(this.FilePath);
            // Pulse is replaced where its line stands, and the key before any section is left
            // alone.
            Assert.Equal(new[] { "rec.encryption.password=abc", "[DriveRecorder]", "sensor.speedpulse.count=2" }, lines.Take(3));
            // Skip(23) passes the two head lines and 21 of DriveRecorder's 22 keys; the 22nd,
            // threshold z, is placed before the kept blank line. Network had no header, so the
            // section is appended at the end, with empty values written as bare "key=".
            Assert.Equal(new[]
            {
                "sensor.acceleration.low.speed.event.threshold.z=2", "", "[History]", "history.p1=x@1", "[Other]", "vendor.key = kept",
                "[Network]", "system.license.code=", "system.companyid=5", "system.radionumber=", "system.wifi.ssid=ssid", "system.wifi.encryption.password=pw"
            }, lines.Skip(23));
            Assert.Equal(2, this.manager.GetSettings().DriveRecorder.Pulse);
        }

        [Fact]
        public void EmptyRadioNumberReadsBackNull()
        {
            this.manager.SetSettingsFull(new SettingsFull
            {
                DriveRecorder = new DriveRecorder(),
                Network = new Network("code", 7, "x", "ssid", "pw"),
                OfflineMode = new OfflineMode()
            });

            // The test expects the radio number to come back null while CompanyId and LicenseCode
            // return as written.
            var read = this.manager.GetSettingsFull();

            Assert.Null(read.Network.RadioNumber);
            Assert.Equal(7, read.Network.CompanyId);
            Assert.Equal("code", read.Network.LicenseCode);
        }

        [Fact]
        public void HistoryThroughTheFileMatchesOnlyTheLatestPassword()
        {
            var time = new DateTime(2024, 1, 1, 9, 0, 0);
            // Each pass reads the history from the file, adds one log a day later and writes it
            // back, so three saves go through the file.
            foreach (var password in new[] { "first", "second", "third" })
            {
                var settings = this.manager.GetSettingsForOffline();
                settings.PasswordHistory.AddSaveLog(time = time.AddDays(1), password);
                this.manager.SetSettings(settings);
            }

            var history = this.manager.GetSettingsForOffline().PasswordHistory;

            Assert.True(history.EqualsToLatestPassword("third"));
            Assert.False(history.EqualsToLatestPassword("second"));
            Assert.Equal(time, history.LatestSavedTime);
            // After three saves the third slot holds a log.
            Assert.NotNull(history.SaveLog3);

            // A log that cannot be parsed makes the whole history read as empty, with no latest
            // time and no match, rather than throwing.
            history.SaveLog1 = "damaged@not-ticks";
            Assert.False(history.ExistsLog());
            Assert.Null(history.LatestSavedTime);
            Assert.False(history.EqualsToLatestPassword("third"));
        }

        [Fact]
        public void PasswordManagerReadsBackTheSavedPassword()
        {
            // GetPassword gives null before any save. A new instance then reads the saved value
            // from the folder, so the value goes through storage, and the @ and ! must come back
            // unchanged.
            var passwordManager = new PasswordManager(this.folder);
            Assert.Null(passwordManager.GetPassword());

            passwordManager.SavePassword("p@ss!");

            Assert.Equal("p@ss!", new PasswordManager(this.folder).GetPassword());
        }
    }
}
