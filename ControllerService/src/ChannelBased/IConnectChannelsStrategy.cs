/*
 * Declares a swappable strategy for connecting a channel target, given the talker's state and each
 * entity's configuration.
 */
using System.Collections.Generic;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService.ChannelBased
{
    public interface IConnectChannelsStrategy
    {
        bool Connect(ChannelConnection target, TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> configurations);
    }
}
