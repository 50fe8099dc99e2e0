/*
 * Turns the primary and secondary sides of redundant connection states into localized status text
 * and bindable flags. Derived classes call the protected resolvers with one state or a collection.
 * A collection is first reduced to one state per side, then a private per-side resolver writes the
 * observable properties and returns the text. The CommunityToolkit source generator turns each
 * `[ObservableProperty]` field into a property that raises change notifications, so bound views
 * follow every write.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Utils;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ViewModels.Controls;

public abstract partial class ConnectionsStatusViewModelBase : ObservableObject, IConnectionsStatusViewModel
{
	#region Variables declarations

	/// <summary>
	/// Used for every status string; the error text comes from its stream-error lookup.
	/// </summary>
	protected readonly ILocalizationService _localizationService;
	/// <summary>
	/// Generated as PrimaryTextStatus; it is empty while the primary side is Connected.
	/// </summary>
	[ObservableProperty]
	private string _primaryTextStatus;
	[ObservableProperty]
	private string _secondaryTextStatus;
	[ObservableProperty]
	private bool _isPrimaryConnected;
	[ObservableProperty]
	private bool _isSecondaryConnected;

	/// <summary>
	/// Visible and Online flags are only written in the Connected case, so their meaning for other
	/// states is left to derived classes.
	/// </summary>
	[ObservableProperty]
	private bool _isPrimaryVisible;
	[ObservableProperty]
	private bool _isSecondaryVisible;
	[ObservableProperty]
	private bool _isPrimaryOnline;
	[ObservableProperty]
	private bool _isSecondaryOnline;
	#endregion

	protected ConnectionsStatusViewModelBase(ILocalizationService localizationService)
	{
		_localizationService = localizationService;
	}

	#region IDisposable

	/// <summary>
	/// Abstract so each derived class releases whatever subscriptions it holds.
	/// </summary>
	public abstract void Dispose();

	#endregion

	#region Protected methods definition

	protected string ResolvePrimaryStatusText(RedundantConnectionState connectionState)
	{
		return ResolvePrimaryStatusText(connectionState.Primary, connectionState.PrimaryError);
	}

	protected string ResolveSecondaryStatusText(RedundantConnectionState connectionState)
	{
		return ResolveSecondaryStatusText(connectionState.Secondary, connectionState.SecondaryError);
	}

	protected string ResolvePrimaryStatusText(IEnumerable<RedundantConnectionState> connectionStates)
	{
		// Projects only the primary side of each entry, so the secondary side has no effect on
		// which state is chosen.
		var stateToDisplay =
			ResolveStateToDisplay(connectionStates.Select(connectionState =>
				                      new ConnectionStateDetails(connectionState.Primary, connectionState.PrimaryError)));

		return ResolvePrimaryStatusText(stateToDisplay.State, stateToDisplay.ErrorType);
	}

	protected string ResolveSecondaryStatusText(IEnumerable<RedundantConnectionState> connectionStates)
	{
		var stateToDisplay =
			ResolveStateToDisplay(connectionStates.Select(connectionState =>
				                      new ConnectionStateDetails(connectionState.Secondary, connectionState.SecondaryError)));

		return ResolveSecondaryStatusText(stateToDisplay.State, stateToDisplay.ErrorType);
	}

	#endregion

	#region Private methods definition

	private ConnectionStateDetails ResolveStateToDisplay(IEnumerable<ConnectionStateDetails> states)
	{
		// Copying into a list lets the sequence be enumerated several times below without
		// re-running the Select projection.
		var statesList = new List<ConnectionStateDetails>();
		statesList.AddRange(states);
		states = statesList;
		// Identical entries need no choice, so the first is used. Otherwise the first element of
		// the chosen order is shown.
		return states.AreAllEqual() ? states.First() : OrderedStatusesSmartHistory(states).First();
	}

	private IEnumerable<ConnectionStateDetails> OrderedStatusesSmartHistory(
		IEnumerable<ConnectionStateDetails> states
	)
	{
		// For example, with [Connected, Error(x)] the first Connected entry is the head, so
		// Connected is shown. With [Disconnected(null), Connected] the first error is sought
		// instead, giving the default value when no entry has an error.
		var firstConnected =
			states.FirstOrDefault(state =>
				       state.State == ConnectionState.Connected);

		if (firstConnected != default)
		{
			// Equals here compares values, because ConnectionStateDetails is a record struct.
			return firstConnected.Equals(states.First()) ? states : FirstOrDefaultError(states);
		}

		// With no Connected entry, the first entry in input order is shown.
		return states;
	}

	private IEnumerable<ConnectionStateDetails> FirstOrDefaultError(
		IEnumerable<ConnectionStateDetails> connectionStateDetails
	)
	{
		// Always yields one element, so the First call in ResolveStateToDisplay never sees an
		// empty sequence from this path.
		return [connectionStateDetails.FirstOrDefault(connectionState => connectionState.ErrorType is not null)];
	}

	/// <summary>
	/// The state decides the primary text; errorType is read only for the Error state. The Online and Visible
	/// flags are set only in the Connected case, so in other states they keep their earlier values.
	/// </summary>
	private string ResolvePrimaryStatusText(ConnectionState state, StreamConnectionErrorType? errorType)
	{
		// Cleared before the switch so only the Connected case leaves it true.
		IsPrimaryConnected = false;

		#region State

		switch (state)
		{
			case ConnectionState.Connected:

				IsPrimaryOnline = true;
				IsPrimaryVisible = false;
				IsPrimaryConnected = true;
				PrimaryTextStatus = string.Empty;

				return PrimaryTextStatus;
			case ConnectionState.Error:

				PrimaryTextStatus = _localizationService.ResolveStreamConnectionErrorLocalization(errorType);

				break;
			case ConnectionState.Disconnected:

				PrimaryTextStatus =
					ResolveLocalization("ConnectionStatus_Disconnected");

				break;
			case ConnectionState.Unavailable:

				PrimaryTextStatus =
					ResolveLocalization("ConnectionStatus_Unavailable");

				break;

			// An unlisted enum value fails loudly instead of showing stale text.
			default: throw new ArgumentOutOfRangeException("state", state, null);
		}

		#endregion

		return PrimaryTextStatus;
	}

	private string ResolveSecondaryStatusText(
		ConnectionState state,
		StreamConnectionErrorType? errorType
	)
	{
		// Mirrors the primary resolver, except for the error override after the switch.
		IsSecondaryConnected = false;

		switch (state)
		{
			case ConnectionState.Connected:

				IsSecondaryVisible = false;
				IsSecondaryOnline = true;
				IsSecondaryConnected = true;
				SecondaryTextStatus = string.Empty;

				return SecondaryTextStatus;
			case ConnectionState.Error:

				SecondaryTextStatus = _localizationService.ResolveStreamConnectionErrorLocalization(errorType);

				break;
			case ConnectionState.Disconnected:

				SecondaryTextStatus =
					ResolveLocalization("ConnectionStatus_Disconnected");

				break;
			case ConnectionState.Unavailable:

				SecondaryTextStatus =
					ResolveLocalization("ConnectionStatus_Unavailable");

				break;
			default: throw new ArgumentOutOfRangeException(nameof(state), state, null);
		}

		#region Error

		// Unlike the primary side, a non-null errorType replaces the text even for Disconnected or
		// Unavailable.
		if (errorType is null)
		{
			return SecondaryTextStatus;
		}

		SecondaryTextStatus = _localizationService.ResolveStreamConnectionErrorLocalization(errorType);

		#endregion

		return SecondaryTextStatus;
	}

	private string ResolveLocalization(string key, bool onlySentence = true, params object[] format)
	{
		var localization = _localizationService.ResolveLocalization(key, format);

		// Every call in this class relies on the default true, which returns the text unchanged.
		if (onlySentence)
		{
			return localization;
		}

		// Sentence-cases the text. For example, "NO SIGNAL" becomes "No signal".
		localization = localization.ToLower();
		var firstLetter = char.ToUpper(localization[0]);

		localization = firstLetter +
		               localization[1..];

		return localization;
	}

	#endregion

	#region Nested types

	/// <summary>
	/// Value equality lets the AreAllEqual check and the Connected-head comparison compare both
	/// State and ErrorType.
	/// </summary>
	protected record struct ConnectionStateDetails(ConnectionState State, StreamConnectionErrorType? ErrorType);

	#endregion
}
