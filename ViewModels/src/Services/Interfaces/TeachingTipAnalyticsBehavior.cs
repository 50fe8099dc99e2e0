/*
 * Tells how a tip action is reported: default, silent, or as a followed action.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ViewModels.Services.Interfaces;

public enum TeachingTipAnalyticsBehavior
{
    Default,
    Silent,
    AsFollowedAction
}
