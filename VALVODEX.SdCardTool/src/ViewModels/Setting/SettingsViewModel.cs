namespace VALVODEX.SdCardTool.ViewModels.Setting
{
    using Livet;

    /// <summary>
    /// Setting setting window view model class.
    /// </summary>
    public class SettingsViewModel : ViewModel
    {
        /// <summary>
        /// Gets or sets the number of pulse.
        /// </summary>
        private int _Pulse;
        //******************************************************************************
        //
        // Public properties
        //
        //******************************************************************************
        #region Public property
        /// <summary>
        /// Gets or sets the number of pulse. 
        /// </summary>
        public int Pulse
        {
            get { return _Pulse; }
            set
            {
                // Skipping the assignment when the value is unchanged stops a redundant
                // PropertyChanged event. Without this guard, a two-way binding that writes the
                // same value back would notify again on every write.
                if (_Pulse == value)
                    return;
                // The field is updated before the event is raised, so a handler that reads Pulse
                // during the notification sees the new value.
                _Pulse = value;
                // The string passed here must match the property name exactly, or the binding
                // engine ignores the event and the view keeps showing the old value.
                RaisePropertyChanged("Pulse");
            }
        }

        /// <summary>
        /// Gets or sets the number of brake.
        /// </summary>
        private int _Brake;
        /// <summary>
        /// Gets or sets the number of brake. 
        /// </summary>
        public int Brake
        {
            get { return _Brake; }
            set
            {
                if (_Brake == value)
                    return;
                _Brake = value;
                RaisePropertyChanged("Brake");
            }
        }


        /// <summary>
        /// Gets or sets the number of blinker.
        /// </summary>
        private int _Blinker;
        /// <summary>
        /// Gets or sets the number of blinker. 
        /// </summary>
        public int Blinker
        {
            get { return _Blinker; }
            set
            {
                if (_Blinker == value)
                    return;
                _Blinker = value;
                RaisePropertyChanged("Blinker");
            }
        }


        /// <summary>
        /// Gets or sets the number of meter empty.
        /// </summary>
        private int _MeterEmpty;
        /// <summary>
        /// Gets or sets the number of meter empty.
        /// </summary>
        public int MeterEmpty
        {
            get { return _MeterEmpty; }
            set
            {
                if (_MeterEmpty == value)
                    return;
                _MeterEmpty = value;
                RaisePropertyChanged("MeterEmpty");
            }
        }


        /// <summary>
        /// Gets or sets the number of threshold of acceleration x for Event1
        /// </summary>
        private int _Event1ThresholdOfAccelerationX;
        /// <summary>
        /// Gets or sets the number of threshold of acceleration x for Event1.
        /// </summary>
        public int Event1ThresholdOfAccelerationX
        {
            get { return _Event1ThresholdOfAccelerationX; }
            set
            {
                // Each of the six acceleration thresholds, three axes for each of two events, is
                // stored and notified on its own. Changing one axis raises no event for the
                // others.
                if (_Event1ThresholdOfAccelerationX == value)
                    return;
                _Event1ThresholdOfAccelerationX = value;
                RaisePropertyChanged("Event1ThresholdOfAccelerationX");
            }
        }


        /// <summary>
        /// Gets or sets the number of threshold of acceleration y for Event1.
        /// </summary>
        private int _Event1ThresholdOfAccelerationY;
        /// <summary>
        /// Gets or sets the number of threshold of acceleration y for Event1.
        /// </summary>
        public int Event1ThresholdOfAccelerationY
        {
            get { return _Event1ThresholdOfAccelerationY; }
            set
            {
                if (_Event1ThresholdOfAccelerationY == value)
                    return;
                _Event1ThresholdOfAccelerationY = value;
                RaisePropertyChanged("Event1ThresholdOfAccelerationY");
            }
        }


        /// <summary>
        /// Gets or sets the number of threshold of acceleration z for Event1.
        /// </summary>
        private int _Event1ThresholdOfAccelerationZ;
        /// <summary>
        /// Gets or sets the number of threshold of acceleration z for Event1.
        /// </summary>
        public int Event1ThresholdOfAccelerationZ
        {
            get { return _Event1ThresholdOfAccelerationZ; }
            set
            {
                if (_Event1ThresholdOfAccelerationZ == value)
                    return;
                _Event1ThresholdOfAccelerationZ = value;
                RaisePropertyChanged("Event1ThresholdOfAccelerationZ");
            }
        }


        /// <summary>
        /// Gets or sets the number of threshold of speed for Event1.
        /// </summary>
        private double _Event1ThresholdOfSpeed;
        /// <summary>
        /// Gets or sets the number of threshold of speed for Event1.
        /// </summary>
        public double Event1ThresholdOfSpeed
        {
            get { return _Event1ThresholdOfSpeed; }
            set
            {
                // The comparison is exact double equality, so a value that differs only by
                // rounding still counts as a change and raises a notification. NaN never equals
                // itself, so assigning NaN raises a notification on every set, even when the field
                // already holds NaN.
                if (_Event1ThresholdOfSpeed == value)
                    return;
                _Event1ThresholdOfSpeed = value;
                RaisePropertyChanged("Event1ThresholdOfSpeed");
            }
        }


        /// <summary>
        /// Gets or sets the number of threshold of acceleration x for Event2.
        /// </summary>
        private int _Event2ThresholdOfAccelerationX;
        /// <summary>
        /// Gets or sets the number of threshold of acceleration x for Event2.
        /// </summary>
        public int Event2ThresholdOfAccelerationX
        {
            get { return _Event2ThresholdOfAccelerationX; }
            set
            {
                if (_Event2ThresholdOfAccelerationX == value)
                    return;
                _Event2ThresholdOfAccelerationX = value;
                RaisePropertyChanged("Event2ThresholdOfAccelerationX");
            }
        }


        /// <summary>
        /// Gets or sets the number of threshold of acceleration y for Event2.
        /// </summary>
        private int _Event2ThresholdOfAccelerationY;
        /// <summary>
        /// Gets or sets the number of threshold of acceleration y for Event2.
        /// </summary>
        public int Event2ThresholdOfAccelerationY
        {
            get { return _Event2ThresholdOfAccelerationY; }
            set
            {
                if (_Event2ThresholdOfAccelerationY == value)
                    return;
                _Event2ThresholdOfAccelerationY = value;
                RaisePropertyChanged("Event2ThresholdOfAccelerationY");
            }
        }


        /// <summary>
        /// Gets or sets the number of threshold of acceleration z for Event2.
        /// </summary>
        private int _Event2ThresholdOfAccelerationZ;
        /// <summary>
        /// Gets or sets the number of threshold of acceleration z for Event2.
        /// </summary>
        public int Event2ThresholdOfAccelerationZ
        {
            get { return _Event2ThresholdOfAccelerationZ; }
            set
            {
                if (_Event2ThresholdOfAccelerationZ == value)
                    return;
                _Event2ThresholdOfAccelerationZ = value;
                RaisePropertyChanged("Event2ThresholdOfAccelerationZ");
            }
        }
        /// <summary>
        /// Gets or sets the number digitacho.
        /// </summary>
        private int _Digitacho;
        /// <summary>
        /// Gets or sets the number digitacho.
        /// </summary>
        public int Digitacho
        {
            get { return _Digitacho; }
            set
            {
                if (_Digitacho == value)
                    return;
                _Digitacho = value;
                RaisePropertyChanged("Digitacho");
            }
        }
        /// <summary>
        /// Gets or sets the number frame rate.
        /// </summary>
        private int _FrameRate;
        /// <summary>
        /// Gets or sets the number frame rate.
        /// </summary>
        public int FrameRate
        {
            get { return _FrameRate; }
            set
            {
                // FrameRate and FrameRateForEvent are independent fields. Changing one never
                // updates or notifies the other.
                if (_FrameRate == value)
                    return;
                _FrameRate = value;
                RaisePropertyChanged("FrameRate");
            }
        }
        /// <summary>
        /// Gets or sets the number frame rate for event.
        /// </summary>
        private int _FrameRateForEvent;
        /// <summary>
        /// Gets or sets the number frame rate for event.
        /// </summary>
        public int FrameRateForEvent
        {
            get { return _FrameRateForEvent; }
            set
            {
                if (_FrameRateForEvent == value)
                    return;
                _FrameRateForEvent = value;
                RaisePropertyChanged("FrameRateForEvent");
            }
        }

        /// <summary>
        /// Gets or sets the number Enabled sub camera.
        /// </summary>
        private int _EnabledSubCamera;
        /// <summary>
        /// Gets or sets the number Enabled sub camera.
        /// </summary>
        public int EnabledSubCamera
        {
            get { return _EnabledSubCamera; }
            set
            {
                // The sub camera flag is an int rather than a bool, so any integer value is
                // accepted and stored unchanged.
                if (_EnabledSubCamera == value)
                    return;
                _EnabledSubCamera = value;
                RaisePropertyChanged("EnabledSubCamera");
            }
        }
        /// <summary>
        /// Gets or sets the string main camera resolution.
        /// </summary>
        private string _MainCameraResolution;
        /// <summary>
        /// Gets or sets the string main camera resolution.
        /// </summary>
        public string MainCameraResolution
        {
            get { return _MainCameraResolution; }
            set
            {
                // Null and an empty string count as different values, so clearing a bound text box
                // that started as null raises one notification.
                if (_MainCameraResolution == value)
                    return;
                _MainCameraResolution = value;
                RaisePropertyChanged("MainCameraResolution");
            }
        }
        /// <summary>
        /// Gets or sets the string main camera resolution for event.
        /// </summary>
        private string _MainCameraResolutionForEvent;
        /// <summary>
        /// Gets or sets the string main camera resolution for event.
        /// </summary>
        public string MainCameraResolutionForEvent
        {
            get { return _MainCameraResolutionForEvent; }
            set
            {
                if (_MainCameraResolutionForEvent == value)
                    return;
                _MainCameraResolutionForEvent = value;
                RaisePropertyChanged("MainCameraResolutionForEvent");
            }
        }
        /// <summary>
        /// Gets or sets the string sub camera resolution.
        /// </summary>
        private string _SubCameraResolution;
        /// <summary>
        /// Gets or sets the string sub camera resolution.
        /// </summary>
        public string SubCameraResolution
        {
            get { return _SubCameraResolution; }
            set
            {
                if (_SubCameraResolution == value)
                    return;
                _SubCameraResolution = value;
                RaisePropertyChanged("SubCameraResolution");
            }
        }
        /// <summary>
        /// Gets or sets the string sub camera resolution for event.
        /// </summary>
        private string _SubCameraResolutionForEvent;
        /// <summary>
        /// Gets or sets the string sub camera resolution for event.
        /// </summary>
        public string SubCameraResolutionForEvent
        {
            get { return _SubCameraResolutionForEvent; }
            set
            {
                if (_SubCameraResolutionForEvent == value)
                    return;
                _SubCameraResolutionForEvent = value;
                RaisePropertyChanged("SubCameraResolutionForEvent");
            }
        }
        /// <summary>
        /// Gets or sets the number led.
        /// </summary>
        private int _Led;
        /// <summary>
        /// Gets or sets the number led.
        /// </summary>
        public int Led
        {
            get { return _Led; }
            set
            {
                if (_Led == value)
                    return;
                _Led = value;
                RaisePropertyChanged("Led");
            }
        }
        /// <summary>
        /// Gets or sets the number buzzer.
        /// </summary>
        private int _Buzzer;
        /// <summary>
        /// Gets or sets the number buzzer.
        /// </summary>
        public int Buzzer
        {
            get { return _Buzzer; }
            set
            {
                if (_Buzzer == value)
                    return;
                _Buzzer = value;
                RaisePropertyChanged("Buzzer");
            }
        }
        /// <summary>
        /// Gets or sets the number microphone.
        /// </summary>
        private int _Microphone;
        /// <summary>
        /// Gets or sets the number microphone.
        /// </summary>
        public int Microphone
        {
            get { return _Microphone; }
            set
            {
                if (_Microphone == value)
                    return;
                _Microphone = value;
                RaisePropertyChanged("Microphone");
            }
        }
        /// <summary>
        /// The password is held as a plain string in this view model for as long as the instance
        /// lives.
        /// </summary>
        private string _EncryptPassword;

        public string EncryptPassword
        {
            get { return _EncryptPassword; }
            set
            {
                // String equality compares contents, not references, so assigning an equal
                // password from a new string instance raises no notification. Null and the empty
                // string are distinct here, so switching between them does notify.
                if (_EncryptPassword == value)
                    return;
                _EncryptPassword = value;
                // This notification uses nameof, so renaming the property keeps the name in step.
                // The other properties pass the name as a string literal, which must be edited by
                // hand to match the property name, or bound controls stop updating.
                RaisePropertyChanged(nameof(EncryptPassword));
            }
        }

        #endregion

        //******************************************************************************
        //
        // Public methods
        //
        //******************************************************************************
        #region Public method

        /// <summary>
        /// Initializes the <see cref="SettingsViewModel"/> instance.
        /// </summary>
        public void Initialize()
        {
        }
        #endregion
    }
}
