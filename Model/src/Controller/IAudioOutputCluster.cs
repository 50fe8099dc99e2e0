using System;

namespace Model.Controller;

/// <summary>
/// An audio cluster on the talker side of an entity (an output cluster).
/// </summary>
public interface IAudioOutputCluster : IAudioCluster, IDisposable
{
}
