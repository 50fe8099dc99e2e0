/*
 * Holds state for handing data of type T to an update callback: a dispatcher, a lock object, an
 * enqueued flag, the data and the callback. T must have a parameterless constructor.
 */
using System;
using ViewModels.Services.Interfaces;

namespace ViewModels.Utils;

public sealed class UpdateHandler<T> where T : new()
{
    private readonly IDispatcherService _dispatcherService;
    private readonly object _lock;
    private bool _isUpdateEqueued;
    private T _data;
    private Action<T> _updateHandler;
}
