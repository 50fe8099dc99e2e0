using System;
using System.Collections.Immutable;
using System.Linq;
using Model.SystemId;
using DeviceMilanCompliance = Model.MilanCompliance;

namespace Model.Controller
{
	/// <summary>
	/// An immutable set of device criteria. Each nullable property is left unchecked when it is
	/// null, and defaults give the AllDevices filter.
	/// </summary>
	public sealed record DevicesFilter
	{
		#region Predefined filters

		/// <summary>
		/// All devices, no filter settings applied.
		/// </summary>
		public static readonly DevicesFilter AllDevices = new();

		/// <summary>
		/// All online devices, no selected system or Milan compliance applied.
		/// </summary>
		public static readonly DevicesFilter AllOnlineDevices = new()
		{
			IsOnline = true,
			MilanCompliance = AllowedMilanCompliance.Any,
		};

		/// <summary>
		/// All certified online devices, no selected system applied.
		/// </summary>
		public static readonly DevicesFilter OnlineMilan = new()
		{
			IsOnline = true,
			MilanCompliance = AllowedMilanCompliance.Milan,
		};

		/// <summary>
		/// All certified online devices in the current system.
		/// </summary>
		public static readonly DevicesFilter OnlineForCurrentSystem = OnlineMilan with { IsInCurrentSystem = true };

		/// <summary>
		/// All offline devices, no filter settings applied.
		/// </summary>
		public static readonly DevicesFilter AllOfflineDevices = new()
		{
			IsOnline = false,
			MilanCompliance = AllowedMilanCompliance.Any,
		};

		#endregion

		#region Properties

		/// <summary>
		/// True if the selected system must be in the current system; otherwise, False.
		/// Null if it does not matter whether the selected system is the current system or not.
		/// </summary>
		public bool? IsInCurrentSystem { get; init; }

		/// <summary>
		/// The allowed Milan compliance values.
		/// </summary>
		public AllowedMilanCompliance MilanCompliance { get; init; } = AllowedMilanCompliance.Any;

		/// <summary>
		/// True if the device must be online; otherwise, False.
		/// Null if it does not matter whether the device is online or not.
		/// </summary>
		public bool? IsOnline { get; init; }

		/// <summary>
		/// True if the device must be a listener; otherwise, False.
		/// Null if it does not matter whether the device is a listener or not.
		/// </summary>
		public bool? IsListener { get; init; }

		/// <summary>
		/// True if the device must be a talker; otherwise, False.
		/// Null if it does not matter whether the device is a talker or not.
		/// </summary>
		public bool? IsTalker { get; init; }

		/// <summary>
		/// True if the device must be a virtual adapter; otherwise, False.
		/// Null if it does not matter whether the device is virtual or not.
		/// </summary>
		public bool? IsVirtual { get; init; }

		/// <summary>
		/// True if the device must support Redundant Control; otherwise, False.
		/// Null if it does not matter whether the device supports Redundant Control or not.
		/// </summary>
		public bool? SupportsRedundantControl { get; init; }

		/// <summary>
		/// The allowed systems.
		/// </summary>
		public DevicesFilterSystem? Systems { get; init; }

		#endregion

		#region Exceptions

		/// <summary>
		/// Exception that occurs while combining filters.
		/// </summary>
		private class FilterCombineException : Exception;

		#endregion

		#region Combining

		/// <summary>
		/// "Combines" this filter with the specified filter -
		/// returns a new <see cref="DevicesFilter"/> object,
		/// which returns a device as matching if and only if
		/// it matches both filters.
		/// </summary>
		/// <param name="other">The filter to combine with.</param>
		/// <returns>The combined filter, or null if the filters contradict each other.</returns>
		public DevicesFilter? Combine(DevicesFilter other)
		{
			// A contradiction in any property aborts the whole combine through
			// FilterCombineException, so a filter is never returned half-built.
			DevicesFilter? result;

			try
			{
				result = new DevicesFilter
				{
					IsOnline = CombineAnd(IsOnline, other.IsOnline),
					MilanCompliance = CombineAnd(MilanCompliance, other.MilanCompliance),
					IsInCurrentSystem = CombineAnd(IsInCurrentSystem, other.IsInCurrentSystem),
					IsListener = CombineAnd(IsListener, other.IsListener),
					IsTalker = CombineAnd(IsTalker, other.IsTalker),
					IsVirtual = CombineAnd(IsVirtual, other.IsVirtual),
					SupportsRedundantControl = CombineAnd(SupportsRedundantControl, other.SupportsRedundantControl),
					Systems = CombineAnd(Systems, other.Systems),
				};
			}
			catch (FilterCombineException)
			{
				result = null;
			}

			return result;
		}

		private static bool? CombineAnd(bool? first, bool? second)
		{
			// Equal values, including two nulls, keep that value. A null on one side means "don't
			// care", so the other side wins.
			if (first == second)
			{
				return first;
			}
			else if (first == null)
			{
				return second;
			}
			else if (second == null)
			{
				return first;
			}
			else
			{
				// Both criteria are set and contradict each other.
				throw new FilterCombineException();
			}
		}

