using System.Collections.Generic;

namespace Model.Utils {
    internal class CombinedComparer<T> : IComparer<T> {
        private IComparer<T>[] _comparers;

        public CombinedComparer(IComparer<T>[] comparers) {
            _comparers = comparers;
        }

        public int Compare(T x, T y) {
            int result = 0;
            int index = 0;
            // Each comparer only runs while every earlier one has returned 0, so the first
            // non-zero result decides the order.
            while (result == 0 && index < _comparers.Length) {
                result = _comparers[index++].Compare(x, y);
            }
            return result;
        }
    }
}
