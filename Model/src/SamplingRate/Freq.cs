/*
 * Wraps a sampling rate in hertz as an ordered value type that can be checked for divisibility and
 * shown in kilohertz. A static table built once from a fixed list of rates supplies the named
 * constants and the enumerable set, while Empty stands for no rate and displays as a dash. All
 * four comparison operators route through CompareTo, which orders by the raw number.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Model.SamplingRate
{
    /// <summary>
    ///     Struct that encapsulates a supported frequency for the application.
    /// </summary>
    public readonly record struct Freq : IComparable, IComparable<Freq>
    {
        private readonly uint _value;
        /// <summary>
        /// The rates the application supports; Empty and default both hold 0.
        /// </summary>
        private static readonly ImmutableDictionary<uint, Freq> _supportedFrequencies =
            new uint[] { 8000u, 16000u, 32000u, 44100u, 48000u, 88200u, 96000u, 176400u, 192000u }
                .ToImmutableDictionary(frequency => frequency, frequency => new Freq(frequency));

        public Freq(uint frequency)
        {
            _value = frequency;
        }

        public static Freq Empty => new Freq(0u);

        public static Freq Freq44K1 => _supportedFrequencies[44100u];

        public static Freq Freq48K => _supportedFrequencies[48000u];

        public static Freq Freq96K => _supportedFrequencies[96000u];

        public static Freq Freq192K => _supportedFrequencies[192000u];

        public static IEnumerable<Freq> SupportedFrequencies => _supportedFrequencies.Values;

        public void Deconstruct(out uint frequency) => frequency = Frequency;

        public uint Frequency
        {
            get => _value;
            private init => _value = value;
        }

        /// <summary>
        /// Divides by 1000 and rounds to one decimal place, so 44100 gives 44.1 and 176400 gives
        /// 176.4.
        /// </summary>
        public double AsKHz => Math.Round(Frequency / 1000d, 1);

        /// <summary>
        /// Uses the remainder, so 96000 against 48000 is true and 44100 against 48000 is false;
        /// passing a zero rate such as Empty throws DivideByZeroException.
        /// </summary>
        public bool IsMultipleOf(Freq other) => Frequency % other.Frequency == 0u;

        public int CompareTo(Freq other) => Frequency.CompareTo(other.Frequency);

        public int CompareTo(object obj)
        {
            if (obj is Freq other)
            {
                return CompareTo(other);
            }

            throw new ArgumentException($"Object must be of type {nameof(Freq)}.", nameof(obj));
        }

        /// <summary>
        /// Record equality compares the stored number, so any zero rate shows a dash; the number
        /// text uses the current culture's decimal separator.
        /// </summary>
        public string ToDisplayString() => this == Empty ? "-" : AsKHz.ToString();

        public static bool operator <(Freq left, Freq right) => left.CompareTo(right) < 0;

        public static bool operator >(Freq left, Freq right) => left.CompareTo(right) > 0;

        public static bool operator <=(Freq left, Freq right) => left.CompareTo(right) <= 0;

        public static bool operator >=(Freq left, Freq right) => left.CompareTo(right) >= 0;
    }
}
