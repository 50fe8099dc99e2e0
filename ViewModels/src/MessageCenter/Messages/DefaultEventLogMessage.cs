/*
 * Builds the display text for a log entry by running a chain of small static steps that share
 * state through ref parameters. A step either sets next to the index of the following step and
 * returns null, or sets done to 0 and returns the finished string. The selection steps turn the
 * notification type into an index with branch-free arithmetic. The resolving steps call
 * ResolveEventLogMessageLocalization with the entry's type plus the system name, the text,
 * controller details or no arguments, or take the raw text, and leave the result in str.
 */
using CommunityToolkit.Mvvm.Messaging;
using Communication.Interfaces.MessageCenter;
using Model.MessageCenter;
using ViewModels.Services.Interfaces;

namespace ViewModels.MessageCenter.Messages
{
    public partial class DefaultEventLogMessage : EventLogMessage
    {
        private static nint[] _stateTable;

        /// <summary>
        /// Stores the entry's type in the shared type slot, which the other selection steps read,
        /// then maps it to the next index. Types 13 through 27 give type minus 1 (13 gives 12, 20
        /// gives 19, 27 gives 26), and any other type gives 27.
        /// </summary>
        private static string SelectByNotificationType(
            ref int next,
            ref int done,
            ref int spare,
            ref NotificationType type,
            ref string str,
            ref uint? ushortUshortConverterCopy,
            ref uint uint64Decode,
            ref object boxedValue,
            ref int? storedCount,
            ref int? missingCount,
            LogMessage logMessage,
            ILocalizationService localizationService)
        {
            var notificationType = logMessage.Type;
            type = notificationType;
            var num3 = (int)type;
            var changed = num3 - 13;
            // The unsigned cast folds both range checks into one: a type below 13 makes changed
            // negative, which is huge as a uint, so cmp is true exactly when type is outside
            // 13..27.
            var cmp = (uint)changed > 14u;
            var asInt = System.Convert.ToInt32(cmp);
            var diff = changed - 15;
            // When asInt is 0 this is changed + 12. When it is 1, the diff term cancels changed
            // and leaves 15 + 12 = 27; for example, type 5 gives changed -8, which is out of
            // range, so selector is 27.
            var selector = changed - diff * asInt + 12;
            next = selector;
            return default;
        }

        /// <summary>
        /// Localizes the type with the name of the entry's SystemId as the argument, keeps the text
        /// in str and continues at index 11, the same index the text, raw-text and controller steps
        /// use.
        /// </summary>
        private static string ResolveWithSystemName(
            ref int next,
            ref int done,
            ref int spare,
            ref NotificationType type,
            ref string str,
            ref uint? ushortUshortConverterCopy,
            ref uint uint64Decode,
            ref object boxedValue,
            ref int? storedCount,
            ref int? missingCount,
            LogMessage logMessage,
            ILocalizationService localizationService)
        {
            var resolveEventLogMessageLocalization = localizationService.ResolveEventLogMessageLocalization(
                logMessage.Type,
                logMessage.SystemId.Name);
            str = resolveEventLogMessageLocalization;
            next = 11;
            return default;
        }

        /// <summary>
        /// Same as ResolveWithSystemName, but passes the entry's own text as the argument.
        /// </summary>
        private static string ResolveWithText(
            ref int next,
            ref int done,
            ref int spare,
            ref NotificationType type,
            ref string str,
            ref uint? ushortUshortConverterCopy,
            ref uint uint64Decode,
            ref object boxedValue,
            ref int? storedCount,
            ref int? missingCount,
            LogMessage logMessage,
            ILocalizationService localizationService)
        {
            var resolveEventLogMessageLocalization = localizationService.ResolveEventLogMessageLocalization(
                logMessage.Type,
                logMessage.Text);
            str = resolveEventLogMessageLocalization;
            next = 11;
            return default;
        }

        /// <summary>
        /// Uses the entry's text without localizing it, replacing a null text with an empty string.
        /// </summary>
        private static string UseRawText(
            ref int next,
            ref int done,
            ref int spare,
            ref NotificationType type,
            ref string str,
            ref uint? ushortUshortConverterCopy,
            ref uint uint64Decode,
            ref object boxedValue,
            ref int? storedCount,
            ref int? missingCount,
            LogMessage logMessage,
            ILocalizationService localizationService)
        {
            var text = logMessage.Text ?? string.Empty;
            str = text;
            next = 11;
            return default;
        }

        /// <summary>
        /// Final step that returns the string built by the earlier steps. Setting done to 0
        /// ends the step sequence.
        /// </summary>
        private static string ReturnMessage(
            ref int next,
            ref int done,
            ref int spare,
            ref NotificationType type,
            ref string str,
            ref uint? ushortUshortConverterCopy,
            ref uint uint64Decode,
            ref object boxedValue,
            ref int? storedCount,
            ref int? missingCount,
            LogMessage logMessage,
            ILocalizationService localizationService)
        {
            var result = str;
            done = 0;
            return result;
        }

