/*
 * Keeps the user's named device selection groups in an observable list that is loaded from and
 * written back to app settings. Creating or removing a group updates the list, reports the group
 * size to analytics and saves the whole list. A subscription to online devices for the current
 * system keeps each group's missing-device count current, with updates applied on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Immutable;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using ViewModels.Settings;
using ViewModels.Utils;
using ViewModels.Services.Interfaces;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.Utils;

namespace ViewModels.Services
{
	public class SelectionGroupsService : ISelectionGroupsService
	{
		private readonly IAppSettingsService _settingsService;
		private readonly IDispatcherService _dispatcherService;
		private readonly IAnalyticsService _analyticsService;
		private readonly ObservableCollection<IDeviceSelectionGroup> _selectionGroups;

		public SelectionGroupsService(
			IAppSettingsService settingsService,
			IDispatcherService dispatcherService,
			IAnalyticsService analyticsService,
			IDevicesService devicesService,
			ILocalizationService localizationService)
		{
			_settingsService = settingsService;
			_dispatcherService = dispatcherService;
			_analyticsService = analyticsService;
			// Stored groups are ordered by name and wrapped as DeviceSelectionGroup, the concrete
			// type the device-change handler casts to.
			_selectionGroups = [.. _settingsService.SelectionGroupsSettings.Groups.OrderBy(sg => sg.Name).Select(sg => new DeviceSelectionGroup(sg.Name, sg.SelectedDevices))];

			var devicesCollection = devicesService.CreateFilteredDevicesService(DevicesFilter.OnlineForCurrentSystem);
			devicesCollection.DeviceCollectionChanged += OnlineForCurrentSystemDeviceCollectionChanged;

			// With no stored groups, a default group with no devices is added, which also writes
			// it to settings.
			if(_selectionGroups.Count == 0)
			{
				AddNewGroup(new DeviceSelectionGroup(localizationService.RetrieveLocalizedRawString("Main_DevicesGroup_AllDevicesGroupName"), ImmutableHashSet<DeviceUniqueKey>.Empty));
			}
		}

		public ObservableCollection<IDeviceSelectionGroup> SelectionGroups
		{
			get => _selectionGroups;
		}

		public IDeviceSelectionGroup CreateGroup(string newGroupName, IEnumerable<DeviceUniqueKey> newGroupDevices)
		{
			DeviceSelectionGroup? newGroup = new DeviceSelectionGroup(newGroupName, newGroupDevices.ToArray().ToImmutableHashSet()) ;

			// An existing group holding the same device set is returned instead, so nothing is
			// added, saved or reported.
			var duplicateGroup = _selectionGroups.FirstOrDefault(x => x.Matches(newGroup.SelectedDevices));

			if(duplicateGroup != null)
			{
				return duplicateGroup;
			}

			AddNewGroup(newGroup);
			_analyticsService.ReportSelectionGroupCreated(newGroup.Size);
			return newGroup;
		}

		public void RemoveGroup(IDeviceSelectionGroup devicesGroup)
		{
			// Deletion is reported and settings are saved even when the group was not in the list.
			_selectionGroups.Remove(devicesGroup);

			_analyticsService.ReportSelectionGroupDeleted(devicesGroup.Size);
			SaveGroups();
		}

		private void SaveGroups()
		{
			// The settings object is replaced as a whole, so every save writes all groups.
			_settingsService.SelectionGroupsSettings = new SelectionGroupsSettings
			{
				Groups = _selectionGroups.Select(sg => new SelectionGroupSettingItem { Name = sg.Name, SelectedDevices = sg.SelectedDevices }).ToImmutableList()
			};
		}

		private void OnlineForCurrentSystemDeviceCollectionChanged(object? sender, DeviceCollectionChangedEventArgs e)
		{
			_dispatcherService.EnqueueOnUiThread(() =>
			{
				// Example: a group holding A, B and C while only A and C are online gets a missing
				// count of 1.
				HashSet<DeviceUniqueKey> currentDevicesSet = [.. e.All.Select(d => d.DeviceUniqueKey)];

				foreach(var group in _selectionGroups)
				{
					((DeviceSelectionGroup)group).MissingDevicesCount = group.SelectedDevices.Except(currentDevicesSet).Count;
				}
			});
		}

		private void AddNewGroup(DeviceSelectionGroup newGroup)
		{
			if(_selectionGroups.Count == 0)
			{
				_selectionGroups.Add(newGroup);
				SaveGroups();
				return;
			}

			List<IDeviceSelectionGroup> groups = [.. _selectionGroups, newGroup];
			// Names sort naturally and case-insensitively, so "Group 2" comes before "Group 10".
			groups.Sort((first, second) => NaturalSortStringComparer.CurrentCultureIgnoreCaseComparer.Compare(first.Name, second.Name));
			_selectionGroups.UpdateWith(groups, true);

			SaveGroups();
		}
	}
}
