/*
 * Debounces keystrokes: each KeyPressed call restarts a DispatcherTimer, and IntervalReached is
 * raised once only after MaxKeyPressDelay passes with no further call. IsValidKeyPress is a
 * separate filter that tests a WPF Key against the ValidKeys mode and does not touch the timer.
 * The timer is created in the constructor and shared by KeyPressed, the tick handler and the
 * MaxKeyPressDelay setter. A DispatcherTimer delivers ticks through the dispatcher of the thread
 * that creates it, so the service is meant to be constructed on the thread whose keys it watches.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using GarneBex.OfficeCommon.BusinessObjects.Enumerations;

namespace GarneBex.OfficeCommon.Services
{
    public class KeyPressService
    {
        #region Events

        public event EventHandler IntervalReached;

        #endregion

        #region Private Member Variables

        /// <summary>
        /// Starts only through KeyPressed and stops itself after each tick.
        /// </summary>
        private readonly DispatcherTimer _keyPressTimer;
        private TimeSpan _maxKeyPressDelay;
        private ValidKeyTypes _validKeys;

        #endregion

        #region Public Properties

        public TimeSpan MaxKeyPressDelay
        {
            get => _maxKeyPressDelay;
            set
            {
                // An equal value is ignored so a running countdown is not restarted for nothing.
                if (_maxKeyPressDelay != value)
                {
                    _maxKeyPressDelay = value;

                    //  If the timer has been enabled we need to restart with the new interval value
                    if (_keyPressTimer.IsEnabled)
                    {
                        // Restarts the pending countdown, so IntervalReached fires a full new
                        // interval after this set rather than on the remaining time of the old
                        // one.
                        _keyPressTimer.Stop();
                        _keyPressTimer.Interval = _maxKeyPressDelay;
                        _keyPressTimer.Start();
                    }
                    else
                    {
                        // A stopped timer just takes the new interval, which the next KeyPressed
                        // will use.
                        _keyPressTimer.Interval = _maxKeyPressDelay;
                    }
                }
            }
        }

        public ValidKeyTypes ValidKeys
        {
            get => _validKeys;
            set => _validKeys = value;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Defaults to a 750 ms quiet period and the AllCharacters filter.
        /// </summary>
        public KeyPressService() : this(new TimeSpan(0, 0, 0, 0, 750), ValidKeyTypes.AllCharacters) { }

        public KeyPressService(TimeSpan maxKeyPressDelay) : this(maxKeyPressDelay, ValidKeyTypes.AllCharacters) { }

        public KeyPressService(ValidKeyTypes validKeyTypes) : this(new TimeSpan(0, 0, 0, 0, 750), validKeyTypes) { }

        public KeyPressService(TimeSpan maxKeyPressDelay, ValidKeyTypes validKeyTypes)
        {
            _validKeys = validKeyTypes;
            _maxKeyPressDelay = maxKeyPressDelay;
            // The timer is not started here; nothing fires until the first KeyPressed.
            _keyPressTimer = new DispatcherTimer {Interval = _maxKeyPressDelay};
            _keyPressTimer.Tick += KeyPressTimer_Tick;
        }

        public bool IsValidKeyPress(Key key)
        {
            bool isValidKey = false;

            // None accepts every key, and any enum value without a case leaves the result false.
            switch (_validKeys)
            {
                case ValidKeyTypes.None:
                    isValidKey = true;
                    break;
                case ValidKeyTypes.AllCharacters:
                    // AllCharacters rejects only the listed control keys, so punctuation, Delete,
                    // Back and F10 and above pass.
                    isValidKey = IsCharacterKey(key);
                    break;
                case ValidKeyTypes.AlphaNumeric:
                    // Delete and Backspace are accepted in the restricted modes so the user can
                    // still correct input.
                    isValidKey = IsNumericKey(key) || IsAlphaKey(key) || IsDeleteKey(key);
                    break;
                case ValidKeyTypes.Alpha:
                    isValidKey = IsAlphaKey(key) || IsDeleteKey(key);
                    break;
                case ValidKeyTypes.Numeric:
                    isValidKey = IsNumericKey(key) || IsDeleteKey(key);
                    break;
            }

            return isValidKey;
        }

        public void KeyPressed()
        {
            // Stop then Start resets the countdown; with 750 ms and presses at 0, 300 and 600 ms,
            // IntervalReached fires once at 1350 ms.
            _keyPressTimer.Stop();
            _keyPressTimer.Start();
        }

        #endregion

        #region Private Methods

        private static bool IsNumericKey(Key key)
        {
            // Covers both the number pad and the top-row digit keys by relying on each range being
            // contiguous in the Key enum; a shifted top-row digit still counts as numeric.
            return ((key >= Key.NumPad0) && (key <= Key.NumPad9)) || ((key >= Key.D0) && (key <= Key.D9));
        }

        private static bool IsAlphaKey(Key key)
        {
            // Tests only which key was pressed, so Shift or Caps Lock makes no difference.
            return (key == Key.A) ||
                   (key == Key.B) ||
                   (key == Key.C) ||
                   (key == Key.D) ||
                   (key == Key.E) ||
                   (key == Key.F) ||
                   (key == Key.G) ||
                   (key == Key.H) ||
                   (key == Key.I) ||
                   (key == Key.J) ||
                   (key == Key.K) ||
                   (key == Key.L) ||
                   (key == Key.M) ||
                   (key == Key.N) ||
                   (key == Key.O) ||
                   (key == Key.P) ||
                   (key == Key.Q) ||
                   (key == Key.R) ||
                   (key == Key.S) ||
                   (key == Key.T) ||
                   (key == Key.U) ||
                   (key == Key.V) ||
                   (key == Key.W) ||
                   (key == Key.X) ||
                   (key == Key.Y) ||
                   (key == Key.Z);
        }

        /// <summary>
        /// Back is the Backspace key.
        /// </summary>
        private static bool IsDeleteKey(Key key)
        {
            return (key == Key.Delete) || (key == Key.Back);
        }

        private static bool IsCharacterKey(Key key)
        {
            bool isCharacterKey = true;

            //  No character keys have a key value of 0
            if (key == Key.None) isCharacterKey = false;
            //  Check for Function keys
            if ((key >= Key.F1) && (key <= Key.F9)) isCharacterKey = false;
            //  Special keys that we don't want to appear
            if ((key == Key.Return) || (key == Key.Tab) ||
                (key == Key.CapsLock) || (key == Key.LeftShift) || (key == Key.RightShift) ||
                (key == Key.RightCtrl) || (key == Key.LeftCtrl) || (key == Key.RightAlt) || (key == Key.LeftAlt) ||
                (key == Key.Insert) || (key == Key.Home) || (key == Key.End) || (key == Key.PageUp) ||
                (key == Key.PageDown) || (key == Key.Left) || (key == Key.Right) || (key == Key.Up) ||
                (key == Key.Down) || (key == Key.Escape))
            {
                isCharacterKey = false;
            }

            return isCharacterKey;
        }

        private void RaiseIntervalReachedEvent()
        {
            // With no subscribers nothing happens.
            IntervalReached?.Invoke(this, new EventArgs());
        }

        #endregion

        #region Event Handlers

        private void KeyPressTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the event fire once per quiet period instead of repeating every
            // interval.
            _keyPressTimer.Stop();
            RaiseIntervalReachedEvent();
        }

        #endregion
    }
}
