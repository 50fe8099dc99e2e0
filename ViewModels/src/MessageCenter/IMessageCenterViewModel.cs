/*
 * Message center contract: an observable list of log messages with a counter and the highest
 * message level, sorting and text filters by level, device and message, and commands to reset the
 * counter, close, float, react to a clicked message and clear the logs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ViewModels.MessageCenter;

public interface IMessageCenterViewModel : INotifyPropertyChanged
{
   IExportLocalLogsViewModel ExportLogsVM { get; }
   List<double> ColumnWidths { get; set; }
   ObservableCollection<EventLogMessage> Logs { get; }
   EventLogLevel? HighestMessageLevel { get; }
   int MessageCounter { get; }
   bool IsFloating { get; }

   int SortingIndex { get; set; }
   ListSortDirection SortingDirection { get; set; }
   bool IsFiltering { get; set; }
   string LevelFilter { get; set; }
   string DeviceFilter { get; set; }
   string MessageFilter { get; set; }

   IRelayCommand ResetCounterCommand { get; }
   IRelayCommand CloseCommand { get; }
   IRelayCommand FloatCommand { get; }
   IRelayCommand<object?> MessageClickedCommand { get; }
   IAsyncRelayCommand<string?> ClearLogsCommand { get; }
}
