/*
 * Abstract base for a device stream model that fixes its identity (device, index, interface,
 * redundant indexes, supported formats, default name) once in the constructor and leaves name,
 * current format and redundancy lookup to subclasses. Subclasses call OnPropertyChanged after
 * replacing state, which raises both the ordinary event and the weakly held event. The stream-info
 * service is kept for subclasses to send requests and receive notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using WeakEvent;
using Model.StreamInfo;

namespace Model.Controller;

public abstract partial class AvbStream : IAvbStream
{
    protected readonly IStreamInfoService _streamInfoService;
    private readonly WeakEventSource<PropertyChangedEventArgs> _weakPropertyChangedEventSource;

    public event EventHandler<PropertyChangedEventArgs> PropertyChanged;

    /// <summary>
    /// Subscribers here are held weakly, so they can be collected without unsubscribing.
    /// </summary>
    public event EventHandler<PropertyChangedEventArgs> WeakPropertyChanged
    {
        add => _weakPropertyChangedEventSource.Subscribe(value);
        remove => _weakPropertyChangedEventSource.Unsubscribe(value);
    }

    protected AvbStream(IDevice parentDevice, uint index, uint avbInterface, ICollection<uint> redundantStreamIndexes,
        ICollection<ulong> supportedFormats, string defaultName, IStreamInfoService streamInfoService)
    {
        ParentDevice = parentDevice;
        Index = index;
        AvbInterface = avbInterface;
        // Stored as the caller's own collection, so later changes to that collection show here.
        RedundantStreamIndexes = redundantStreamIndexes;
        // Each raw format value is wrapped and copied into a new list, so later changes to the
        // passed collection do not show here.
        SupportedFormats = supportedFormats.Select(format => new StreamingFormat(format)).ToList();
        DefaultName = defaultName;
        _streamInfoService = streamInfoService;
        _weakPropertyChangedEventSource = new WeakEventSource<PropertyChangedEventArgs>();
    }

    public IDevice ParentDevice { get; }

    public uint Index { get; }

    public uint AvbInterface { get; }

    public ICollection<uint> RedundantStreamIndexes { get; }

    public ICollection<StreamingFormat> SupportedFormats { get; }

    public string DefaultName { get; }
    public abstract IAvbStream GetRedundantStream();

    public abstract StreamingFormat CurrentFormat { get; }
    public abstract string Name { get; }
    public abstract Task ChangeName(string name);

    /// <summary>
    /// Strong subscribers are notified before weak ones; both receive the same sender and
    /// arguments.
    /// </summary>
    protected void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        PropertyChanged?.Invoke(this, e);
        _weakPropertyChangedEventSource.Raise(this, e);
    }
}
