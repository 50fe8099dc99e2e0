/// <summary>
/// Exposes one static byte field, StateValue, shared across the process.
/// </summary>
internal class Module { public static byte StateValue; }

internal class InternalFlags { internal static bool Flag; }
