/*
 * Fills a debug view model with sample data and keeps one root tree node in step with two live
 * collections: app devices and stream connections. Both CollectionChanged handlers run their work
 * through the dispatcher. On Add they append wrapped nodes, on Remove they find and drop the
 * matching node, and on Reset they clear the root. Both handlers write to the same root's
 * Children, so a Reset from either source also removes nodes that came from the other.
 * ObservedConnection wraps one stream connection for display, and ToString renders the Dates
 * groups as text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Controller;
using Model.Counters;
using Model.FeatureFlags;
using Model.Logging;
using Model.MessageCenter;
using Model.StreamConnections;
using Model.SystemId;
using Model.Utils;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.DialogsAndWindows;

public partial class DebugWindowViewModel : ObservableObject, IDebugWindowViewModel
{
    public DebugWindowViewModel(
        IDispatcherService dispatcherService,
        IDevicesService appDevicesService,
        IControllerService controllerService,
        IFilteredDevicesService devicesService,
        IFilePickerDialogService filePickerDialogService,
        INavigliDialogService navigliDialogService,
        IMessageCenterService messageCenterService,
        IAppSettingsService appSettings,
        IPendingOperationService pendingOperationService,
        IGenericDialogService<IAppUpdateDialogViewModel, object?, AppUpdateDialogResponse?> appUpdateDialogService,
        IGenericDialogService<IEntityModelPickerDialogViewModel> modelPickerDialogService,
        IDifferentClockDomainsDialogService clockDomainsDialogService,
        ITeachingTipsService teachingTipsService,
        IProcessLaunchService processLaunchService,
        ILocalLogsService localLogsService,
        IAppTabErrorsNotificationService notificationService,
        IErrorCountersService errorCountersService,
        IDeviceSystemService deviceSystemService,
        IFeatureFlagsService featureFlagsService,
        INativeSystemFunctionsService deviceNativeFunctionsService,
        IAppThemeService appThemeService,
        IStreamConnectionsService streamConnectionsService)
    {
        // The root node is created before any handler is subscribed, because both handlers
        // dereference SelectedItem with the null-forgiving operator.
        SelectedItem = new(dispatcherService, "Root", null);

        var list = new ObservableCollection<ChocoPiece>();
        // The list is filled completely before it is assigned, so Items is set once with all 10000
        // entries, each with IsChecked left null.
        for (var i = 0; i < 10000; i++)
            list.Add(new());
        Items = list;

        SelectedItems = new();

        // This seeds the tree with the devices present now, and the subscription further down
        // tracks later changes.
        foreach (var dev in  appDevicesService.Devices
                                              .Select(device => new ObservableDevice(device)))
        {
            SelectedItem.Children.Add(new(dispatcherService, dev));
        }

        void onDevicesChanged(object? updateObj, NotifyCollectionChangedEventArgs args)
        {
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                // Tree changes are made inside dispatcherService.Invoke, whatever thread raised
                // the collection event.
                dispatcherService.Invoke(() =>
                {
                    foreach (var newDevPre in args.NewItems!.Cast<IDevice>())
                    {
                        var newDev = new ObservableDevice(newDevPre);
                        SelectedItem!.Children.Add(new(dispatcherService,newDev));
                    }
                });
            }

            if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                dispatcherService.Invoke(() =>
                {
                    // This Where query is deferred, so each First below re-reads Children and sees
                    // nodes removed in earlier iterations.
                    var devicesInCurrentView = SelectedItem!.Children
                                                     .Where(x => x.Device != null);


                    // OldItems is cast to IDevice and wrapped, as the Add branch does with
                    // NewItems.
                    foreach (var removedDevice in args.OldItems!.Cast<IDevice>().Select(device => new ObservableDevice(device)))
                    {
                        // The match uses EntityId because each removed device is freshly wrapped
                        // and is never the same object as the node's Device. First throws
                        // InvalidOperationException if no node carries that id.
                        var treeNode = devicesInCurrentView
                           .First(x => x.Device!.EntityId == removedDevice!.EntityId);

                        SelectedItem.Children.Remove(treeNode);
                    }
                });
            }

            // Clear removes every child of the root, including connection nodes added by the other
            // handler.
            if (args.Action == NotifyCollectionChangedAction.Reset)
            {
                dispatcherService.Invoke(() =>
                {
                    SelectedItem!.Children.Clear();
                });
            }
        }

        appDevicesService.Devices.CollectionChanged += onDevicesChanged;


        Events.AddRange([
            new() { Text = "Event 1" }, 
            new() { Text = "Event 2" }, 
            new() { Text = "Event 3" } 
        ]);

        // The local function captures i2 and increments it after each group. The 1000 groups from
        // Enumerable.Range are therefore named "Group 0" through "Group 999", independent of the
        // range values.
        int i2 = 0;

        PeopleGroup GenPeopleGroup()
        {
            var pg = new PeopleGroup
                     {
                         GroupName = $"Group {i2}"
                     };
            var random = new Random();
            // random.Next(0, 100) is drawn again on every loop test, not once per group. With
            // draws 50, 3, 1 the tests pass at i1 = 0 and 1 and fail at 2, giving two people. Age
            // uses an exclusive upper bound of 101, so it ranges over 0 to 100.
            for (int i1 = 0; i1 < random.Next(0, 100); i1++)
            {
                var person = new NonMilanPerson
                             {
                                 FirstName = $"Person {i1}",
                                 Age = random.Next(0, 101)
                             };
                pg.Children.Add(person);
            }
            i2++;
            return pg;
        }

        PeopleList.AddRange(Enumerable.Range(1, 1000).Select(i => GenPeopleGroup()));

        foreach (var peopleGroup in PeopleList)
        {
            peopleGroup.Stupid = true;
        }

        ErrorCounters = errorCountersService.Counters;

        // This handler mirrors onDevicesChanged for OnlineStreamConnection items. It uses the same
        // root and the same dispatcher marshalling.
        void onStreamConnectionsChanged(object? updateObj, NotifyCollectionChangedEventArgs args)
        {
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                dispatcherService.Invoke(() =>
                {
                    foreach (var newConn in args.NewItems!.Cast<OnlineStreamConnection>())
                    {
                        SelectedItem!.Children.Add(new(dispatcherService,
                                                       newConn));
                    }
                });
            }

            if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                dispatcherService.Invoke(() =>
                {
                    var oldConnsInCurrentList = SelectedItem!.Children
                                                             .Where(x => x.Connection != null);

                    foreach (var removedConnection in args.OldItems!.Cast<OnlineStreamConnection>())
                    {
                        // Connection nodes are matched with Equals against the raw connection, and
                        // the deferred query is re-read for each removal. First throws if no node
                        // matches.
                        var item = oldConnsInCurrentList
                           .First(x => x.Connection!.Equals(removedConnection));
                        SelectedItem.Children.Remove(item);
                    }
                });
            }

            if (args.Action == NotifyCollectionChangedAction.Reset)
            {
                dispatcherService.Invoke(() =>
                {
                    SelectedItem!.Children.Clear();
                });
            }
        }

        streamConnectionsService.StreamConnections.CollectionChanged += onStreamConnectionsChanged;
    }

    /// <summary>
    /// Kind and ConnectionPath are captured once in the constructor. The other properties read the
    /// wrapped connection on every access.
    /// </summary>
    public class ObservedConnection : INotifyPropertyChanged
    {
        public ObservedConnection(OnlineStreamConnection connection)
        {
            Connection = connection;
            Kind = connection.Core.StreamType.ToString();
            ConnectionPath = connection.Stream.ConnectionInfo.PathFromSource;

            connection.NotifyPropertyChanged += (_, args) =>
            {
                // Only changes to the listed traffic and interface properties pass this filter,
                // and all other change batches are ignored.
                if (!args.ChangedProperties.Any(details => details.PropertyName is
                                                               nameof(Connection.SendMbps) or
                                                               nameof(Connection.ReceiveMbps) or
                                                               nameof(Connection.TotalMBytesSent) or
                                                               nameof(Connection.TotalMBytesReceived) or
                                                               nameof(Connection.InflightSendBytes) or
                                                               nameof(Connection.InflightReceiveBytes) or
                                                               nameof(Connection.AvbInterface)))
                {
                    return;
                }

                // A single notification is raised under the name ConnectionName, whichever listed
                // property changed.
                PropertyChanged?.Invoke(this, new(nameof(ConnectionName)));
            };
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        

        public OnlineStreamConnection Connection { get; }

        public uint AvbInterface
            => Connection.AvbInterface;  
        public double ReceiveMbps
            => Connection.ReceiveMbps;
        public double SendMbps
            => Connection.SendMbps;
        public long InflightReceiveBytes
            => Connection.InflightReceiveBytes;
        public long InflightSendBytes
            => Connection.InflightSendBytes;
        
        public string ConnectionName
            => Connection.Listener.Name + " <-> " + Connection.Talker.Name;

        public string ConnectionPath { get; }

        public string Kind { get; }

        public bool IsSecured
            => Connection.Core.Connection.IsSecured;

        /// <summary>
        /// Two wrappers are equal when their Connection references compare equal with ==. Anything
        /// that is not an ObservedConnection, including null, is unequal.
        /// </summary>
        public override bool Equals(object? obj)
        {
            var objConv = obj as ObservedConnection;
            if (objConv == null) return false;
            return objConv.Connection == Connection;
        }

        /// <summary>
        /// The hash is taken from the wrapped connection, so wrappers that Equals treats as equal
        /// hash alike as long as the connection's == and GetHashCode agree.
        /// </summary>
        public override int GetHashCode()
        {
            return Connection.GetHashCode();
        }
    }

    public partial class ChocoPiece : ObservableObject
    {
        [ObservableProperty]
        private bool? _isChecked;
    }


    public partial class DebugDnDEvent : ObservableObject
    {
        private string text;

        /// <summary>
        /// Text is a plain property with no change notification, unlike the two generated
        /// properties below it.
        /// </summary>
        public string Text
        {
            get => text;
            set => text = value;
        }

        [ObservableProperty]
        private DebugDnDDate? _assignedDate;
        [ObservableProperty]
        private bool _isAffectedByDrop;
    }

    /// <summary>
    /// The primary-constructor parameter date serves as the backing storage, so the Date setter
    /// changes the value that ToString prints.
    /// </summary>
    public class DebugDnDDate(int date)
    {
        public int Date { 
            get => date; 
            set => date = value; 
        }

        public override string ToString()
        {
            return Date.ToString();
        }
    }

    /// <summary>
    /// Each entry of Dates is written as "(key [text], [text]) ". For key 5 with events A and B,
    /// the builder holds "(5 [A], [B], ", the trailing ", " is cut, and ") " is appended. If Dates
    /// is empty, the result is "XX: ".
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new();
        sb.Append("XX: ");
        foreach (var dnDDate in Dates)
        {
            sb.Append($"({dnDDate.Key} ");
            foreach (var dnDEvent in dnDDate.Value)
            {
                sb.Append($"[{dnDEvent.Text}], ");
            }

            // The last two characters are removed unconditionally. For an entry with no events
            // this cuts into "(key ", so key 12 becomes "(1) ".
            var len = sb.Length;
            sb.Remove(len - 2, 2);
            sb.Append(") ");
        }

        return sb.ToString();
    }
}
