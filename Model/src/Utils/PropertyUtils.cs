/*
 * Assigns a value to a field only when it differs, returning whether it changed and optionally
 * building a PropertyChangedDetails. Single values are compared with object.Equals, and lists
 * element by element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace Model.Utils
{
    public static class PropertyUtils
    {
        public static bool AssignIfDifferent<T>(ref T field, T newValue, string propertyName, [NotNullWhen(true)] out PropertyChangedDetails<T>? changedDetails)
        {
            // Static Equals treats two nulls as equal, so null to null reports no change.
            if (!Equals(field, newValue))
            {
                // The details are built before the assignment, while field still holds the old
                // value.
                changedDetails = new PropertyChangedDetails<T>(propertyName, newValue, field);
                field = newValue;
                return true;
            }
            changedDetails = null;
            return false;
        }

        public static bool AssignIfDifferent<T>(ref T field, T newValue)
        {
            if (!Equals(field, newValue))
            {
                field = newValue;
                return true;
            }
            return false;
        }
        #region Specializations
        /// <summary>
        /// A specialization of AssignIfDifferent for Lists.
        /// </summary>
        public static bool AssignListIfDifferent<T>(ref List<T> field, List<T> newValue, string propertyName, [NotNullWhen(true)] out PropertyChangedDetails<List<T>>? changedDetails)
        {
            // Contents are compared, not references: an equal list in the same order leaves the
            // old instance in place. A null field or newValue makes SequenceEqual throw.
            if (!field.SequenceEqual(newValue))
            {
                changedDetails = new PropertyChangedDetails<List<T>>(propertyName, newValue, field);
                field = newValue;
                return true;
            }
            changedDetails = null;
            return false;
        }
        /// <summary>
        /// A specialization of AssignIfDifferent for Lists.
        /// </summary>
        public static bool AssignListIfDifferent<T>(ref List<T> field, List<T> newValue)
        {
            if (!field.SequenceEqual(newValue))
            {
                field = newValue;
                return true;
            }
            return false;
        }
        #endregion Specializations
    }
}
