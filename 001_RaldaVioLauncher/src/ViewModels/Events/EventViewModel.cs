/*
 * Shows a carousel of events. Once the remote config is loaded, it downloads a JSON events list
 * from the URL the config gives and builds one EventItemViewModel and one radio switch button per
 * entry. It then moves to the next event every four seconds. Each switch button's command carries
 * its event index, and showing an event means scrolling the EventsView's horizontal ScrollViewer
 * to that index times the viewport width. The scroll viewer is known only after the Loaded command
 * has run. UnLoad detaches the App events and stops the rotation timer.
 */
namespace RaldaVio.Launcher.ViewModels.Events
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using RaldaVio.Backend.Launcher.Events;
    using RaldaVio.Launcher.Models;
    using RaldaVio.Launcher.ViewModels.Pages;
    using RaldaVio.Launcher.ViewModels.Pages.Events;
    using Newtonsoft.Json;
    using RaldaVio.Launcher.Views.MainPage;
    using WindowState = System.Windows.WindowState;

    public class EventViewModel : ViewModelBase
    {
        private ObservableCollection<EventItemViewModel>       _events;
        private ObservableCollection<RadioButton>              _eventsSwitchBtn;
        /// <summary>
        /// Blocks a second download while one is running. It is cleared only after a list has been
        /// shown; it stays set after an error, a parse failure or an empty list, so later config
        /// loads start nothing.
        /// </summary>
        private bool                                           _isStartLoad;
        private ScrollViewer                                   _scrollContentEvents;
        /// <summary>
        /// Index of the shown event, shared by the switch command, the timer tick and the
        /// window-state handler.
        /// </summary>
        private int                                            _currentEvent;
        private DispatcherTimer                                _switchEventTimer;

        /// <summary>
        /// default constructor
        /// </summary>
        public EventViewModel()
        {
            // If the config arrived before this view model was built, the load starts at once;
            // otherwise the OnRemoteConfigLoaded handler starts it.
            App.OnRemoteConfigLoaded                       += RemoteConfigLoaded;
            if (App.IsLoadedConfig)
            RemoteConfigLoaded();
            Events                                         = new ObservableCollection<EventItemViewModel>();
            EventsSwitchBtn                                 = new ObservableCollection<RadioButton>();
            _currentEvent                                  = 0;
            App.OnWindowStateChanged += WindowStateChanged;
        }
        /// <summary>
        /// Detaching from the static App events matters because those delegates would otherwise
        /// keep this instance reacting after unload; the timer exists only if a list was shown,
        /// hence the null check.
        /// </summary>
        public override void UnLoad()
        {
            base.UnLoad();
            App.OnRemoteConfigLoaded -= RemoteConfigLoaded;
            App.OnWindowStateChanged -= WindowStateChanged;
            _switchEventTimer?.Stop();
        }

        ///<summary>
        /// List of events items
        ///</summary>
        public ObservableCollection<EventItemViewModel> Events
        {
            get => _events;
            set
            {
                if (object.Equals(Events, value)) return;
                _events = value;
                // GetSwitchButton is raised as well because it takes its CommandParameter from
                // Events.Count.
                OnPropertyChanged(nameof(GetSwitchButton));
                OnPropertyChanged();
            }
        }

        ///<summary>
        /// List of switch button
        ///</summary>
        public ObservableCollection<RadioButton> EventsSwitchBtn
        {
            get => _eventsSwitchBtn;
            set
            {
                if (object.Equals(EventsSwitchBtn, value)) return;
                _eventsSwitchBtn = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Get RadioButton Control
        /// </summary>
        private RadioButton GetSwitchButton
        {
            get
            {
               // CommandParameter is Events.Count when the button is created. AddEvent creates the
               // button before adding its event, so the count equals that event's index: the first
               // button gets 0, the second gets 1.
               return new RadioButton
                {
                    Style = (Style)Application.Current.Resources["SwitchEventView"],
                    GroupName = "EventsGroup",
                    Command = SwitchEvent,
                    CommandParameter = Events.Count,
                };
            }
        }


        public ICommand Loaded
        {
            get
            {
                // The parameter must be the EventsView itself, or the cast throws; its EventScroll
                // is kept so that later switches can scroll it.
                return new RelayCommand(res =>
                {
                    _scrollContentEvents = ((EventsView)res).EventScroll;
                });
            }
        }
        public ICommand SwitchEvent
        {
            get
            {
                return new RelayCommand(res =>
                {
                    // The index is stored even before Loaded has run, but then the scroll is
                    // skipped. With an ActualWidth of 800, index 2 scrolls to offset 1600.
                    _currentEvent = (int)res;
                    _scrollContentEvents?.ScrollToHorizontalOffset(_currentEvent * _scrollContentEvents.ActualWidth);
                });
            }
        }
     
        /// <summary>
        /// Starts loading the events once the config has loaded
        /// </summary>
        private void RemoteConfigLoaded()
        {
            // A null config or an empty URL loads nothing, because LoadEvents returns on either.
            LoadEvents(App.Config?.GetEventsListFileUrl());

        }

        /// <summary>
        /// Loads the events list asynchronously
        /// </summary>
        /// <param name="eventsListFileUrl"></param>
        private void LoadEvents(string eventsListFileUrl)
        {
            if (_isStartLoad) return;
            if (String.IsNullOrEmpty(eventsListFileUrl)) return;
            _isStartLoad = true;
            // The download runs asynchronously, and EventsListDownloadComplete handles its result.
            WebClient client = new WebClient();
            client.DownloadStringCompleted += EventsListDownloadComplete;
            client.Credentials = new NetworkCredential("anonymous", "none");
            client.DownloadStringAsync(new Uri(eventsListFileUrl));


        }
        /// <summary>
        /// The events list has loaded: starts showing the events
        /// </summary>
        private void EventsListDownloadComplete(object sender, DownloadStringCompletedEventArgs e)
        {
            // A network error, a null body and malformed JSON all end the load silently, with
            // _isStartLoad left set.
            if (e.Error != null) return;
            if (e.Result == null) return;
            EventsList eventsList;
            try
            {
                eventsList = JsonConvert.DeserializeObject<EventsList>(e.Result);
            }
            catch (JsonException)
            {
                return;
            }
            if (eventsList == null || eventsList.IsEmpty == true)
            {
                _isStartLoad = true;
                return;
            }

            foreach (EventsItem item in eventsList.Events)
            {
                AddEvent(item.PageUrl, item.ImageUrl);
            }

            // Checks the first button so the indicator matches the starting index 0 before
            // rotation begins.
            EventsSwitchBtn[0].IsChecked = true;
            _switchEventTimer = new DispatcherTimer();
            _switchEventTimer.Tick += SwitchEventTick;
            _switchEventTimer.Interval = TimeSpan.FromSeconds(4);
            _switchEventTimer.Start();
            _isStartLoad = false;
        }

        /// <summary>
        /// Creates an event and adds its button to the switch buttons
        /// </summary>
        public void AddEvent(string url, string fileUrl)
        {
            // The button must be created before its event is added; this order makes its
            // CommandParameter equal the new event's index.
            EventsSwitchBtn.Add(GetSwitchButton);
            Events.Add(new EventItemViewModel(url, fileUrl));
        }

        /// <summary>
        /// Switches the events in turn
        /// </summary>
        private void SwitchEventTick(object sender, EventArgs e)
        {
            // Wraps from the last event to the first: with three buttons, index 2 becomes -1 and
            // then 0.
            if (_currentEvent == EventsSwitchBtn.Count - 1)
                _currentEvent = -1;
            _currentEvent++;
            // Runs the same command a click would, then checks the button, because executing the
            // command does not change the radio selection.
            EventsSwitchBtn[_currentEvent].Command.Execute(_currentEvent);
            EventsSwitchBtn[_currentEvent].IsChecked = true;
        }
        private void WindowStateChanged(WindowState state)
        {
            // Only maximizing realigns the view; the offset is recomputed from the new ActualWidth
            // for the current index.
            if (state != WindowState.Maximized) return;
            _scrollContentEvents?.ScrollToHorizontalOffset(_currentEvent * _scrollContentEvents.ActualWidth);
        }
    }
}