        /// <summary>
        /// Reads the type stored by SelectByNotificationType: 10003 and 10004 lead to index 5, and
        /// every other type leads to 3.
        /// </summary>
        private static string SelectByExtendedType(
            ref int next,
            ref int done,
            ref int spare,
            ref NotificationType type,
            ref string str,
            ref uint? ushortUshortConverterCopy,
            ref uint uint64Decode,
            ref object boxedValue,
            ref int? storedCount,
            ref int? missingCount,
            LogMessage logMessage,
            ILocalizationService localizationService)
        {
            var num3 = (int)type - 10003;
            // As above, the unsigned compare covers both ends: num3 is 0 or 1 only for those two
            // types.
            var cmp1 = (uint)num3 > 1u;
            var asInt1 = System.Convert.ToInt32(cmp1);
            // Out of range, asInt1 is 1, so (1 - 1) zeroes the term and the result is 3. In range,
            // (0 - 1) * -1 * 2 = 2, so the result is 5.
            var selector = (asInt1 + -1) * -1 * 2 + 3;
            next = selector;
            return default;
        }

        /// <summary>
        /// Localizes the type with an empty argument array and, unlike the other resolving steps,
        /// ends the sequence itself by returning str.
        /// </summary>
        private static string ResolveWithoutArguments(
            ref int next,
            ref int done,
            ref int spare,
            ref NotificationType type,
            ref string str,
            ref uint? ushortUshortConverterCopy,
            ref uint uint64Decode,
            ref object boxedValue,
            ref int? storedCount,
            ref int? missingCount,
            LogMessage logMessage,
            ILocalizationService localizationService)
        {
            str = localizationService.ResolveEventLogMessageLocalization(
                logMessage.Type,
                new object[0]);

            var result = str;
            done = 0;
            return result;
        }

        /// <summary>
        /// Localizes the type with three arguments: the controller group, the controller name and
        /// the controller count plus one. A count of 2 is passed as 3, and a missing count is
        /// passed as null rather than 1.
        /// </summary>
        private static string ResolveWithControllerInfo(
            ref int next,
            ref int done,
            ref int spare,
            ref NotificationType type,
            ref string str,
            ref uint? ushortUshortConverterCopy,
            ref uint uint64Decode,
            ref object boxedValue,
            ref int? storedCount,
            ref int? missingCount,
            LogMessage logMessage,
            ILocalizationService localizationService)
        {
            var localization = localizationService;

            var type2 = logMessage.Type;

            var args = new object[3];
            args[0] = logMessage.ControllerGroup;
            args[1] = logMessage.ControllerName;

            var index = 2;

            var controllersCount = logMessage.ControllersCount;
            // The count is copied into the shared storedCount slot and checked for a value before
            // one is added, so a null never reaches the addition.
            storedCount = controllersCount;

            int? plusOne;
            if (!storedCount.HasValue)
            {
                missingCount = null;
                plusOne = missingCount;
            }
            else
            {
                plusOne = new int?(storedCount.GetValueOrDefault() + 1);
            }

            // The int? is boxed into the object array, so a null count becomes a null element.
            args[index] = plusOne;

            var resolveEventLogMessageLocalization = localization.ResolveEventLogMessageLocalization(type2, args);
            str = resolveEventLogMessageLocalization;
            next = 11;
            return default;
        }

        /// <summary>
        /// Type 10005 leads to index 7 (1 * 3 + 4), and every other type leads to 4.
        /// </summary>
        private static string SelectByControllerType(
            ref int next,
            ref int done,
            ref int spare,
            ref NotificationType type,
            ref string str,
            ref uint? ushortUshortConverterCopy,
            ref uint uint64Decode,
            ref object boxedValue,
            ref int? storedCount,
            ref int? missingCount,
            LogMessage logMessage,
            ILocalizationService localizationService)
        {
            var asInt10005 = System.Convert.ToInt32(type == (NotificationType)10005);
            var scaled = asInt10005 * 3;
            var selector = scaled + 4;
            next = selector;
            return default;
        }

        /// <summary>
        /// Continues at index 10 without any test.
        /// </summary>
        private static string SelectFallback(
            ref int next,
            ref int done,
            ref int spare,
            ref NotificationType type,
            ref string str,
            ref uint? ushortUshortConverterCopy,
            ref uint uint64Decode,
            ref object boxedValue,
            ref int? storedCount,
            ref int? missingCount,
            LogMessage logMessage,
            ILocalizationService localizationService)
        {
            next = 10;
            return default;
        }

    }
}
