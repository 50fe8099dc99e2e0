/*
 * Base view model for a dialog that picks an entity model from a swappable source, with generated
 * observable properties and commands whose bodies derived classes supply. Setting DataSource
 * refills Entries and chooses a Selected entry. That change in turn refills Configurations and
 * picks the first one. Derived classes provide the built-in source and the app state service, and
 * refresh command availability through NotifyCommandsCanExecuteChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.EntityModelPicker;
using ViewModels.Utils;
using ViewModels.Services.Interfaces;
using System.Linq;
using DynamicData;

namespace ViewModels.DialogsAndWindows;

public abstract partial class EntityModelPickerDialogViewModelCore : ObservableObject, IEntityModelPickerDialogViewModel
{
    private readonly ObservableCollection<EntityModelEntry> _entries;
    private readonly ObservableCollection<EntityModelConfigEntry> _configurations;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsDefaultSource))]
    private IEntityModelSource _dataSource;
        
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasMultipleConfigurations))]
    private EntityModelEntry _selected;
        
    [ObservableProperty]
    private EntityModelConfigEntry _selectedConfiguration;
        
    [ObservableProperty]
    private int? _selectedCount;
        
    [ObservableProperty]
    private string _deviceName;
        
    [ObservableProperty]
    private int _sortIndex;
        
    [ObservableProperty]
    private ListSortDirection _sortDirection;
        
    [ObservableProperty]
    private bool _isFilterOpened;
        
    [ObservableProperty]
    private string _filterVendor;
        
    [ObservableProperty]
    private string _filterType;
        
    [ObservableProperty]
    private string _startIndex;

    protected EntityModelPickerDialogViewModelCore()
    {
        _entries = [];
        _configurations = [];
    }

    public ObservableCollection<EntityModelEntry> Entries => _entries;

    public ObservableCollection<EntityModelConfigEntry> Configurations => _configurations;

    /// <summary>
    /// Compares by reference against a freshly fetched built-in source, so it holds only when
    /// GetBuiltInSource returns the same instance that was assigned.
    /// </summary>
    public bool IsDefaultSource => DataSource == DefaultSource;

    /// <summary>
    /// The generated Selected setter runs OnSelectedChanged before raising this property's
    /// notification, so listeners see the count of the refilled list.
    /// </summary>
    public bool HasMultipleConfigurations => Configurations.Count > 1;

    /// <summary>
    /// Disables Close while the app reports processing. Derived code must call
    /// NotifyCommandsCanExecuteChanged for the button to update.
    /// </summary>
    private bool CanClose => !AppState.IsProcessing;

    [RelayCommand(CanExecute = nameof(CanClose))]
    protected abstract void Close();
        
    [RelayCommand]
    protected abstract Task SelectSource();
        
    [RelayCommand]
    protected abstract void ResetSource();
        
    protected IEntityModelSource DefaultSource => GetBuiltInSource();

    [RelayCommand]
    protected abstract Task AddSelectedEntityModel();

    public IMainAppStateService AppState => GetMainAppStateService();

    protected abstract IMainAppStateService GetMainAppStateService();

    protected abstract IEntityModelSource? GetBuiltInSource();

    /// <summary>
    /// Shows the built-in source again each time the dialog opens.
    /// </summary>
    public virtual void OnLoaded() => UpdateSource();

    protected abstract void UpdateSource();

    protected abstract void NotifyCommandsCanExecuteChanged();

    protected virtual void OnToggleIsFilterOpenedHotKey(HotKeyCommandArgs? args) { }

    [RelayCommand]
    private void ToggleIsFilterOpenedHotKey(HotKeyCommandArgs? args)
    {
        // The hotkey flips the filter panel only when arguments arrive, but the derived hook runs
        // either way.
        if (args.HasValue)
        {
            IsFilterOpened = !IsFilterOpened;
        }
        OnToggleIsFilterOpenedHotKey(args);
    }

    partial void OnDataSourceChanged(IEntityModelSource value)
    {
        Entries.Clear();
        // A null source leaves Entries empty instead of throwing.
        Entries.AddRange(value?.Entries ?? Array.Empty<EntityModelEntry>());
        // Each new source restarts the count at 1 and clears the start index.
        SelectedCount = 1;
        StartIndex = null;
        // Exactly one entry is picked automatically; with zero or several entries, Selected
        // becomes null so the user must choose.
        if (Entries.Count == 1)
        {
            Selected = Entries.First();
        }
        else
        {
            Selected = null;
        }
    }

    partial void OnSelectedChanged(EntityModelEntry value)
    {
        // Changing the entry discards any device name typed for the previous one.
        DeviceName = string.Empty;
        Configurations.Clear();
        Configurations.AddRange(value?.Configurations ?? []);
        // Null when the entry has no configurations.
        SelectedConfiguration = Configurations.FirstOrDefault();
    }
}
