/*
 * Finds a vendor name for an identifier by checking three prefix-keyed tables, from the longest
 * prefix (36) to the shortest (24). The tables are shared static state that is filled lazily: the
 * first getter call runs InitOuisAsync once it sees _inited unset, and later calls return the
 * cached dictionaries. Both lookup methods go through the same three getters in the same order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Model.Controller;

namespace ViewModels.Utils
{
    public static partial class OUILookup
    {
        /// <summary>
        /// The three tables start empty and are handed out by reference, so callers see whatever
        /// InitOuisAsync has put in them.
        /// </summary>
        private static Dictionary<string, string>? _oui24 = new();
        private static Dictionary<string, string>? _oui28 = new();
        private static Dictionary<string, string>? _oui36 = new();

        /// <summary>
        /// Null means initialization has not finished. Any result from InitOuisAsync, true or
        /// false, counts as done, so later getter calls skip reloading.
        /// </summary>
        private static bool? _inited = null;

        public static ValueTask<Dictionary<string, string>?> GetOUI24()
        {
            // Once initialized, the dictionary is wrapped without allocating a Task. Otherwise
            // initialization runs on the thread pool and the table is returned after it completes.
            return _inited.HasValue
                ? new ValueTask<Dictionary<string, string>?>(_oui24)
                : new ValueTask<Dictionary<string, string>?>(Task.Run<Dictionary<string, string>?>(async () =>
                {
                    _inited = await InitOuisAsync();
                    return _oui24;
                }));
        }

        public static ValueTask<Dictionary<string, string>?> GetOUI28()
        {
            return _inited.HasValue
                ? new ValueTask<Dictionary<string, string>?>(_oui28)
                : new ValueTask<Dictionary<string, string>?>(Task.Run<Dictionary<string, string>?>(async () =>
                {
                    _inited = await InitOuisAsync();
                    return _oui28;
                }));
        }

        public static ValueTask<Dictionary<string, string>?> GetOUI36()
        {
            return _inited.HasValue
                ? new ValueTask<Dictionary<string, string>?>(_oui36)
                : new ValueTask<Dictionary<string, string>?>(Task.Run<Dictionary<string, string>?>(async () =>
                {
                    _inited = await InitOuisAsync();
                    return _oui36;
                }));
        }

        /// <summary>
        /// A null entityId returns null at once and never triggers table loading.
        /// </summary>
        public static async Task<string?> GetVendorByAssigneeIdAsync(EntityId? entityId)
        {
            if (!entityId.HasValue)
                return null;

            string? vendor = null;

            // The longest prefix is checked first so that a 36-bit assignment nested inside a
            // 24-bit block takes precedence over the broader entry.
            if (await GetOUI36() is { } v36 && v36.TryGetValue(entityId.Value.AsOui36, out vendor))
                return vendor;

            if (await GetOUI28() is { } v28 && v28.TryGetValue(entityId.Value.AsOui28, out vendor))
                return vendor;

            if (await GetOUI24() is { } v24 && v24.TryGetValue(entityId.Value.AsOui24, out vendor))
                return vendor;

            return null;
        }

        /// <summary>
        /// Uses the same most-specific-first order as GetVendorByAssigneeIdAsync, applied to the
        /// clock identifier's prefixes.
        /// </summary>
        public static async Task<string?> GetVendorByClockIdAsync(ClockId clockId)
        {
            string? vendor = null;

            if (await GetOUI36() is { } v36 && v36.TryGetValue(clockId.AsOui36, out vendor))
                return vendor;

            if (await GetOUI28() is { } v28 && v28.TryGetValue(clockId.AsOui28, out vendor))
                return vendor;

            if (await GetOUI24() is { } v24 && v24.TryGetValue(clockId.AsOui24, out vendor))
                return vendor;

            return null;
        }
    }
}
