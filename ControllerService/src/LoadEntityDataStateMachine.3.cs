using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using NLog;
using ErrorOccurredEventArgs = ControllerServiceModel.Datastore.ErrorOccurredEventArgs;
// ReSharper disable UnusedType.Global
// ReSharper disable UnusedMember.Local
#pragma warning disable IDE0051

namespace ControllerService;

public partial class LoadEntityDataStateMachine : IPendingOperationDataStore
{
}
