/*
 * Presents the shared message-center state to a second window by delegating nearly every read,
 * write and command to one docked view model given at construction. Setters write straight
 * through, so both windows share one set of logs, filters and sorting. Change notifications flow
 * back: the constructor subscribes to the docked model's PropertyChanged and re-raises each event
 * from this object. Only ColumnWidths is stored locally, so column layout can differ per window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ViewModels.MessageCenter
{
    /// <summary>
    /// A view model for the standalone floating message center window.
    /// Wraps the docked <see cref="IMessageCenterViewModel"/> and exposes the
    /// same public surface so the existing data template bindings keep working.
    /// </summary>
    public sealed class FloatingMessageCenterViewModel : IFloatingMessageCenterViewModel, IMessageCenterViewModel, INotifyPropertyChanged, IDisposable
    {
        private readonly IMessageCenterViewModel _docked;
        private List<double> _columnWidths;

        private readonly bool disposedValue;

        public FloatingMessageCenterViewModel(IMessageCenterViewModel docked)
        {
            _docked = docked;
            // This subscription keeps bindings current, and the docked model holds a reference to
            // this object until Dispose removes the handler.
            _docked.PropertyChanged += PropertyChangedProxy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<EventLogMessage> Logs => _docked.Logs;

        public IExportLocalLogsViewModel ExportLogsVM => _docked.ExportLogsVM;

        public int MessageCounter => _docked.MessageCounter;

        public bool IsFloating => _docked.IsFloating;

        public EventLogLevel? HighestMessageLevel => _docked.HighestMessageLevel;

        /// <summary>
        /// These setters raise no event themselves; any notification the docked model raises for
        /// the change reaches listeners here through PropertyChangedProxy.
        /// </summary>
        public bool IsFiltering
        {
            get => _docked.IsFiltering;
            set => _docked.IsFiltering = value;
        }

        public string DeviceFilter
        {
            get => _docked.DeviceFilter;
            set => _docked.DeviceFilter = value;
        }

        public string LevelFilter
        {
            get => _docked.LevelFilter;
            set => _docked.LevelFilter = value;
        }

        public string MessageFilter
        {
            get => _docked.MessageFilter;
            set => _docked.MessageFilter = value;
        }

        public int SortingIndex
        {
            get => _docked.SortingIndex;
            set => _docked.SortingIndex = value;
        }

        public ListSortDirection SortingDirection
        {
            get => _docked.SortingDirection;
            set => _docked.SortingDirection = value;
        }

        public List<double> ColumnWidths
        {
            get => _columnWidths;
            set
            {
                // Reference comparison: assigning the same list instance does nothing, while a new
                // list with identical values still raises a notification.
                if (value == _columnWidths)
                {
                    return;
                }

                _columnWidths = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ColumnWidths)));
            }
        }

        public IRelayCommand<object> MessageClickedCommand => _docked.MessageClickedCommand;

        public IRelayCommand CloseCommand => _docked.CloseCommand;

        public IRelayCommand FloatCommand => _docked.FloatCommand;

        public IRelayCommand ResetCounterCommand => _docked.ResetCounterCommand;

        public IAsyncRelayCommand<string> ClearLogsCommand => _docked.ClearLogsCommand;

        private void PropertyChangedProxy(object sender, PropertyChangedEventArgs e)
        {
            // Sends this object as sender but reuses the original args, so property names match
            // this object's same-named members.
            PropertyChanged?.Invoke(this, e);
        }

        public void Dispose()
        {
            if (disposedValue)
            {
                return;
            }

            // Without this, the docked model would keep calling into this object and keep it
            // reachable.
            _docked.PropertyChanged -= PropertyChangedProxy;
        }
    }
}
