/*
 * Holds one breadth-first search's farthest node, distance and parent links.
 */
using System.Collections.Generic;

namespace TelbeVo.Services.NetworkDiagram
{
    public record BFSResult<T>(
        T FarestNode,
        int LongestDistance,
        Dictionary<T, T> Parents
    );
}
