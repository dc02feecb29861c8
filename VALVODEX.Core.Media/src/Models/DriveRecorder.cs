/*
 * Maps recorder options to keys in a DriveRecorder INI section through attributes, one property
 * per key, with initializers giving the values a new instance starts from. The class holds no
 * logic of its own. SettingManager hands a fresh instance to each read and uses one unchanged as
 * the default.
 */
namespace VALVODEX.Core.Media.Models
{
    [IniFileSection(Name = "DriveRecorder")]
    public class DriveRecorder
    {
        /// <summary>
        /// The three GPIO flags and the tachograph switch below have no initializer, so they start
        /// at 0, while the enable switches that do have one start at 1.
        /// </summary>
        [IniFileProperty(Key = "sensor.gpio.brake.flag")]
        public int Brake { get; set; }

        [IniFileProperty(Key = "sensor.gpio.meter.empty.flag")]
        public int MeterEmpty { get; set; }

        [IniFileProperty(Key = "sensor.gpio.blinker.flag")]
        public int Blinker { get; set; }

        [IniFileProperty(Key = "degital.tachograph.cooperation.enable")]
        public int EnabledDigitacho { get; set; }
        
        /// <summary>
        /// Counts and rates start from fixed numbers here: 4 pulses, 14 fps for both archive and
        /// event recording, and microphone volume 2.
        /// </summary>
        [IniFileProperty(Key = "sensor.speedpulse.count")]
        public int Pulse { get; set; } = 4;
        
        [IniFileProperty(Key = "rec.archive.fps")]
        public int VideoFrameRate { get; set; } = 14;

        [IniFileProperty(Key = "rec.event.fps")]
        public int VideoFrameRateForEvent { get; set; } = 14;

        /// <summary>
        /// Archive and sub recording start at qHD, while event recording for both cameras starts at
        /// HD.
        /// </summary>
        [IniFileProperty(Key = "rec.archive.main.resolution")]
        public string MainCameraResolution { get; set; } = "qHD";

        [IniFileProperty(Key = "rec.event.main.resolution")]
        public string MainCameraResolutionForEvent { get; set; } = "HD";

        [IniFileProperty(Key = "rec.sub.resolution")]
        public string SubCameraResolution { get; set; } = "qHD";

        [IniFileProperty(Key = "rec.event.sub.resolution")]
        public string SubCameraResolutionForEvent { get; set; } = "HD";

        [IniFileProperty(Key = "rec.sub.enable")]
        public int EnabledSubCamera { get; set; } = 1;

        [IniFileProperty(Key = "mic.volume")]
        public int MicrophoneVolume { get; set; } = 2;

        [IniFileProperty(Key = "system.indicater.enable")]
        public int EnabledLed { get; set; } = 1;

        [IniFileProperty(Key = "system.alert.buzzer.enable")]
        public int EnabledBuzzer { get; set; } = 1;

        /// <summary>
        /// Event1 thresholds start at 0.4 per axis and 14 for speed, while the Event2 set, keyed as
        /// low.speed, starts higher at 2 per axis.
        /// </summary>
        [IniFileProperty(Key = "sensor.acceleration.event.threshold.x")]
        public double Event1ThresholdOfAccelerationX { get; set; } = 0.4;

        [IniFileProperty(Key = "sensor.acceleration.event.threshold.y")]
        public double Event1ThresholdOfAccelerationY { get; set; } = 0.4;

        [IniFileProperty(Key = "sensor.acceleration.event.threshold.z")]
        public double Event1ThresholdOfAccelerationZ { get; set; } = 0.4;

        [IniFileProperty(Key = "sensor.speedpulse.deffer.event.threshold")]
        public double Event1ThresholdOfSpeed { get; set; } = 14;

        [IniFileProperty(Key = "sensor.acceleration.low.speed.event.threshold.x")]
        public double Event2ThresholdOfAccelerationX { get; set; } = 2;

        [IniFileProperty(Key = "sensor.acceleration.low.speed.event.threshold.y")]
        public double Event2ThresholdOfAccelerationY { get; set; } = 2;

        [IniFileProperty(Key = "sensor.acceleration.low.speed.event.threshold.z")]
        public double Event2ThresholdOfAccelerationZ { get; set; } = 2;
    }
}
