using System;
using System.Collections.Generic;
using System.Globalization;

namespace Model.Utils {
    /// <summary>
    /// IComparer that sorts strings using a natural string comparison, with the string comparison
    /// type the instance was configured for. Runs of digits are compared by their numeric value first.
    /// The logic is still very simplistic; it breaks strings with decimal points in odd ways.
    /// </summary>
    public class NaturalSortStringComparer : IComparer<string> {
        private readonly StringComparison _comparison;

        public static NaturalSortStringComparer OrdinalComparer { get; } = new NaturalSortStringComparer(StringComparison.Ordinal);

        public static NaturalSortStringComparer OrdinalIgnoreCaseComparer { get; } = new NaturalSortStringComparer(StringComparison.OrdinalIgnoreCase);

        public static NaturalSortStringComparer CurrentCultureComparer { get; } = new NaturalSortStringComparer(StringComparison.CurrentCulture);

        public static NaturalSortStringComparer CurrentCultureIgnoreCaseComparer { get; } = new NaturalSortStringComparer(StringComparison.CurrentCultureIgnoreCase);

        public static NaturalSortStringComparer InvariantCultureComparer { get; } = new NaturalSortStringComparer(StringComparison.InvariantCulture);

        public static NaturalSortStringComparer InvariantCultureIgnoreCaseComparer { get; } = new NaturalSortStringComparer(StringComparison.InvariantCultureIgnoreCase);

        public NaturalSortStringComparer(StringComparison comparison) {
            _comparison = comparison;
        }

        /// <summary>
        /// Null input skips segmenting, so nulls are ordered by string.Compare with the configured
        /// comparison type.
        /// </summary>
        public int Compare(string x, string y) {
            if (x == null || y == null) {
                return string.Compare(x, y, _comparison);
            }

            StringSegmentEnumerator s1 = GetSegments(x);
            StringSegmentEnumerator s2 = GetSegments(y);

            // Stops at the first string that runs out of segments; any tie after that is settled
            // by the length checks below.
            while (s1.MoveNext() && s2.MoveNext()) {
                if (s1.CurrentIsNumber && s2.CurrentIsNumber) {
                    // Runs too long for a long fail to parse and fall through to the text
                    // comparison, so "99999999999999999999" orders by characters, not value.
                    if (long.TryParse(s1.Current, NumberStyles.Integer, null, out long s1NumVal)
                        && long.TryParse(s2.Current, NumberStyles.Integer, null, out long s2NumVal)) {
                        int numberResult = s1NumVal.CompareTo(s2NumVal);
                        // Equal values can still differ in text, such as "07" and "7", so the text
                        // comparison below breaks that tie.
                        if (numberResult != 0) {
                            return numberResult;
                        }
                    }
                } else if (s1.CurrentIsNumber) {
                    // A digit run sorts before a text run at the same position, so "file1" comes
                    // before "filea".
                    return -1;
                } else if (s2.CurrentIsNumber) {
                    return 1;
                }

                int textResult = s1.Current.CompareTo(s2.Current, _comparison);
                if (textResult != 0) {
                    return textResult;
                }
            }

            // After equal segments the shorter string comes first, so "a01" (3 chars) sorts before
            // "a001" (4 chars).
            if (x.Length < y.Length) {
                return -1;
            }
            if (x.Length > y.Length) {
                return 1;
            }
            return 0;
        }

        private static StringSegmentEnumerator GetSegments(string s) {
            return new StringSegmentEnumerator(s);
        }

        /// <summary>
        /// Internal struct that handles partitioning the string into segments.
        /// </summary>
        private struct StringSegmentEnumerator {
            private readonly string _s;
            private int _start;
            private int _length;

            public StringSegmentEnumerator(string s) {
                _s = s;
                _start = -1;
                _length = 0;
                CurrentIsNumber = false;
            }

            public ReadOnlySpan<char> Current => _s.AsSpan(_start, _length);

            public bool CurrentIsNumber { get; private set; }

            public bool MoveNext() {
                // _start is -1 before the first call, so scanning begins at index 0; after that it
                // resumes right past the current segment.
                int i = _start < 0 ? 0 : _start + _length;
                if (i >= _s.Length) {
                    return false;
                }

                int start = i;
                bool isDigit = char.IsDigit(_s[i]);
                // Extends the run while each character stays on the same side of digit or
                // non-digit as the first, so "ab12cd" yields "ab", "12", "cd".
                while (++i < _s.Length && char.IsDigit(_s[i]) == isDigit) {
                }

                _start = start;
                _length = i - start;
                CurrentIsNumber = isDigit;
                return true;
            }
        }
    }
}
