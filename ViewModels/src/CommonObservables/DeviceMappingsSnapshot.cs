/*
 * Pairs one device with a nested map from input stream to channel number to the clusters that
 * channel feeds, and flattens that map into a set of channel mapping records.
 */
using System.Collections.Generic;
using System.Linq;
using Model.DynamicMappings;

namespace ViewModels.CommonObservables;

public class DeviceMappingsSnapshot
{
   private readonly ObservableDevice device;
   /// <summary>
   /// Keyed first by stream and then by channel number, and each channel can map to several
   /// clusters.
   /// </summary>
   private readonly IReadOnlyDictionary<ObservableInputStream, IReadOnlyDictionary<uint, IReadOnlySet<ObservableInputCluster>>> inputMappings;

   public DeviceMappingsSnapshot(ObservableDevice device,
      IReadOnlyDictionary<ObservableInputStream, IReadOnlyDictionary<uint, IReadOnlySet<ObservableInputCluster>>> inputMappings)
   {
      this.device = device;
      this.inputMappings = inputMappings;
   }

   public ObservableDevice Device => this.device;

   public IReadOnlyDictionary<ObservableInputStream, IReadOnlyDictionary<uint, IReadOnlySet<ObservableInputCluster>>> InputMappings => this.inputMappings;

   public ISet<ChannelMapping> ToChannelMappings()
   {
      var channelMappings = new HashSet<ChannelMapping>();
      foreach (var (stream, channels) in this.InputMappings)
      {
         foreach (var (channel, clusters) in channels)
         {
            foreach (var cluster in clusters)
            {
               // Adds one mapping for each stream, channel and cluster combination, so a stream
               // with no channels or a channel with an empty cluster set adds nothing.
               channelMappings.Add(new ChannelMapping((uint)stream.Index, channel, cluster.Index));
            }
         }
      }

      return channelMappings;
   }
}
