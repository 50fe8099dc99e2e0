using System;

namespace Model.Controller;

/// <summary>
/// An audio cluster on the listener side of an entity (an input cluster).
/// </summary>
public interface IAudioInputCluster : IAudioCluster, IDisposable
{
}
