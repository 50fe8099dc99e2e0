namespace TelbeVo.Controls.Routing;

/// <summary>
/// Marks the views of the Routing tab's matrices (talkers, listeners).
/// </summary>
public interface IRoutingMatrix
{
}
