/*
 * Tracks whether a device or one of its streams is singled out in the overview, and resolves a
 * name fetch by identifying the core device. SetDistinction sets the device flag, then walks
 * ViewStreams so that at most the stream at the given index is flagged. The three wrappers choose
 * device-only, stream-only or no distinction.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ViewModels.CommonObservables;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ViewModels.Overview;


public abstract partial class ViewDevice : ObservableDevice {

    [ObservableProperty]
    private bool _isExpanded;

    [ObservableProperty]
    private bool _hasRedDot;

    
    [ObservableProperty]
    private bool _isDistincted;
    public abstract IReadOnlyList<ViewStream> ViewStreams { get; }

    protected ViewDevice(Model.IDevice device) : base(device)
    {
    }

    /// <summary>
    /// An index of -1 or one past the end clears every stream flag; for example, index 2 of four
    /// streams flags only stream 2.
    /// </summary>
    public void SetDistinction(bool isDistincted, int index) 
    {
        IsDistincted = isDistincted;

        for (int i = 0; i < ViewStreams.Count; ++i)
        {
            ViewStreams[i].IsDistincted = i == index;
        }
    }

    public void DistinctStream(int index)
    {
        SetDistinction(false, index);
    }

    public void Distinct()
    {
        SetDistinction(true, -1);
    }

    public void ClearDistinction()
    {
        SetDistinction(false, -1);
    }

    protected override async Task<bool> FetchName()
    {
        // Success is reported once Identify completes; no name is read here.
        await CoreDevice.Identify();
        return true;
    }

}
