/*
 * Holds the progress-bar state that a view binds to: a title, a build version, a value and a
 * minimum and maximum. Each property raises a change notification only when its value actually
 * changes. The public methods can be called from any thread. They queue their property writes on
 * the application dispatcher without waiting, so the writes apply later, in the order they were
 * posted. If there is no current Application or dispatcher, the update does not happen. Once patch
 * notes load, BuildVersion is replaced with App.GlobalVersion.
 */
using System;
using System.Windows;
using System.Windows.Input;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.Patch;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.ViewModels.Pages;

namespace RaldaVio.Launcher.ViewModels
{
    /// <inheritdoc />
    /// <summary>
    /// Launcher status information.
    /// </summary>
    public class LauncherStatusViewModel : ViewModelBase
    {
        private string _progressTitle;
        private string _version;
        private double _value;
        private double _maximum;
        private double _minimum;
        
        public string ProgressTitle
        {
            get => _progressTitle;
            set
            {
                // The ordinal comparison means only an exact character match, including null
                // against null, suppresses the notification.
                if (string.Equals(_progressTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                _progressTitle = value;

                OnPropertyChanged(nameof(ProgressTitle));
            }
        }

        public string BuildVersion
        {
            get => _version;
            set
            {
                if (string.Equals(_version, value, StringComparison.Ordinal))
                {
                    return;
                }

                _version = value;

                OnPropertyChanged(nameof(BuildVersion));
            }
        }

        public double ProgressValue
        {
            get => _value;
            set
            {
                // This is exact double equality, so writing the same value again raises no
                // notification.
                if (_value == value) return;

                _value = value;

                OnPropertyChanged(nameof(ProgressValue));
            }
        }

        public double Maximum
        {
            get => _maximum;
            set
            {
                if (_maximum == value)
                {
                    return;
                }

                _maximum = value;

                OnPropertyChanged(nameof(Maximum));
            }
        }

        public double Minimum
        {
            get => _minimum;
            set
            {
                if (_minimum == value)
                {
                    return;
                }

                _minimum = value;

                OnPropertyChanged(nameof(Minimum));
            }
        }

        public ICommand OpenPatchNotes
        {
            get
            {
                // Each read builds a new command, and nothing happens when no main window instance
                // exists.
                return new RelayCommand(res =>
                {
                    MainWindowViewModel.Instance?.ShowPopUp(PopUpType.PATCH_NOTES);
                });
            }
        }

        public LauncherStatusViewModel()
        {
            App.OnPatchNotesLoaded += PatchNotesLoaded;
            
            // These initial values are written directly on the constructing thread, not through
            // the dispatcher, so they are in place before any binding reads them.
            ProgressValue = 100;
            ProgressTitle = "READY TO LOGIN";
            BuildVersion = "0.0.0.0";
        }

        public void UpdateStatus(LauncherStatusType statusType, string detail = "")
        {
            switch (statusType)
            {
                // NONE shows the same title as the ready-to-login state.
                case LauncherStatusType.NONE:
                case LauncherStatusType.READY_TO_LOG_IN:
                    SetTitle("READY TO LOGIN");
                    break;
                case LauncherStatusType.CLIENT_IS_RUN:
                    // With an empty detail the title stays unchanged, but the bar is still reset
                    // below.
                    if (!string.IsNullOrEmpty(detail))
                    {
                        SetTitle(detail + " CLIENT IS RUNNING");
                    }
                    break;
                case LauncherStatusType.READY_TO_LAUNCH:
                    SetTitle("READY TO LAUNCH");
                    break;
                case LauncherStatusType.READY_TO_INSTALL:
                    SetTitle("READY TO INSTALL");
                    break;
                default:
                    break;
            }
            
            // Every status, including unmatched ones, ends with a full bar. SetMinMax first queues
            // a reset of the value to 0, and then the value is set to 100.
            SetMinMax(0, 100);
            
            SetProgressValue(100);
        }

        public void SetTitle(string title)
        {
            // BeginInvoke returns at once, and the title changes only when the UI thread reaches
            // this item in its queue.
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                ProgressTitle = title;
            }));
        }

        public void SetMinMax(int min, int max)
        {
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                Minimum = min;
                Maximum = max;
                // The value resets to the minimum only when it is positive, otherwise to 0. For
                // example, min 5 gives 5, while min -10 gives 0.
                ProgressValue = (min > 0) ? min : 0;
            }));
        }

        public void SetProgressValue(int value)
        {
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                ProgressValue = value;
            }));
        }

        public void IncreaseValue(int increaseValue = 1)
        {
            Application.Current?.Dispatcher?.BeginInvoke(new Action(() =>
            {
                // Only the value before the step is checked, so one step can pass Maximum: value
                // 99, max 100 and increase 5 give 104.
                if (ProgressValue < Maximum)
                {
                    ProgressValue += increaseValue;
                }
            }));
        }

        private void PatchNotesLoaded()
        {
            // The BuildVersion setter notifies only when this version differs from the current
            // one.
            BuildVersion = App.GlobalVersion;
        }
    }
}
