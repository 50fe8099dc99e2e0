/*
 * Record holding channel connections that cannot be made plus a stream interruption flag.
 */
using System.Collections.Generic;

namespace ControllerServiceModel
{
    public record PreviewConnectChannelBasedResult(List<ChannelConnection> NotPossibleToConect, bool StreamInteruption);
}
