/*
 * Checks how StreamFormatHelper picks a stream format from an offered list, either by target
 * sampling rate or by channel count, including its fallbacks and the CRF clock formats.
 */
using ControllerServiceModel;
using Xunit;
using static Tests.ControllerServiceModel.Formats;

namespace Tests.ControllerServiceModel;

/// <summary>
/// The format choice that sampling-rate changes and channel-based routing rest on.
/// </summary>
public class StreamFormatHelperTests
{
    /// <summary>
    /// Every pairing of 48 and 96 kHz with 2 and 8 channels, listed 48 kHz first.
    /// </summary>
    static readonly ulong[] AudioFormats = { Aaf(5, 2), Aaf(5, 8), Aaf(7, 2), Aaf(7, 8) };

    [Fact]
    public void SampleRate_KeepsTheCurrentChannelCount_OrPrefersEightChannels()
    {
        Assert.Equal(Aaf(7, 2), StreamFormatHelper.FindStreamFormatMatchingSampleRate(AudioFormats, 96000, Aaf(5, 2)));
        // With no current format (0), the 8-channel format is chosen.
        Assert.Equal(Aaf(7, 8), StreamFormatHelper.FindStreamFormatMatchingSampleRate(AudioFormats, 96000, 0));
    }

    [Fact]
    public void SampleRate_NotOffered_KeepsTheCurrentFormat()
    {
        // 192000 is not offered, so the current format comes back unchanged.
        Assert.Equal(Aaf(5, 2), StreamFormatHelper.FindStreamFormatMatchingSampleRate(AudioFormats, 192000, Aaf(5, 2)));
    }

    [Fact]
    public void SampleRate_OfACrfStream_PicksTheClockFamily()
    {
        var crf = new[] { StreamFormatHelper.CRF_48_0KHZ_FORMAT, StreamFormatHelper.CRF_44_1KHZ_FORMAT };
        Assert.Equal(StreamFormatHelper.CRF_44_1KHZ_FORMAT, StreamFormatHelper.FindStreamFormatMatchingSampleRate(crf, 88200, 0));
        // Looked up by channels, the CRF list yields its 48 kHz entry even for 44100.
        Assert.Equal(StreamFormatHelper.CRF_48_0KHZ_FORMAT, StreamFormatHelper.FindStreamFormatMatchingChannels(crf, 8, 44100));
    }

    [Fact]
    public void Channels_MatchesTheRate_ElseTheFirstWithTheChannels_ElseNone()
    {
        Assert.Equal(Aaf(7, 8), StreamFormatHelper.FindStreamFormatMatchingChannels(AudioFormats, 8, 96000));
        // With no 8-channel format at 192000, the first 8-channel format in list order is
        // returned; with no 4-channel format at all, the result is 0.
        Assert.Equal(Aaf(5, 8), StreamFormatHelper.FindStreamFormatMatchingChannels(AudioFormats, 8, 192000));
        Assert.Equal(0UL, StreamFormatHelper.FindStreamFormatMatchingChannels(AudioFormats, 4, 48000));
    }
}
