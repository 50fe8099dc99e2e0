/*
 * Base for overview streams that wraps an ObservableStream and forwards index, names, formats and
 * parent entity id to it, so each read reflects the wrapped stream's present state. Only
 * IsDistincted is kept locally, and ChangeName passes renames through to the wrapped stream.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Controller;
using Model.StreamInfo;
using ViewModels.CommonObservables;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace ViewModels.Overview;

public abstract partial class ViewStream : ObservableObject {
    protected readonly ObservableStream _observableStream;
    [ObservableProperty]
    private bool _isDistincted;

    public int Index => _observableStream.Index;

    public int? RedundantIndex => _observableStream.RedundantIndex;

    public EntityId ParentEntityId => _observableStream.ParentDevice.EntityId;

    public string DefaultName => _observableStream.DefaultName;

    /// <summary>
    /// A null common name shows as an empty string instead of falling back to DefaultName.
    /// </summary>
    public string CurrentName => _observableStream.CommonName ?? string.Empty;

    public ICollection<StreamingFormat> SupportedFormats => _observableStream.SupportedFormats;

    public StreamingFormat CurrentFormat => _observableStream.CurrentFormat;

    protected ViewStream(ObservableStream observableStream)
    {
        _observableStream = observableStream;
    }

    public Task ChangeName(string name)
    {
        return _observableStream.ChangeName(name);
    }

}
