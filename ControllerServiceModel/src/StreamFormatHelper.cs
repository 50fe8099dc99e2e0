/*
 * Reads and rewrites 64-bit stream format values by bit position: subtype in bits 56-62, UT flag
 * at bit 52, rate code in bits 48-55, channels in bits 22-31 and samples per frame in bits 12-21.
 * ExpandFormats turns each flagged AAF entry into one concrete format per channel count, using
 * GetChannels and GetAAFFormatWithChannels. The two Find methods pick a format from such a list,
 * preferring CRF entries whenever any exist. The class has no mutable state; the fields are
 * read-only lookups and constants.
 */
using System.Collections.Generic;
using System.Linq;
using ControllerServiceModel.Datastore.Model;


namespace ControllerServiceModel
{
    public static class StreamFormatHelper {

        /// <summary>
        /// Subtypes that IsAudioFormat accepts; any other subtype makes IsAudioStream false.
        /// </summary>
        private static readonly List<char> _audio_formats = new List<char>() { IAvdeccStream.AAF_SUBTYPE, IAvdeccStream.IEC_61883_6_SUBTYPE };

        // 48 KHz
        public static readonly ulong CRF_48_0KHZ_FORMAT = 292839533190364032;


        // 44.1 Khz
        public static readonly ulong CRF_44_1KHZ_FORMAT = 292839533190360132;

        public static char StreamFormatSubtype(ulong format)
        {
            // Keeps the low seven bits of the top byte, so bit 63 never affects the subtype.
            return (char)(ushort)(format >> 56 & 0x7F);
        }

        public static bool IsAAF(ulong format)
        {
            return StreamFormatSubtype(format) == 2;
        }

        public static bool IsUtBitSet(ulong format)
        {
            // True only when bits 52-55 are exactly 0001, not merely when bit 52 is set.
            return (format >> 52 & 0xF) == 1;
        }

        public static bool IsAudioFormat(ulong format)
        {
            return _audio_formats.Contains(StreamFormatSubtype(format));
        }

        public static bool IsCRFFormat(ulong format)
        {
            return StreamFormatSubtype(format) == IAvdeccStream.CRF_SUBTYPE;
        }

        public static bool IsAudioStream(IAvdeccStream stream)
        {
            // All is true for an empty Formats collection, so a stream with no formats counts as
            // audio.
            return stream.Formats.All(IsAudioFormat);
        }

        public static bool IsCRFStream(IAvdeccStream stream)
        {
            return stream.Formats.Any(IsCRFFormat);
        }

        public static uint GetChannels(ulong format)
        {
            if (StreamFormatSubtype(format) == IAvdeccStream.AAF_SUBTYPE)
            {
                // For AAF this field is the channel count, and ExpandFormats uses it as the upper
                // bound of its loop.
                return (uint)(format >> 22 & 0x3FF);
            }
            return 0;
        }

        public static uint GetSamplesPerFrame(ulong format)
        {
            // Reads bits 12-21 without checking the subtype.
            return (uint)(format >> 12 & 0x3FF);
        }

        public static uint GetFrequency(ulong format)
        {
            if (StreamFormatSubtype(format) != IAvdeccStream.AAF_SUBTYPE)
            {
                return 0;
            }

            uint nsr = (uint)(format >> 48 & 0xFF);
            // Maps codes 1-10 to rates; code 10 gives 24000, out of ascending order, and any other
            // code gives 0.
            switch (nsr)
            {
                case 1: return 8000;
                case 2: return 16000;
                case 3: return 32000;
                case 4: return 44100;
                case 5: return 48000;
                case 6: return 88200;
                case 7: return 96000;
                case 8: return 176400;
                case 9: return 192000;
                case 10: return 24000;
                default: return 0;
            }
        }

