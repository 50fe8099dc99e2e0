/*
 * Pairs a list of preloaded device entries with a path as one immutable value.
 */
using Communication.Dto.Controller;
using System.Diagnostics.CodeAnalysis;

namespace Model.Import;

public readonly record struct NetworkStateData(List<PreloadEntityDto> Devices, string Path) : IEquatable<NetworkStateData>;
