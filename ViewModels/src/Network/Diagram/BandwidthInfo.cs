/*
 * Sums the bandwidth of the stream connections shown on a network diagram and keeps observable
 * totals and a talker summary text up to date. Add and Remove change the connection list, then
 * Recalculate refreshes the total, the unknown-format flag and the text. Each talker's
 * PropertyChanged event also rebuilds the text, so a talker rename shows up without a
 * recalculation.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Controller;
using Model.StreamConnections;
using Model.StreamInfo;
using Model.Utils;
using System.Collections.Immutable;
using System.ComponentModel;

namespace ViewModels.Network.Diagram;

public partial class BandwidthInfo : ObservableObject, IBandwidthInfo
{
	[ObservableProperty]
	public string _connectionsInfoText = "No connections";

	[ObservableProperty]
	public bool _hasUnknownFormat = false;

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(BandwidthInMbps))]
	private ulong _bandwidthInBytesPerSecond = 0;

	public double BandwidthInMbps
	{
		get
		{
			// Divides by 1,000,000, so 2,500,000 gives 2.5.
			return BandwidthInBytesPerSecond/1_000_000.0;
		}
	}

	private readonly List<BandwidthInfoConnection> _connectionsInfo = [];

	public void Add(StreamConnection connection, DiagramEntity source, DiagramEntity target, StreamingFormat format)
	{
		// Removing the handler before adding it keeps one subscription when the same talker feeds
		// several connections.
		source.PropertyChanged -= TalkerPropertyChanged;
		source.PropertyChanged += TalkerPropertyChanged;

		_connectionsInfo.Add(new BandwidthInfoConnection(connection, source, target, format));
		Recalculate();
	}

	private void TalkerPropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		ConnectionsInfoText = BuildConnectionsInfoText();
	}

	public void Remove(StreamConnection connection)
	{
		if (connection == null)
			return;

		var info = _connectionsInfo.FirstOrDefault(ic => ic.Connection == connection);
		if (info == null)
			return;

		_connectionsInfo.Remove(info);

		// The handler stays attached while any remaining connection has the same talker entity id.
		var hasOtherTalkerConnections = _connectionsInfo
			.Any(ic => ic.Connection.TalkerEntityId == connection.TalkerEntityId);

		if (!hasOtherTalkerConnections)
			info.Talker.PropertyChanged -= TalkerPropertyChanged;

		Recalculate();
	}

	public void Clear()
	{
		foreach (var info in DistinctedInfo)
		{
			info.Talker.PropertyChanged -= TalkerPropertyChanged;
		}

		_connectionsInfo.Clear();
	}

	private void Recalculate()
	{
		ulong bw = 0;
		var hasUnknownFormat = false;
		// Each talker stream is counted once, so a 1,000-byte stream going to two listeners adds
		// 1,000, not 2,000.
		foreach (var bid in DistinctedInfo)
		{
			var format = bid.Format;
			bw += format.Bandwidth;
			// Zero bandwidth counts as unknown unless the format is CRF.
			if (format.Bandwidth == 0 && !format.IsCRF)
			{
				hasUnknownFormat = true;
			}
		}

		HasUnknownFormat = hasUnknownFormat;
		BandwidthInBytesPerSecond = bw;
		ConnectionsInfoText = BuildConnectionsInfoText();
	}

	public IImmutableSet<TalkerStreamId> GetStreamsSet()
	{
		return _connectionsInfo.Select(s => s.Connection.Id.Talker).ToImmutableHashSet();
	}

	/// <summary>
	/// Returns a boolean indicating if any of the streams is a CRF stream (<see cref="StreamingFormat.IsCRF"/>)
	/// </summary>
	public bool HasCRFStream => _connectionsInfo.Select(s => s.Format).Any(f => f.IsCRF);

	/// <summary>
	/// Keeps the first connection for each talker stream id.
	/// </summary>
	private IEnumerable<BandwidthInfoConnection> DistinctedInfo => _connectionsInfo.DistinctBy(info => info.Connection.Id.Talker);

	/// <summary>
	/// Returns a readable info about every talker
	/// </summary>
	private string BuildConnectionsInfoText()
	{
		if (_connectionsInfo.Count == 0)
			return "No connections";

		List<string> infos = [];
		// Grouping by talker entity gives one line per talker, using the format of its first
		// stream.
		var cg = DistinctedInfo
			.GroupBy(ci => ci.Talker);
		foreach (var i in cg)
		{
			var talkerName = i.Key.Name;
			StreamingFormat? talkerFormat = null;
			foreach (var s in i)
			{
				talkerFormat = s.Format;
				break;
			}

			// The format is shown only when it has at least one channel.
			infos.Add($"{talkerName}{(talkerFormat is { ChannelsCount: > 0 } ? $": {talkerFormat}" : null)}");
		}

		infos.Sort(Comparers.NaturalSortComparer);
		return string.Join('\n', infos);
	}

	private sealed record BandwidthInfoConnection(
		StreamConnection Connection,
		DiagramEntity Talker,
		DiagramEntity Listener,
		StreamingFormat Format
	);
}
