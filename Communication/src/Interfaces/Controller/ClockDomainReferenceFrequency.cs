namespace Communication.Interfaces.Controller;

/// <summary>
///     The frequency family of a clock domain reference.
/// </summary>
public enum ClockDomainReferenceFrequency
{
    /// <summary>48 kHz and its multiples.</summary>
    Frequency48Khz,

    /// <summary>44.1 kHz and its multiples.</summary>
    Frequency44Khz,
}
