/*
 * Drives an alert popup. ShowPopUp fills in the message and a colour scheme picked from the
 * message level, then starts a countdown that hides the popup when it runs out. A DispatcherTimer
 * ticks every 100 ms, takes 100 ms off a 3000 ms budget and mirrors the remainder in
 * ProgressValue, which feeds a progress bar scaled 0 to MaxProgressValue. Hovering stops the
 * countdown and refills it; leaving restarts it from the full value. Colours and the icon path are
 * set through notifying properties, so the view updates as each one changes.
 */
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.AlertMessage;
using RaldaVio.Launcher.Models.PopUp;
using System;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace RaldaVio.Launcher.ViewModels.PopUp
{
    public class AlertMessageViewModel : PopUpBase
    {
        #region delegates
        #endregion

        #region events
        #endregion

        #region variables
        private bool _isMouseOver;

        private string _message;

        private string _iconURL;
        private Color _bgColor;
        private Color _timerColor;
        private Color _borderColor;
        private Color _textColor;

        private bool _isNeedTimer = false;
        private double _progressValue = 0d;

        private const double MAX_TIMER_MILLISECONDS = 3000D;
        /// <summary>
        /// Full countdown length. _timerValue is reset to this on show, on hover and on expiry.
        /// </summary>
        private TimeSpan _timerDuration = TimeSpan.FromMilliseconds(MAX_TIMER_MILLISECONDS);
        private TimeSpan _timerValue;
        /// <summary>
        /// Created once in the constructor and reused for every show. DispatcherTimer raises Tick
        /// on the dispatcher of the thread that created it, so the property changes made in the
        /// handler stay on that thread.
        /// </summary>
        private DispatcherTimer _timer;
        #endregion

        #region constructors
        public AlertMessageViewModel() : base()
        {
            // These defaults match the LOG scheme in SetColorBg, except TimerColor, which keeps
            // its default value until a message is shown.
            Message = "Alert Message Designer";
            // Resource path of the form "/<app name>;component/...", resolved inside that
            // assembly.
            IconURL = "/" + App.GetAppName + ";component/Images/AlertIcons/Icons_Info.png";
            BackgroundColor = Color.FromRgb(204, 232, 244);
            TextColor = Color.FromRgb(73, 131, 169);
            BorderColor = Color.FromRgb(161, 191, 199);

            IsMouseOver = false;

            ProgressValue = MaxProgressValue;
            _timerValue = _timerDuration;
            _timer = new DispatcherTimer();
            _timer.Tick += new EventHandler(_timer_Tick);
            // Only the interval is set here. The timer starts in ShowPopUp or PointerExit.
            _timer.Interval = TimeSpan.FromMilliseconds(100);
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            // Example: after 30 ticks, 3000 − 30 × 100 = 0 ms, so the popup hides about three
            // seconds after it starts counting.
            _timerValue -= TimeSpan.FromMilliseconds(100);
            ProgressValue = _timerValue.TotalMilliseconds;

            // The <= test also catches the exact-zero step.
            if (_timerValue.TotalMilliseconds <= 0d)
            {
                (sender as DispatcherTimer)?.Stop();
                // The remaining time is refilled before Hide, so the next show starts from a full
                // 3000 ms.
                _timerValue = _timerDuration;
                ProgressValue = 0d;
                Hide();
            }
        }
        #endregion

        #region properties
        public bool IsMouseOver
        {
            get => _isMouseOver;
            set
            {
                if (_isMouseOver == value)
                {
                    return;
                }
                _isMouseOver = value;
                OnPropertyChanged(nameof(IsMouseOver));
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                if (string.Equals(this._message, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._message = value;
                OnPropertyChanged(nameof(Message));
            }
        }
        public string IconURL
        {
            get => _iconURL;
            set
            {
                if (string.Equals(this._iconURL, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._iconURL = value;
                OnPropertyChanged(nameof(IconURL));
            }
        }

        public Color BackgroundColor
        {
            get => _bgColor;
            set
            {
                if (Color.Equals(this._bgColor, value))
                {
                    return;
                }
                this._bgColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        public Color TimerColor
        {
            get => _timerColor;
            set
            {
                if (Color.Equals(this._timerColor, value))
                {
                    return;
                }
                this._timerColor = value;
                OnPropertyChanged(nameof(TimerColor));
            }
        }

        public Color BorderColor
        {
            get => _borderColor;
            set
            {
                if (Color.Equals(this._borderColor, value))
                {
                    return;
                }
                this._borderColor = value;
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        public Color TextColor
        {
            get => _textColor;
            set
            {
                if (Color.Equals(this._textColor, value))
                {
                    return;
                }
                this._textColor = value;
                OnPropertyChanged(nameof(TextColor));
            }
        }

        public bool IsNeedTimer
        {
            get => _isNeedTimer;
            set
            {
                if (_isNeedTimer == value)
                    return;

                _isNeedTimer = value;
                OnPropertyChanged(nameof(IsNeedTimer));
            }
        }

        public double ProgressValue
        {
            get => _progressValue;
            set
            {
                // An exact comparison works here because every value set is 0, 3000 or a whole
                // number of 100 ms steps.
                if (_progressValue == value)
                    return;

                _progressValue = value;
                OnPropertyChanged(nameof(ProgressValue));
            }
        }

        /// <summary>
        /// Fixed at 3000, the full countdown in milliseconds, so the bar's scale equals the time
        /// left.
        /// </summary>
        public double MaxProgressValue
        {
            get => MAX_TIMER_MILLISECONDS;
        }

        /// <summary>
        /// Restarts counting from the value PointerEnter refilled, giving a full 3000 ms after the
        /// pointer leaves. It is ignored while the popup is closed, so leaving a hidden popup
        /// cannot start the timer.
        /// </summary>
        public ICommand PointerExit
        {
            get
            {
                return new RelayCommand((res) =>
                {
                    IsMouseOver = false;
                    if (!IsOpenView)
                    {
                        return;
                    }

                    _timer?.Start();
                });
            }
        }

        public ICommand PointerEnter
        {
            get
            {
                return new RelayCommand((res) =>
                {
                    IsMouseOver = true;
                    if (!IsOpenView)
                    {
                        return;
                    }

                    // Stop and refill together, so the alert never hides while hovered and gets
                    // the full time again afterwards.
                    _timer?.Stop();
                    ProgressValue = MaxProgressValue;
                    _timerValue = _timerDuration;
                });
            }
        }
        #endregion

        #region methods
        public override void ShowPopUp(object args = null)
        {
            base.ShowPopUp(args);

            if (args == null)
            {
                // Without args, a default info message is shown and no countdown starts, so the
                // popup stays until something else hides it.
                ShowMessage(new AlertMessageArgs("Info", MessageLevelType.LOG));
            }
            else
            {
                // Any non-null args must be AlertMessageArgs; any other type makes this cast
                // throw.
                ShowMessage((AlertMessageArgs)args);
                // The timer starts before the reset, but both happen before the first tick 100 ms
                // later, so the countdown still begins at 3000.
                _timer?.Start();
                ProgressValue = MaxProgressValue;
                _timerValue = _timerDuration;
            }
        }

        public void ShowMessage(AlertMessageArgs args)
        {
            SetColorBg(args.MessageType);
            Message = args.Message;
        }

        /// <summary>
        /// Sets the icon, background, text, border and timer colours for the level. A level not
        /// listed keeps the previous scheme while the new message text still shows.
        /// </summary>
        private void SetColorBg(MessageLevelType levelMessage)
        {
            switch (levelMessage)
            {
                case MessageLevelType.LOG:
                    {
                        IconURL = "/" + App.GetAppName + ";component/Images/AlertIcons/Icons_Info.png";
                        BackgroundColor = Color.FromRgb(204, 232, 244);
                        TextColor = Color.FromRgb(73, 131, 169);
                        BorderColor = Color.FromRgb(161, 191, 199);
                        TimerColor = Color.FromRgb(164, 195, 211);
                        break;
                    }
                case MessageLevelType.EXCEPTION:
                    {
                        IconURL = "/" + App.GetAppName + ";component/Images/AlertIcons/Icons_Warning.png";
                        BackgroundColor = Color.FromRgb(248, 243, 214);
                        TextColor = Color.FromRgb(145, 109, 47);
                        BorderColor = Color.FromRgb(211, 205, 183);
                        TimerColor = Color.FromRgb(209, 204, 172);
                        break;
                    }
                case MessageLevelType.ERROR:
                    {
                        IconURL = "/" + App.GetAppName + ";component/Images/AlertIcons/Icons_Error.png";
                        BackgroundColor = Color.FromRgb(235, 200, 194);
                        TextColor = Color.FromRgb(141, 41, 43);
                        BorderColor = Color.FromRgb(178, 143, 141);
                        TimerColor = Color.FromRgb(186, 148, 145);
                        break;
                    }
                case MessageLevelType.SUCCESS:
                    {
                        IconURL = "/" + App.GetAppName + ";component/Images/AlertIcons/Icons_Success.png";
                        BackgroundColor = Color.FromRgb(222, 242, 214);
                        TextColor = Color.FromRgb(75, 95, 67);
                        BorderColor = Color.FromRgb(185, 200, 179);
                        TimerColor = Color.FromRgb(168, 188, 160);
                        break;
                    }
            }
        }
        #endregion
    }
}
