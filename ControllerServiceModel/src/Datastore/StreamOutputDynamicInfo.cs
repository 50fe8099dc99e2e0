using System.Diagnostics.CodeAnalysis;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.Datastore;

/// <summary>
/// Record containing dynamic information about a stream output.
/// </summary>
public record StreamOutputDynamicInfo(uint MsrpAccumulatedLatency);
