/*
 * Groups the edit flag, style, sizes, mappings and pointer state that a routing matrix draws from
 * into one immutable record.
 */
namespace TelbeVo.Controls.Routing.Matrix;

public record RoutingMatrixControlData(
    bool IsEditable,
    RoutingMatrixStyleData StyleData,
    RoutingMatrixDimensions Dimensions,
    ViewModels.Routing.ChannelMappingMultiSet Mappings,
    Controls.Common.PointerData PointerData);
