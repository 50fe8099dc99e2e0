using System.Diagnostics.CodeAnalysis;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.Datastore;

/// <summary>
/// Record containing dynamic information about a stream input.
/// </summary>
public record StreamInputDynamicInfo(bool Locked, ProbingStatus ProbingStatus, AcmpStatus AcmpStatus, MsrpFailureCode MsrpFailureCode, uint MsrpAccumulatedLatency);