        public static ulong GetAAFFormatWithChannels(ulong format, uint channels)
        {
            // Clears bit 52 so the rebuilt value is a concrete format, not a flagged one.
            ulong withoutUt = format & 0xFFEF_FFFF_FFFF_FFFF;
            uint samplesPerFrame = (uint)(format >> 12 & 0x3FF);
            // Zeroes bits 12-31, then writes the new channel count back in with the original
            // samples-per-frame value.
            return (withoutUt & 0xFFFF_FFFF_0000_0FFF) + ((ulong)channels << 22) + ((ulong)samplesPerFrame << 12);
        }

        public static ulong CRFFormatFromSamplingRate(uint samplingRate)
        {
            // Multiples of 44100 such as 88200 pick the 44.1 kHz constant; 0 also passes this
            // test.
            if (samplingRate % 44100 == 0)
            {
                return CRF_44_1KHZ_FORMAT;
            }
            return CRF_48_0KHZ_FORMAT;
        }

        public static ICollection<ulong> ExpandFormats(IEnumerable<ulong> formats)
        {
            List<ulong> result = new List<ulong>();
            foreach (ulong format in formats)
            {
                if (StreamFormatSubtype(format) == IAvdeccStream.AAF_SUBTYPE && IsUtBitSet(format))
                {
                    // An entry whose field reads 8 yields eight formats with 1 to 8 channels; a
                    // field of 0 yields none.
                    for (uint channels = 1; channels <= GetChannels(format); channels++)
                    {
                        result.Add(GetAAFFormatWithChannels(format, channels));
                    }
                }
                else
                {
                    result.Add(format);
                }
            }
            return result;
        }

        public static ulong FindStreamFormatMatchingChannels(ICollection<ulong> formats, uint channelsNo, uint? samplingRate)
        {
            if (formats.Any(IsCRFFormat))
            {
                // CRF entries ignore channelsNo and samplingRate; First cannot throw because Any
                // was true.
                if (formats.Contains(CRF_48_0KHZ_FORMAT))
                {
                    return CRF_48_0KHZ_FORMAT;
                }
                return formats.First(IsCRFFormat);
            }

            IEnumerable<ulong> candidates = formats.Where(f => IsAAF(f) && GetChannels(f) == channelsNo);
            ulong result = 0;
            if (samplingRate.HasValue)
            {
                // With no rate match, result stays 0 and the first channel match is used instead,
                // or 0 if there is none.
                result = candidates.FirstOrDefault(f => GetFrequency(f) == samplingRate, 0UL);
            }
            if (result == 0)
            {
                return candidates.FirstOrDefault();
            }
            return result;
        }

        public static ulong FindStreamFormatMatchingSampleRate(ICollection<ulong> formats, uint samplingRate, ulong currentFormat)
        {
            if (formats.Any(IsCRFFormat))
            {
                ulong crfFormat = CRFFormatFromSamplingRate(samplingRate);
                if (formats.Contains(crfFormat))
                {
                    return crfFormat;
                }
                return formats.First(IsCRFFormat);
            }

            IEnumerable<ulong> candidates = formats.Where(f => IsAAF(f) && GetFrequency(f) == samplingRate);
            // No AAF entry at this rate leaves currentFormat unchanged, even when it is 0.
            if (!candidates.Any())
            {
                return currentFormat;
            }

            if (currentFormat != 0)
            {
                // Keeps the current channel count when currentFormat is AAF; otherwise this
                // returns the numerically largest candidate.
                return candidates.FirstOrDefault(f => GetChannels(f) == GetChannels(currentFormat) && IsAAF(currentFormat), candidates.Max());
            }

            // Without a current format, prefers 8, then 4, 2 and 1 channels before falling back to
            // the largest value.
            foreach (uint channels in new List<uint>() { 8, 4, 2, 1 })
            {
                foreach (ulong format in candidates)
                {
                    if (GetChannels(format) == channels)
                    {
                        return format;
                    }
                }
            }
            return candidates.Max();
        }
    }
}