		private static AllowedMilanCompliance CombineAnd(AllowedMilanCompliance first, AllowedMilanCompliance second)
		{
			AllowedMilanCompliance milanIntersection = first & second;
			// A zero intersection means the two filters share no compliance level, so they
			// contradict each other.
			if (milanIntersection == 0)
			{
				throw new FilterCombineException();
			}

			return milanIntersection;
		}

		private static DevicesFilterSystem? CombineAnd(DevicesFilterSystem? first, DevicesFilterSystem? second)
		{
			// Identical references, including two nulls, need no merging.
			if (ReferenceEquals(first, second))
			{
				return first;
			}
			else if (first == null && second != null)
			{
				return second;
			}
			else if (first != null && second == null)
			{
				return first;
			}
			else if (first == null || second == null)
			{
				return null;
			}
			else
			{
				IImmutableSet<DeviceSystem> excludeUnion =
					ImmutableHashSet.Create([.. first.Exclude, .. second.Exclude]);

				// An empty include set puts no limit on systems, so when both sides are empty only
				// the exclusions carry over.
				if (first.Include.Count == 0 && second.Include.Count == 0)
				{
					return new DevicesFilterSystem { Exclude = excludeUnion };
				}

				IImmutableSet<DeviceSystem> includeIntersection;
				// An empty include set on one side must not be intersected, because doing so would
				// wipe out the other side's includes.
				if (first.Include.Count == 0)
				{
					includeIntersection = second.Include;
				}
				else if (second.Include.Count == 0)
				{
					includeIntersection = first.Include;
				}
				else
				{
					includeIntersection = first.Include.Intersect(second.Include);
				}

				// Systems named in both an include and an exclude set are dropped from the include
				// list and kept out of the returned exclude set. For example, with includes {A, B}
				// and excludes {B, C}, the result includes {A} and excludes {C}.
				IImmutableSet<DeviceSystem> notIncludeIntersection = includeIntersection.Intersect(excludeUnion);
				includeIntersection = includeIntersection.Except(notIncludeIntersection);
				// If every included system was removed, no device can satisfy both filters, so the
				// combine fails and the caller gets null.
				if (includeIntersection.Count == 0)
				{
					throw new FilterCombineException();
				}

				return new DevicesFilterSystem
				{
					Include = includeIntersection,
					Exclude = excludeUnion.Except(notIncludeIntersection),
				};
			}
		}

		#endregion

		#region Match device predicates

		public bool SystemsMatch(IDevice device, IDeviceSystemService allDevicesSystemService)
		{
			// The current-system check applies only when a service is supplied; a null service
			// skips it and checks Systems alone.
			if (allDevicesSystemService != null
				&& !CheckFilter(IsInCurrentSystem, allDevicesSystemService.IsSelectedSystemContainsSystem(device.SystemInfo)))
			{
				return false;
			}

			// A null Systems matches every device. Otherwise the device must match the Systems
			// criteria.
			return Systems?.MatchDevice(device) != false;
		}

		public bool CapabilitiesMatch(IDevice device)
		{
			return CheckFilter(IsListener, device.IsListener)
				&& CheckFilter(IsTalker, device.IsTalker)
				&& CheckFilter(SupportsRedundantControl, device.SupportsRedundantControl)
				&& CheckFilter(IsVirtual, device.IsVirtual);
		}

		public bool MilanMatches(IDevice device)
		{
			// Any matches every device without looking at its compliance, even one outside the
			// three known values.
			if (MilanCompliance == AllowedMilanCompliance.Any)
			{
				return true;
			}

			// A device's compliance passes only if the filter allows its flag. Unknown values
			// never match.
			return device.MilanCompliance switch
			{
				DeviceMilanCompliance.Certified =>
					(MilanCompliance & AllowedMilanCompliance.Certified) != 0,
				DeviceMilanCompliance.NotCertified =>
					(MilanCompliance & AllowedMilanCompliance.NotCertified) != 0,
				DeviceMilanCompliance.NonMilan =>
					(MilanCompliance & AllowedMilanCompliance.NonMilan) != 0,
				_ =>
					false,
			};
		}

		public bool MatchDeviceFilter(IDevice device, IDeviceSystemService allDevicesSystemService)
		{
			// The checks run in order and stop at the first one that fails.
			return CheckFilter(IsOnline, device.IsOnline)
				&& SystemsMatch(device, allDevicesSystemService)
				&& CapabilitiesMatch(device)
				&& MilanMatches(device);
		}

		/// <summary>
		/// A null filter value accepts both true and false device values.
		/// </summary>
		private static bool CheckFilter(bool? filterValue, bool deviceValue)
		{
			if (!filterValue.HasValue)
			{
				return true;
			}

			return filterValue == deviceValue;
		}

		#endregion
	}
}
