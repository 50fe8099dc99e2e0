/*
 * Decodes a 64-bit IEEE 1722.1 stream format value into a readonly value struct and derives from
 * it the channel count, AAF sample format, sampling rate, display text and stream bandwidth. The
 * constructor resolves the three derived fields from the raw value through static helpers. The
 * sampling rate comes from a rate-id table that the static constructor fills before any instance
 * is built. Equality, hashing and the two CompareTo overloads read these fields, and CompareTo
 * grades how far two formats differ. Private static step helpers repeat the same decisions one
 * condition at a time, passing a next step number, an exit code and a spare slot by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

using Model.SamplingRate;
// ReSharper disable InconsistentNaming

namespace Model.StreamInfo; 

/// <summary>
/// Represents an immutable encoding value object that holds information about the channels
/// count, encoding format, and sampling rate.
/// </summary>
public readonly partial struct StreamingFormat : IEquatable<StreamingFormat> {
    /// <summary>
    /// Raw 64-bit format value as given to the constructor; every derived field, IsAAF, IsCRF and
    /// the hex fallback of FormatName are read from it.
    /// </summary>
    private readonly ulong _encoding;
    /// <summary>
    /// Fixed value that ResolveBandwidth returns for any CRF format, whatever its rate; the channel
    /// and sample-size formula is never applied to CRF.
    /// </summary>
    private const int CRF_BANDWIDTH_IN_MBPS = 5632000;

    /// <summary>
    /// Dictionary mapping frequency IDs to <see cref="Freq"/> structs
    /// </summary>
    private static Dictionary<int, Freq> _freqMap;

    /// <summary>
    /// Number of channels in the stream
    /// </summary>
    private readonly int _channels;

    /// <summary>
    /// Encoding format value (e.g. CRF, AAF)
    /// </summary>
    private readonly int _encodingFormat;

    /// <summary>
    /// Sampling rate
    /// </summary>
    private readonly Freq? _rate;

    private static nint[] _handlerTable;

    /// <summary>
    /// Runs once, before the first instance is built or any static member is used, so _freqMap is
    /// filled before ResolveRate looks up a rate id.
    /// </summary>
    static StreamingFormat() {
        // The three locals only satisfy the ref parameters of InitializeStatics; their values are
        // not read afterwards.
        int next = 0, exit = 0, spare = 0;
        InitializeStatics(ref next, ref exit, ref spare);
    }

    /// <summary>
    /// Decodes an IEEE 1722.1 stream format value: AAF carries the rate id (bits 48-55), the
    /// sample format (bits 40-47) and the channel count (bits 22-31); CRF carries its rate whole.
    /// </summary>
    public StreamingFormat(ulong encoding) {
        // A struct constructor must assign every field. Each Resolve helper is static and reads
        // only the encoding argument, so the order of these four assignments does not change the
        // result.
        _encoding = encoding;
        // Zero for any non-AAF encoding, so CRF and None report no channels.
        _channels = ResolveChannels(encoding);
        _encodingFormat = ResolveEncodingFormat(encoding);
        // Null when the encoding is neither AAF nor CRF, when the AAF rate id is missing from
        // _freqMap, or when a CRF value is not one of the two recognised encodings.
        _rate = ResolveRate(encoding);
    }

    /// <summary>
    /// Returns the raw value unchanged, so formats can be passed back to code that works on the
    /// 64-bit encoding.
    /// </summary>
    public ulong Format => _encoding;

    public int ChannelsCount => _channels;

    public int EncodingFormat => _encodingFormat;

    /// <summary>
    /// Null means the rate could not be resolved; callers such as IsMilanSupported and the CRF
    /// branch of FormatName test HasValue before using it.
    /// </summary>
    public Freq? Rate => _rate;

    /// <summary>
    /// Recomputed from the raw value on each call instead of being stored, so it follows _encoding
    /// directly.
    /// </summary>
    public bool IsAAF => CheckIsAAF(_encoding);

    public bool IsCRF => CheckIsCRF(_encoding);

    /// <summary>
    /// The empty format (encoding 0).
    /// </summary>
    public static StreamingFormat None => new(0ul);

    /// <summary>
    /// An AAF format with a known sampling rate, channel count and sample format.
    /// </summary>
    public bool IsMilanSupported => IsAAF && Rate.HasValue && ChannelsCount > 0 && FormatBytesCount(EncodingFormat) > 0;

    /// <summary>
    /// Short text of a Milan format, e.g. "AAF 8ch 48kHz".
    /// </summary>
    public string CommonName => $"AAF {ChannelsCount}ch {RateText}";

    /// <summary>
    /// Text of any format: the common name of a Milan format, "CRF 48kHz" for a media clock
    /// format, otherwise the encoding in hex.
    /// </summary>
    public string FormatName => IsMilanSupported ? CommonName
        : IsCRF && Rate.HasValue ? $"CRF {RateText}"
        : $"0x{_encoding:X16}";

    /// <summary>
    /// The format's text, as the network diagram's bandwidth list shows it after the talker's name.
    /// </summary>
    public override string ToString() => FormatName;

    /// <summary>
    /// FormatName reaches this only after Rate.HasValue is confirmed. The invariant culture keeps
    /// the number text the same on every machine locale, so the names don't vary with regional
    /// settings.
    /// </summary>
    private string RateText => $"{Rate.GetValueOrDefault().AsKHz.ToString(System.Globalization.CultureInfo.InvariantCulture)}kHz";

    /// <summary>
    /// Bandwidth of the stream in bits per second.
    /// </summary>
    public ulong Bandwidth => ResolveBandwidth();

    /// <summary>
    /// The subtype is the top byte: 2 is AAF, 4 is CRF.
    /// </summary>
    public static bool CheckIsAAF(ulong encoding) => encoding >> 56 == 2ul;

    /// <summary>
    /// A CRF format has no channels or sample format, so ResolveChannels and ResolveEncodingFormat
    /// give 0 for it and only ResolveRate and ResolveBandwidth treat it specially.
    /// </summary>
    public static bool CheckIsCRF(ulong encoding) => encoding >> 56 == 4ul;

    /// <summary>
    /// Compares the raw value and all three derived fields. The public constructor computes the
    /// derived fields from the encoding alone, so values it built are equal exactly when their
    /// encodings are.
    /// </summary>
    public bool Equals(StreamingFormat other) =>
        _encoding == other._encoding && _channels == other._channels && _encodingFormat == other._encodingFormat
        && EqualityComparer<Freq?>.Default.Equals(_rate, other._rate);

    /// <summary>
    /// A boxed StreamingFormat is unboxed and compared field by field; null or any other type gives
    /// false.
    /// </summary>
    public override bool Equals(object? obj) => obj is StreamingFormat other && Equals(other);

    /// <summary>
    /// Combines the same four fields that Equals compares, each step multiplying the running hash
    /// by a fixed odd constant before adding the next field's hash. Equal values therefore always
    /// share a hash code.
    /// </summary>
    public override int GetHashCode() =>
        ((EqualityComparer<ulong>.Default.GetHashCode(_encoding) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(_channels)) * -1521134295
         + EqualityComparer<int>.Default.GetHashCode(_encodingFormat)) * -1521134295 + EqualityComparer<Freq?>.Default.GetHashCode(_rate);

    /// <summary>
    /// Delegates to Equals(StreamingFormat), so == and Equals can't disagree.
    /// </summary>
    public static bool operator ==(StreamingFormat left, StreamingFormat right) => left.Equals(right);

    public static bool operator !=(StreamingFormat left, StreamingFormat right) => !(left == right);

    /// <summary>
    /// How far other is from this format: equal, or which of channels and sampling rate differ;
    /// anything but two AAF formats of one sample format is a format mismatch.
    /// </summary>
    public FormatComparisonResult CompareTo(StreamingFormat other) {
        // Checked first so two identical non-AAF formats, such as two CRF formats or None against
        // None, give Equal instead of falling into the FormatMismatch branch below.
        if (this == other)
            return FormatComparisonResult.Equal;
        // Channel and rate differences are graded only between AAF formats of one sample format.
        // For example, an AAF 32-bit format against an AAF 24-bit one is a format mismatch even
        // when channels and rate match.
        if (!IsAAF || !other.IsAAF || EncodingFormat != other.EncodingFormat)
            return FormatComparisonResult.FormatMismatch;

        // Two missing rates count as the same rate, and a missing rate never matches a present
        // one. GetValueOrDefault alone would treat a null rate as equal to a default Freq, which
        // is why the HasValue comparison comes first.
        var sameRate = Rate.HasValue == other.Rate.HasValue && Rate.GetValueOrDefault() == other.Rate.GetValueOrDefault();
        var sameChannels = ChannelsCount == other.ChannelsCount;
        // The Equal result here covers AAF formats whose channels, rate and sample format agree
        // while the raw encodings differ in bits that none of the derived fields read.
        if (sameRate)
            return sameChannels ? FormatComparisonResult.Equal : FormatComparisonResult.ChannelsMismatch;
        // Example: an 8-channel 48 kHz format against an 8-channel 96 kHz one of the same sample
        // format gives SamplingRateMismatch; with 2 channels on the other side it gives
        // SamplingAndChannelsMismatch.
        return sameChannels ? FormatComparisonResult.SamplingRateMismatch : FormatComparisonResult.SamplingAndChannelsMismatch;
    }

    /// <summary>
    /// The smallest difference between this format and any of the given formats.
    /// </summary>
    public FormatComparisonResult CompareTo(IEnumerable<StreamingFormat> formats) {
        // A null sequence is reported as a format mismatch rather than throwing, so callers can
        // pass an unset list directly.
        if (formats == null)
            return FormatComparisonResult.FormatMismatch;
        // A lambda inside a struct member can't capture this, so the value is copied into a local
        // that the Select delegate captures.
        var self = this;
        // Each candidate is graded with the single-format CompareTo, and MinDiff reduces the
        // graded results to one.
        return formats.Select(format => self.CompareTo(format)).MinDiff();
    }

    /// <summary>
    /// Bits 22-31 masked with 1023 give a count from 0 to 1023. For example, if those ten bits hold
    /// 8, the format reports 8 channels.
    /// </summary>
    private static int ResolveChannels(ulong encoding) => CheckIsAAF(encoding) ? (int)(encoding >> 22 & 1023UL) : 0;

    /// <summary>
    /// Takes the full byte at bits 40-47, so values 0-255 are possible. Only 1 to 5 have a sample
    /// size in FormatBytesCount; any other value makes IsMilanSupported false and the bandwidth 0.
    /// </summary>
    private static int ResolveEncodingFormat(ulong encoding) => CheckIsAAF(encoding) ? (int)(encoding >> 40 & 255UL) : 0;

    /// <summary>
    /// AAF formats carry a rate id that is looked up in _freqMap. CRF formats are matched against
    /// two whole encodings, so a CRF value that differs in any bit from both resolves to no rate.
    /// </summary>
    private static Freq? ResolveRate(ulong encoding) {
        // The rate id is the byte at bits 48-55. Ids 1 to 9 map to 8 kHz through 192 kHz, and any
        // other id, including 0, yields null.
        if (CheckIsAAF(encoding))
            return _freqMap.TryGetValue((int)(encoding >> 48 & 255UL), out var mapped) ? mapped : null;
        // Runs only for non-AAF values, since an AAF encoding returned from the branch above.
        if (CheckIsCRF(encoding)) {
            // This exact encoding is read as 48 kHz and the next as 44.1 kHz. Any other CRF value
            // falls through to null and is shown as hex by FormatName.
            if (encoding == 292839533190364032ul)
                return Freq.Freq48K;
            if (encoding == 292839533190360132ul)
                return Freq.Freq44K1;
        }
        // Reached for every subtype other than AAF and CRF, and for CRF encodings that matched
        // neither value above.
        return null;
    }

    /// <summary>
    /// Bytes per sample of an AAF sample format: 32-bit float, 32-bit, 24-bit, 16-bit, AES3 32-bit.
    /// </summary>
    private int FormatBytesCount(int format) => format switch {
        1 => 4,
        2 => 4,
        3 => 3,
        4 => 2,
        5 => 4,
        _ => 0,
    };

    /// <summary>
    /// Samples per 125 us frame at the given rate.
    /// </summary>
    private int SamplesPerFrame(Freq? rate) => rate?.Frequency switch {
        8000u => 1,
        16000u => 2,
        32000u => 4,
        44100u => 6,
        48000u => 6,
        88200u => 12,
        96000u => 12,
        176400u => 24,
        192000u => 24,
        _ => 0,
    };

    /// <summary>
    /// Combines the sample size and samples per frame with a fixed per-frame overhead to give bits
    /// per second for AAF. CRF returns the constant, and everything else gives 0.
    /// </summary>
    private ulong ResolveBandwidth() {
        // Tested before the AAF check because CRF has no channels or sample format and could not
        // use the formula below.
        if (IsCRF)
            return CRF_BANDWIDTH_IN_MBPS;
        // Either lookup returning 0 would make the payload term zero and still report the overhead
        // alone, so unsupported formats return 0 instead.
        if (!IsAAF || FormatBytesCount(EncodingFormat) == 0 || SamplesPerFrame(Rate) == 0)
            return 0;
        // The per-frame byte count is multiplied by 8000 frames per second and 8 bits per byte.
        // Example: 8 channels, format 2 (4 bytes), 48 kHz (6 samples) gives 66 + 8*4*6 + 1 = 259
        // bytes, and 259 * 8000 * 8 = 16,576,000 bits per second.
        return (ulong)((66 + ChannelsCount * FormatBytesCount(EncodingFormat) * SamplesPerFrame(Rate) + 1) * 8000 * 8L);
    }

    /// <summary>
    /// Sets next to 20 when no samples per frame were found and to 21 otherwise. The returned value
    /// is default and carries no result; only next tells the caller where to go.
    /// </summary>
    private static ulong BandwidthCheckSamples(ref int next, ref int exit, ref int spare, ref int samplesPerFrame, ref StreamingFormat self) {
        int branch;
        if (samplesPerFrame == 0)
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 1 + 20;
        next = target;
        ulong result = default;
        return result;
    }

    /// <summary>
    /// Stores 24 samples, the 176.4 and 192 kHz count, and sends next to 65, the step that returns
    /// samples.
    /// </summary>
    private static int SamplesAssign24(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                       ref int samples, ref Freq? requested) {
        int value = 24;
        samples = value;
        next = 65;
        int result = default;
        return result;
    }

    /// <summary>
    /// Sets next to 73 when both sample formats agree and to 72 when they differ, mirroring the
    /// EncodingFormat test in CompareTo.
    /// </summary>
    private static FormatComparisonResult CompareEncodingFormats(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                         ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int target = (self.EncodingFormat == other.EncodingFormat ? 1 : 0) * 1 + 72;
        next = target;
        FormatComparisonResult result = default;
        return result;
    }

    /// <summary>
    /// Sets next to 7 when the format has more than 8 channels and to 6 otherwise; the result value
    /// itself is always false.
    /// </summary>
    private static bool IsMultichannelCheck(ref int next, ref int exit, ref int spare, ref StreamingFormat self) {
        int target = (self.ChannelsCount > 8 ? 1 : 0) * 1 + 6;
        next = target;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Returns the same fixed CRF bandwidth as CRF_BANDWIDTH_IN_MBPS and clears exit to mark the
    /// end of the bandwidth steps.
    /// </summary>
    private static ulong BandwidthReturnCrf(ref int next, ref int exit, ref int spare, ref int samplesPerFrame, ref StreamingFormat self) {
        long bandwidth = 5632000L;
        exit = 0;
        return (ulong)bandwidth;
    }

    /// <summary>
    /// Writes null into the shared result slot and returns it, the ending for encodings with no
    /// resolvable rate.
    /// </summary>
    private static Freq? RateReturnNone(ref int next, ref int exit, ref int spare, ref int rateId,
                                        ref Freq mapped, ref Freq? result, ulong encoding) {
        result = default(Freq?);

        Freq? value = result;
        exit = 0;
        return value;
    }

    /// <summary>
    /// Ends the samples-per-frame steps with 0, the value SamplesPerFrame gives for a null or
    /// unlisted rate.
    /// </summary>
    private static int SamplesReturnDefault(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                  ref int samples, ref Freq? requested) {
        int value = 0;
        samples = value;

        int result = samples;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Ends the bandwidth steps with 0 for formats that are not AAF or lack a sample size or frame
    /// size.
    /// </summary>
    private static ulong BandwidthReturnZero(ref int next, ref int exit, ref int spare, ref int samplesPerFrame, ref StreamingFormat self) {
        long bandwidth = 0L;
        exit = 0;
        return (ulong)bandwidth;
    }

    /// <summary>
    /// Uses the same formula as ResolveBandwidth, re-reading both lookups from self rather than the
    /// samplesPerFrame slot filled by BandwidthLoadFrameSizes.
    /// </summary>
    private static ulong BandwidthCompute(ref int next, ref int exit, ref int spare, ref int samplesPerFrame, ref StreamingFormat self) {
        long bandwidth = (66 + self.ChannelsCount * self.FormatBytesCount(self.EncodingFormat) * self.SamplesPerFrame(self.Rate) + 1) * 8000 * 8L;
        exit = 0;
        return (ulong)bandwidth;
    }

    /// <summary>
    /// Reads the raw value through Format, so the result matches IsCRF for any encoding.
    /// </summary>
    private static bool IsCrfValue(ref int next, ref int exit, ref int spare, ref StreamingFormat self) {
        bool result = CheckIsCRF(self.Format);
        exit = 0;
        return result;
    }

    /// <summary>
    /// Routes through Equals(StreamingFormat), the same comparison as operator ==.
    /// </summary>
    private static bool EqualsOperatorValue(ref int next, ref int exit, ref int spare, ref StreamingFormat self, StreamingFormat other) {
        bool result = self.Equals(other);
        exit = 0;
        return result;
    }

    /// <summary>
    /// Stores 24 samples and sends next to 65; it has the same effect as SamplesAssign24.
    /// </summary>
    private static int SamplesAssign24Alt(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int value = 24;
        samples = value;
        next = 65;
        int result = default;
        return result;
    }

    /// <summary>
    /// Fills samplesPerFrame from the rate and then picks 19 when the sample format has a size or
    /// 20 when it has none. Step 20 is also where BandwidthCheckSamples sends a zero frame size, so
    /// both failures meet there.
    /// </summary>
    private static ulong BandwidthLoadFrameSizes(ref int next, ref int exit, ref int spare, ref int samplesPerFrame, ref StreamingFormat self) {
        int bytesCount = self.FormatBytesCount(self.EncodingFormat);
        int frameSamples = self.SamplesPerFrame(self.Rate);
        samplesPerFrame = frameSamples;
        int branch;
        if (bytesCount != 0)
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 1 + 19;
        next = target;
        ulong result = default;
        return result;
    }

    /// <summary>
    /// Same test as CheckIsCRF: true only when the top byte is 4.
    /// </summary>
    private static bool IsEncodingType4(ref int next, ref int exit, ref int spare, ulong encoding) {
        bool result = encoding >> 56 == 4ul;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Stores 12 samples, the count for 88.2 and 96 kHz, and sends next to 65.
    /// </summary>
    private static int SamplesAssign12(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int value = 12;
        samples = value;
        next = 65;
        int result = default;
        return result;
    }

    /// <summary>
    /// Sets next to 77 when this format's rate is present and 76 when it is missing; it reads the
    /// rate slot that CompareLoadRates filled.
    /// </summary>
    private static FormatComparisonResult CompareRatePresence(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                         ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int target = (rate.HasValue ? 1 : 0) * 1 + 76;
        next = target;
        FormatComparisonResult result = default;
        return result;
    }

    /// <summary>
    /// Starts the bytes-per-sample steps by sending next to 30 without touching bytes.
    /// </summary>
    private static int BytesStart(ref int next, ref int exit, ref int spare, ref int bytes, int format) {
        next = 30;
        int result = default;
        return result;
    }

    /// <summary>
    /// Computes the same combination as GetHashCode, so both give one value for one struct.
    /// </summary>
    private static int HashCodeValue(ref int next, ref int exit, ref int spare, ref StreamingFormat self) {
        int hash = (((EqualityComparer<ulong>.Default.GetHashCode(self._encoding) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(self._channels)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(self._encodingFormat)) * -1521134295 + EqualityComparer<Freq?>.Default.GetHashCode(self._rate));

        exit = 0;
        return hash;
    }

    private static bool EqualsReturnFalse(ref int next, ref int exit, ref int spare, ref StreamingFormat self, StreamingFormat other) {
        bool result = false;
        exit = 0;
        return result;
    }

    /// <summary>
    /// The condition is always true, so branch stays 0 and next is always 78, the rate-mismatch
    /// path.
    /// </summary>
    private static FormatComparisonResult CompareRatesResolved(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                         ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int branch;
        if (1 != 0)
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 3 + 78;
        next = target;
        FormatComparisonResult result = default;
        return result;
    }

    /// <summary>
    /// Copies the requested rate, unpacking its frequency into hertz, then splits the search: rates
    /// above 44.1 kHz go to step 47 and the rest to step 40. A null request gives the default Freq
    /// here, so SamplesCheckRate must run first.
    /// </summary>
    private static int SamplesUnpackRate(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        Freq value = requested.GetValueOrDefault();
        rate = value;
        rate.Deconstruct(out hertz);
        int target = (hertz > 44100u ? 1 : 0) * 7 + 40;
        next = target;
        int result = default;
        return result;
    }

    /// <summary>
    /// Ends a comparison with the enum value 0, whichever member of FormatComparisonResult that is.
    /// </summary>
    private static FormatComparisonResult CompareReturn0(ref int next, ref int exit, ref int spare, ref Freq? rate, ref Freq? otherRate,
                                        ref StreamingFormat self, ref StreamingFormat other) {
        int value = 0;
        exit = 0;
        return (FormatComparisonResult)value;
    }

    /// <summary>
    /// Loads both rates into the shared slots, then sends next to 75 when both are present or both
    /// missing, and to 74 when only one is present.
    /// </summary>
    private static FormatComparisonResult CompareLoadRates(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                         ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        Freq? selfRate = self.Rate;
        rate = selfRate;
        Freq? otherValue = other.Rate;
        otherRate = otherValue;
        int target = (rate.HasValue == otherRate.HasValue ? 1 : 0) * 1 + 74;
        next = target;
        FormatComparisonResult result = default;
        return result;
    }

    /// <summary>
    /// Ends a comparison with the enum value 1.
    /// </summary>
    private static FormatComparisonResult CompareReturn1(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                        ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int value = 1;
        exit = 0;
        return (FormatComparisonResult)value;
    }

    /// <summary>
    /// Computes through ResolveBandwidth, so CRF, AAF and unsupported formats give the same values
    /// as the Bandwidth property.
    /// </summary>
    private static ulong BandwidthValue(ref int next, ref int exit, ref int spare, ref StreamingFormat self) {
        ulong bandwidth = self.ResolveBandwidth();
        exit = 0;
        return bandwidth;
    }

    private static bool IsAafValue(ref int next, ref int exit, ref int spare, ref StreamingFormat self) {
        bool result = CheckIsAAF(self.Format);
        exit = 0;
        return result;
    }

    /// <summary>
    /// Builds a format from a fixed encoding through the public constructor, so its derived fields
    /// are resolved the normal way.
    /// </summary>
    private static StreamingFormat CreateDefaultFormat(ref int next, ref int exit, ref int spare) {
        StreamingFormat format = new StreamingFormat(146087849408618496ul);
        exit = 0;
        return format;
    }

    /// <summary>
    /// Sets next to 118 when the sample formats match and 119 when they don't, one link in the
    /// field-by-field equality chain.
    /// </summary>
    private static bool EqualsCheckEncodingFormat(ref int next, ref int exit, ref int spare, ref StreamingFormat self, StreamingFormat other) {
        int branch;
        if (EqualityComparer<int>.Default.Equals(self._encodingFormat, other._encodingFormat))
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 1 + 118;
        next = target;
        bool result = default;
        return result;
    }

    private static int EncodingFormatValue(ref int next, ref int exit, ref int spare, ref StreamingFormat self) {
        int value = self._encodingFormat;
        exit = 0;
        return value;
    }

    /// <summary>
    /// Copies the raw value into the caller's format slot and ends the step with exit 0.
    /// </summary>
    private static void LoadFormat(ref int next, ref int exit, ref int spare, ref ulong format, ref StreamingFormat self) {
        format = self.Format;
        exit = 0;
    }

    /// <summary>
    /// Ends a comparison with the enum value 3.
    /// </summary>
    private static FormatComparisonResult CompareReturn3(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                        ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int value = 3;
        exit = 0;
        return (FormatComparisonResult)value;
    }

    /// <summary>
    /// Stores a 4-byte sample size and sends next to 31, the step that returns bytes.
    /// </summary>
    private static int BytesAssign4(ref int next, ref int exit, ref int spare, ref int bytes, int format) {
        int value = 4;
        bytes = value;
        next = 31;
        int result = default;
        return result;
    }

    /// <summary>
    /// Sets next to 55 for exactly 8000 Hz and 42 otherwise; both arithmetic forms produce a step
    /// number from a 0 or 1 condition.
    /// </summary>
    private static int SamplesIs8kHz(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int target = (hertz == 8000u ? 1 : 0) * 13 + 42;
        next = target;

        int result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 113 when obj is a StreamingFormat and 114 otherwise. A null obj fails the type
    /// test and takes the second path.
    /// </summary>
    private static bool EqualsObjectCheckType(ref int next, ref int exit, ref int spare, object obj, ref StreamingFormat self) {
        int branch;
        if (obj is StreamingFormat)
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 1 + 113;
        next = target;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Stores 4 bytes and sends next to 31, with the same effect as BytesAssign4.
    /// </summary>
    private static int BytesAssign4Alt(ref int next, ref int exit, ref int spare, ref int bytes, int format) {
        int value = 4;
        bytes = value;
        next = 31;
        int result = default;
        return result;
    }

    /// <summary>
    /// Stores the 3-byte size of the 24-bit sample format and sends next to 31.
    /// </summary>
    private static int BytesAssign3(ref int next, ref int exit, ref int spare, ref int bytes, int format) {
        int value = 3;
        bytes = value;

        next = 31;
        int result = default;
        return result;
    }

    /// <summary>
    /// Stores 2 samples, the 16 kHz count, and sends next to 65.
    /// </summary>
    private static int SamplesAssign2(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                               ref int samples, ref Freq? requested) {
        int value = 2;
        samples = value;
        next = 65;
        int result = default;
        return result;
    }

    /// <summary>
    /// Below the 44.1 kHz split this separates 32 and 44.1 kHz (step 44) from 8 and 16 kHz (step
    /// 41).
    /// </summary>
    private static int SamplesAbove16kHz(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int target = (hertz > 16000u ? 1 : 0) * 3 + 41;
        next = target;

        int result = default;
        return result;
    }

    /// <summary>
    /// Returns whatever an earlier assign step stored in samples and ends with exit 0.
    /// </summary>
    private static int SamplesReturn(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int value = samples;
        exit = 0;
        return value;
    }

    /// <summary>
    /// Appends a space and a closing brace to the shared builder before producing the final text;
    /// ToStringClose is the same without the space.
    /// </summary>
    private static string ToStringCloseWithSpace(ref int next, ref int exit, ref int spare, ref StringBuilder builder, ref object boxed, ref StreamingFormat self) {
        builder.Append(' ');
        builder.Append('}');
        string text = builder.ToString();
        exit = 0;
        return text;
    }

    /// <summary>
    /// Stores 4 samples, the 32 kHz count, and sends next to 65.
    /// </summary>
    private static int SamplesAssign4(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int value = 4;
        samples = value;

        next = 65;
        int result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 117 when the channel counts match and 119 when they don't, so any mismatch
    /// lands on the same step as a sample format mismatch.
    /// </summary>
    private static bool EqualsCheckChannels(ref int next, ref int exit, ref int spare, ref StreamingFormat self, StreamingFormat other) {
        int branch;
        if (EqualityComparer<int>.Default.Equals(self._channels, other._channels))
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 2 + 117;
        next = target;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Ends a comparison with the enum value 0, with the same effect as CompareReturn0.
    /// </summary>
    private static FormatComparisonResult CompareReturn0Alt(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                          ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int value = 0;
        exit = 0;
        return (FormatComparisonResult)value;
    }

    /// <summary>
    /// Ends the object-equality steps with false, the outcome for null or a different type.
    /// </summary>
    private static bool EqualsObjectReturnFalse(ref int next, ref int exit, ref int spare, object obj, ref StreamingFormat self) {
        bool result = false;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Wraps the Freq that RateLookup's TryGetValue wrote into mapped, so it must follow a
    /// successful lookup.
    /// </summary>
    private static Freq? RateReturnMapped(ref int next, ref int exit, ref int spare, ref int rateId, ref Freq mapped,
                                         ref Freq? result, ulong encoding) {
        Freq? value = new Freq?(mapped);
        exit = 0;
        return value;
    }

    /// <summary>
    /// Sends next to 91 for AAF and 90 otherwise.
    /// </summary>
    private static int EncodingCheckAaf(ref int next, ref int exit, ref int spare, ulong encoding) {
        int target = (CheckIsAAF(encoding) ? 1 : 0) * 1 + 90;
        next = target;
        int result = default;
        return result;
    }

    /// <summary>
    /// Ends the rate steps with 48 kHz, the result for the first recognised CRF encoding.
    /// </summary>
    private static Freq? RateReturn48kHz(ref int next, ref int exit, ref int spare, ref int rateId, ref Freq mapped,
        ref Freq? result, ulong encoding) {
            Freq? value = new Freq?(Freq.Freq48K);
            exit = 0;
            return value;
        }

    /// <summary>
    /// Ends a comparison with the enum value 4.
    /// </summary>
    private static FormatComparisonResult CompareReturn4(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                         ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int value = 4;
        exit = 0;
        return (FormatComparisonResult)value;
    }

    /// <summary>
    /// Sets next to 63 for exactly 192000 Hz and 54 otherwise.
    /// </summary>
    private static int SamplesIs192kHz(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int target = (hertz == 192000u ? 1 : 0) * 9 + 54;
        next = target;

        int result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 83 when the channel counts match and 82 otherwise, the channel test on the
    /// path where rates already differ.
    /// </summary>
    private static FormatComparisonResult CompareChannelsForRelated(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                         ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int target = (self.ChannelsCount == other.ChannelsCount ? 1 : 0) * 1 + 82;
        next = target;
        FormatComparisonResult result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 81 when the two rate values match and 78 otherwise. GetValueOrDefault is only
    /// meaningful here because CompareLoadRates and CompareRatePresence have already checked both
    /// rates exist.
    /// </summary>
    private static FormatComparisonResult CompareRateValues(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                        ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int target = (rate.GetValueOrDefault() == otherRate.GetValueOrDefault() ? 1 : 0) * 3 + 78;
        next = target;
        FormatComparisonResult result = default;
        return result;
    }

    /// <summary>
    /// Appends only the closing brace to the shared builder and returns the builder's full text.
    /// </summary>
    private static string ToStringClose(ref int next, ref int exit, ref int spare, ref StringBuilder builder, ref object boxed, ref StreamingFormat self) {
        builder.Append('}');
        string text = builder.ToString();
        exit = 0;
        return text;
    }

    /// <summary>
    /// Stores the 2-byte size of the 16-bit sample format and sends next to 31.
    /// </summary>
    private static int BytesAssign2(ref int next, ref int exit, ref int spare, ref int bytes, int format) {
        int value = 2;
        bytes = value;

        next = 31;
        int result = default;
        return result;
    }

    /// <summary>
    /// Extracts the rate id byte at bits 48-55 into rateId and looks it up. A hit sends next to 97,
    /// where RateReturnMapped wraps mapped; a miss sends it to 103.
    /// </summary>
    private static Freq? RateLookup(ref int next, ref int exit, ref int spare, ref int rateId, ref Freq mapped,
                                    ref Freq? result, ulong encoding) {
        int id = (int)(encoding >> 48 & 255UL);
        rateId = id;
        int branch;
        if (_freqMap.TryGetValue(rateId, out mapped))
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 6 + 97;
        next = target;
        Freq? value = default;
        return value;
    }

    /// <summary>
    /// Sends next to 69 when this format is AAF and 70 when it isn't; step 70 is shared with a
    /// non-AAF other format.
    /// </summary>
    private static FormatComparisonResult CompareCheckSelfAaf(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                         ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int branch;
        if (self.IsAAF)
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 1 + 69;
        next = target;
        FormatComparisonResult result = default;
        return result;
    }

    /// <summary>
    /// Ends the bandwidth steps with 0, with the same effect as BandwidthReturnZero.
    /// </summary>
    private static ulong BandwidthReturnZeroAlt(ref int next, ref int exit, ref int spare, ref int samplesPerFrame, ref StreamingFormat self) {
        long bandwidth = 0L;
        exit = 0;
        return (ulong)bandwidth;
    }

    /// <summary>
    /// Gives 0, the value for non-AAF encodings in ResolveEncodingFormat.
    /// </summary>
    private static int EncodingReturnZero(ref int next, ref int exit, ref int spare, ulong encoding) {
        int value = 0;
        exit = 0;
        return value;
    }

    /// <summary>
    /// Sends next to 64, the step reached when the rate matched none of the listed frequencies.
    /// </summary>
    private static int SamplesFallThroughA(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        next = 64;
        int result = default;
        return result;
    }

    /// <summary>
    /// Reads the stored channel count directly, not recomputing it from the encoding.
    /// </summary>
    private static int ChannelsValue(ref int next, ref int exit, ref int spare, ref StreamingFormat self) {
        int value = self._channels;
        exit = 0;
        return value;
    }

    /// <summary>
    /// The condition is always false, so branch is 1 and next is always 81, the step for equal
    /// rates.
    /// </summary>
    private static FormatComparisonResult CompareRatesUnresolved(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                            ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int branch;
        if (false)
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 3 + 78;
        next = target;
        FormatComparisonResult result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 64, with the same effect as SamplesFallThroughA.
    /// </summary>
    private static int SamplesFallThroughB(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        next = 64;
        int result = default;
        return result;
    }

    /// <summary>
    /// Returns the size that an assign step stored in bytes.
    /// </summary>
    private static int BytesReturn(ref int next, ref int exit, ref int spare, ref int bytes, int format) {
        int value = bytes;
        exit = 0;
        return value;
    }

    /// <summary>
    /// Sends next to 64, like the other fall-through steps.
    /// </summary>
    private static int SamplesFallThroughC(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        next = 64;
        int result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 100 for the encoding read as 48 kHz and 101 otherwise.
    /// </summary>
    private static Freq? RateCheckFirstPreset(ref int next, ref int exit, ref int spare, ref int rateId, ref Freq mapped,
                                              ref Freq? result, ulong encoding) {
        int target = (encoding == 292839533190364032ul ? 0 : 1) + 100;
        next = target;
        Freq? value = default;
        return value;
    }

    /// <summary>
    /// Compares the nullable rates, so two missing rates are equal here and a missing rate never
    /// equals a present one.
    /// </summary>
    private static bool EqualsCheckRate(ref int next, ref int exit, ref int spare, ref StreamingFormat self, StreamingFormat other) {
        bool result = EqualityComparer<Freq?>.Default.Equals(self._rate, other._rate);
        exit = 0;
        return result;
    }

    /// <summary>
    /// Returns the raw value kept in _encoding.
    /// </summary>
    private static ulong EncodingRawValue(ref int next, ref int exit, ref int spare, ref StreamingFormat self) {
        ulong value = self._encoding;
        exit = 0;
        return value;
    }

    /// <summary>
    /// Sets next to 62 for exactly 176400 Hz and 53 otherwise.
    /// </summary>
    private static int SamplesIs176kHz(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int target = (hertz == 176400u ? 1 : 0) * 9 + 53;
        next = target;

        int result = default;
        return result;
    }

    /// <summary>
    /// Sets next to 60 for exactly 88200 Hz and 50 otherwise.
    /// </summary>
    private static int SamplesIs88kHz(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int target = (hertz == 88200u ? 1 : 0) * 10 + 50;
        next = target;

        int result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 64, like the other fall-through steps.
    /// </summary>
    private static int SamplesFallThroughD(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        next = 64;
        int result = default;
        return result;
    }

    /// <summary>
    /// Sets next to 58 for exactly 44100 Hz and 46 otherwise.
    /// </summary>
    private static int SamplesIs44kHz(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int target = (hertz == 44100u ? 1 : 0) * 12 + 46;
        next = target;

        int result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 71 when the other format is AAF and 70 when it isn't.
    /// </summary>
    private static FormatComparisonResult CompareCheckOtherAaf(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                         ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int target = (other.IsAAF ? 1 : 0) * 1 + 70;
        next = target;
        FormatComparisonResult result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 18 for AAF and 22 otherwise, so the lookups at step 18 only run for AAF
    /// formats.
    /// </summary>
    private static ulong BandwidthCheckAaf(ref int next, ref int exit, ref int spare, ref int samplesPerFrame, ref StreamingFormat self) {
        int branch;
        if (self.IsAAF)
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 4 + 18;
        next = target;
        ulong result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 96 for AAF, where RateLookup reads the rate id, and 98 otherwise.
    /// </summary>
    private static Freq? RateCheckAaf(ref int next, ref int exit, ref int spare, ref int rateId, ref Freq mapped,
                                      ref Freq? result, ulong encoding) {
        int branch;
        if (CheckIsAAF(encoding))
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 2 + 96;
        next = target;

        Freq? value = default;
        return value;
    }

    /// <summary>
    /// Turns a sample format into a step number without branching. For 1 to 5, index is format - 1,
    /// giving steps 32 to 36. Otherwise the term (index - 5) is subtracted and index becomes 5,
    /// giving step 37. For example, format 3 gives 2 + 32 = 34, and format 9 gives 8 - 3 = 5, so
    /// 37.
    /// </summary>
    private static int BytesSelect(ref int next, ref int exit, ref int spare, ref int bytes, int format) {
        int index = format - 1;
        index = index - (index - 5) * (index < 0 || index > 4 ? 1 : 0) + 32;
        next = index;
        int result = default;
        return result;
    }

    /// <summary>
    /// Sets next to 59 for exactly 48000 Hz and 49 otherwise.
    /// </summary>
    private static int SamplesIs48kHz(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int target = (hertz == 48000u ? 1 : 0) * 10 + 49;
        next = target;

        int result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 80 when channel counts match and 79 otherwise, the channel test on the path
    /// where rates agree.
    /// </summary>
    private static FormatComparisonResult CompareChannels(ref int next, ref int exit, ref int spare, ref Freq? rate, ref Freq? otherRate,
                                        ref StreamingFormat self, ref StreamingFormat other) {
        int target = (self.ChannelsCount == other.ChannelsCount ? 1 : 0) * 1 + 79;
        next = target;
        FormatComparisonResult result = default;
        return result;
    }

    /// <summary>
    /// Fills a caller-owned struct in place: Unsafe.AsRef turns each readonly field reference into
    /// a writable one. It uses the same four resolvers as the constructor, so the result matches
    /// new StreamingFormat(encoding). It sets exit to 2, while the other ending steps set 0.
    /// </summary>
    private static void Initialize(ref int next, ref int exit, ref int spare, ref StreamingFormat self, ulong encoding) {
        Unsafe.AsRef(in self._encoding) = encoding;
        Unsafe.AsRef(in self._channels) = ResolveChannels(encoding);
        Unsafe.AsRef(in self._encodingFormat) = ResolveEncodingFormat(encoding);
        Unsafe.AsRef(in self._rate) = ResolveRate(encoding);
        exit = 2;
    }

    /// <summary>
    /// Sets next to 57 for exactly 32000 Hz and 45 otherwise.
    /// </summary>
    private static int SamplesIs32kHz(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                       ref int samples, ref Freq? requested) {
        int target = (hertz == 32000u ? 1 : 0) * 12 + 45;
        next = target;

        int result = default;
        return result;
    }

    /// <summary>
    /// Same mask as ResolveChannels but applied to any subtype, so a non-AAF encoding can give a
    /// non-zero count here.
    /// </summary>
    private static int ExtractBits22(ref int next, ref int exit, ref int spare, ulong encoding) {
        int value = (int)(encoding >> 22 & 1023UL);
        exit = 0;
        return value;
    }

    /// <summary>
    /// Sends next to 116 when the raw values match and 119 otherwise; this is the first field test
    /// of the equality chain.
    /// </summary>
    private static bool EqualsCheckEncoding(ref int next, ref int exit, ref int spare, ref StreamingFormat self, StreamingFormat other) {
        int branch;
        if (EqualityComparer<ulong>.Default.Equals(self._encoding, other._encoding))
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 3 + 116;
        next = target;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Negates operator ==, so it stays consistent with Equals.
    /// </summary>
    private static bool NotEqualsValue(ref int next, ref int exit, ref int spare, StreamingFormat self, StreamingFormat other) {
        bool result = !(self == other);
        exit = 0;
        return result;
    }

    /// <summary>
    /// Fills the rate-id table used by ResolveRate and RateLookup: ids 1 to 9 map to rising rates
    /// from 8 kHz to 192 kHz. Rebuilding it replaces the whole dictionary.
    /// </summary>
    static void InitializeStatics(ref int next, ref int exit, ref int spare) {
        _freqMap = new Dictionary<int, Freq> {
            { 1, new Freq(8000u) },
            { 2, new(16000u) },
            { 3, new Freq(32000u) },
            { 4, new Freq(44100u) },
            { 5, new(48000u) },
            { 6, new Freq(88200u) },
            { 7, new Freq(96000u) },
            { 8, new(176400u) },
            { 9, new(192000u) },
        };
        // Marks the initialisation as finished; the static constructor does not read it.
        exit = 0;
    }

    /// <summary>
    /// A present rate goes to step 39, where the frequency is unpacked; a missing rate jumps 25
    /// steps to 64, the zero result.
    /// </summary>
    private static int SamplesCheckRate(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int branch;
        if (requested.HasValue)
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 25 + 39;
        next = target;
        int result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 99 for CRF, where the two known encodings are tested, and 103 otherwise.
    /// </summary>
    private static Freq? RateCheckCrf(ref int next, ref int exit, ref int spare, ref int rateId, ref Freq mapped,
                                      ref Freq? result, ulong encoding) {
        int branch;
        if (CheckIsCRF(encoding))
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 4 + 99;
        next = target;
        Freq? value = default;
        return value;
    }

    /// <summary>
    /// Sends next to 67 when the formats are fully equal and 68 otherwise, the same first test
    /// CompareTo makes.
    /// </summary>
    private static FormatComparisonResult CompareCheckEqual(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                         ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int branch;
        if (self == other)
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 1 + 67;
        next = target;
        FormatComparisonResult result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 94 for AAF and 93 otherwise.
    /// </summary>
    private static int EncodingCheckAafAlt(ref int next, ref int exit, ref int spare, ulong encoding) {
        int target = (CheckIsAAF(encoding) ? 1 : 0) * 1 + 93;
        next = target;
        int result = default;
        return result;
    }

    /// <summary>
    /// Stores 12 samples and sends next to 65, with the same effect as SamplesAssign12.
    /// </summary>
    private static int SamplesAssign12Alt(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int value = 12;
        samples = value;
        next = 65;
        int result = default;
        return result;
    }

    /// <summary>
    /// Sets next to 61 for exactly 96000 Hz and 52 otherwise.
    /// </summary>
    private static int SamplesIs96kHz(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int target = (hertz == 96000u ? 1 : 0) * 9 + 52;
        next = target;

        int result = default;
        return result;
    }

    /// <summary>
    /// Ends a comparison with the enum value 4, with the same effect as CompareReturn4.
    /// </summary>
    private static FormatComparisonResult CompareReturn4Alt(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                         ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int value = 4;
        exit = 0;
        return (FormatComparisonResult)value;
    }

    /// <summary>
    /// Overwrites only the raw value; the channel, sample format and rate fields keep their earlier
    /// values and are not recomputed.
    /// </summary>
    private static void SetEncoding(ref int next, ref int exit, ref int spare, ref StreamingFormat self, ulong encoding) {
        Unsafe.AsRef(in self._encoding) = encoding;
        exit = 0;
    }

    /// <summary>
    /// True only for sample format 2, one of the 4-byte formats in FormatBytesCount.
    /// </summary>
    private static bool IsEncodingFormat2(ref int next, ref int exit, ref int spare, ref StreamingFormat self) {
        bool result = self.EncodingFormat == 2;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Stores 6 samples, the count for 44.1 and 48 kHz, and sends next to 65.
    /// </summary>
    private static int SamplesAssign6(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int value = 6;
        samples = value;
        next = 65;
        int result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 16 for CRF, where the fixed bandwidth is returned, and 17 otherwise.
    /// </summary>
    private static ulong BandwidthCheckCrf(ref int next, ref int exit, ref int spare, ref int samplesPerFrame, ref StreamingFormat self) {
        int branch;
        if (CheckIsCRF(self.Format))
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 1 + 16;
        next = target;
        ulong result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 5 when there is at least one channel and 7 when there are none, the step
    /// IsAafCheck and IsMultichannelCheck also use.
    /// </summary>
    private static bool HasChannelsCheck(ref int next, ref int exit, ref int spare, ref StreamingFormat self) {
        int target = (self.ChannelsCount > 0 ? 0 : 1) * 2 + 5;
        next = target;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Stores and returns 0, the size for sample formats outside 1 to 5.
    /// </summary>
    private static int BytesReturnZero(ref int next, ref int exit, ref int spare, ref int bytes, int format) {
        int value = 0;
        bytes = value;
        int result = bytes;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Stores 6 samples and sends next to 65, with the same effect as SamplesAssign6.
    /// </summary>
    private static int SamplesAssign6Alt(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int value = 6;
        samples = value;
        next = 65;
        int result = default;
        return result;
    }

    /// <summary>
    /// Returns the stored rate, which may be null.
    /// </summary>
    private static Freq? RateValue(ref int next, ref int exit, ref int spare, ref StreamingFormat self) {
        Freq? value = self._rate;
        exit = 0;
        return value;
    }

    /// <summary>
    /// Sets next to 56 for exactly 16000 Hz and 43 otherwise.
    /// </summary>
    private static int SamplesIs16kHz(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int target = (hertz == 16000u ? 1 : 0) * 13 + 43;
        next = target;

        int result = default;
        return result;
    }

    /// <summary>
    /// Sends next to 102 for the encoding read as 44.1 kHz and 103 otherwise; 103 is the null
    /// result shared with failed lookups.
    /// </summary>
    private static Freq? RateCheckSecondPreset(ref int next, ref int exit, ref int spare, ref int rateId, ref Freq mapped,
                                               ref Freq? result, ulong encoding) {
        int target = (encoding == 292839533190360132ul ? 0 : 1) + 102;
        next = target;
        Freq? value = default;
        return value;
    }

    /// <summary>
    /// Ends a comparison with the enum value 2.
    /// </summary>
    private static FormatComparisonResult CompareReturn2(ref int next, ref int exit, ref int spare, ref Freq? rate,
                                        ref Freq? otherRate, ref StreamingFormat self, ref StreamingFormat other) {
        int value = 2;
        exit = 0;
        return (FormatComparisonResult)value;
    }

    /// <summary>
    /// Sends next to 4 for AAF and 7 otherwise; the return value is always false and carries no
    /// result.
    /// </summary>
    private static bool IsAafCheck(ref int next, ref int exit, ref int spare, ref StreamingFormat self) {
        int branch;
        if (self.IsAAF)
            branch = 0;
        else {
            branch = 1;
        }
        int target = branch * 3 + 4;
        next = target;
        bool result = default;
        return result;
    }

    /// <summary>
    /// The cast throws when obj is not a StreamingFormat, so EqualsObjectCheckType must have sent
    /// control here.
    /// </summary>
    private static bool EqualsObjectValue(ref int next, ref int exit, ref int spare, object obj, ref StreamingFormat self) {
        bool result = self.Equals((StreamingFormat)obj);
        exit = 0;
        return result;
    }

    /// <summary>
    /// Ends with false and exit 0.
    /// </summary>
    private static bool ReturnFalse(ref int next, ref int exit, ref int spare, ref StreamingFormat self) {
        bool result = false;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Same test as CheckIsAAF: true only when the top byte is 2.
    /// </summary>
    private static bool IsEncodingType2(ref int next, ref int exit, ref int spare, ulong encoding) {
        bool result = encoding >> 56 == 2ul;
        exit = 0;
        return result;
    }

    /// <summary>
    /// Stores 4 bytes and sends next to 31, like BytesAssign4.
    /// </summary>
    private static int BytesAssign4Third(ref int next, ref int exit, ref int spare, ref int bytes, int format) {
        int value = 4;
        bytes = value;
        next = 31;
        int result = default;
        return result;
    }

    /// <summary>
    /// Masks with 15, so only bits 40-43 reach the result; ResolveEncodingFormat keeps the full
    /// byte.
    /// </summary>
    private static int ExtractBits40(ref int next, ref int exit, ref int spare, ulong encoding) {
        int value = (int)(encoding >> 40 & 15UL);
        exit = 0;
        return value;
    }

    /// <summary>
    /// Above the 44.1 kHz split this separates 96 kHz and up (step 51) from 48 and 88.2 kHz (step
    /// 48).
    /// </summary>
    private static int SamplesAbove88kHz(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int target = (hertz > 88200u ? 1 : 0) * 3 + 48;
        next = target;

        int result = default;
        return result;
    }

    /// <summary>
    /// Gives 0, like EncodingReturnZero.
    /// </summary>
    private static int EncodingReturnZeroAlt(ref int next, ref int exit, ref int spare, ulong encoding) {
        int value = 0;
        exit = 0;
        return value;
    }

    /// <summary>
    /// Stores 1 sample, the 8 kHz count, and sends next to 65.
    /// </summary>
    private static int SamplesAssign1(ref int next, ref int exit, ref int spare, ref Freq rate, ref uint hertz,
                                   ref int samples, ref Freq? requested) {
        int value = 1;
        samples = value;
        next = 65;
        int result = default;
        return result;
    }

    /// <summary>
    /// Ends the rate steps with 44.1 kHz, the result for the second recognised CRF encoding.
    /// </summary>
    private static Freq? RateReturn44kHz(ref int next, ref int exit, ref int spare, ref int rateId, ref Freq mapped,
                                         ref Freq? result, ulong encoding) {
        Freq? value = new Freq?(Freq.Freq44K1);
        exit = 0;
        return value;
    }

}
