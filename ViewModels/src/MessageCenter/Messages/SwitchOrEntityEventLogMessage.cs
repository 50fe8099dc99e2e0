/*
 * Each static method is one step of a sequence that works on the SwitchOrEntityEventLogMessage
 * passed as me and shares state through its ref parameters. A step either picks the following step
 * by writing a number into next or ends the sequence by writing done. One step reads the logged
 * EntityId into the shared entityId slot, one refreshes device info and branches on whether a
 * device exists, and the rest set up switch info.
 */
using System;
using CommunityToolkit.Mvvm.Messaging;
using Communication.Interfaces.MessageCenter;
using Model.Controller;
using Model.MessageCenter;
using ViewModels.Services.Interfaces;
using System.Runtime.CompilerServices;

namespace ViewModels.MessageCenter.Messages
{
    public partial class SwitchOrEntityEventLogMessage : EventLogMessage
    {
        private static nint[] _stateTable;

        private static void ReadEntityId(ref int next, ref int done, ref int spare, ref EntityId? entityId, ref TaskAwaiter<string> taskAwaiter, ref object boxedValue, ref string stack, ref string localBuilder, ref MacAddress? macAddress, ref EntityId item, SwitchOrEntityEventLogMessage me)
        {
            // An entry with an EntityId goes to step 8, one without goes to step 7.
            entityId = me._logMessage.EntityId;
            int num3;
            if (entityId != null)
            {
                num3 = 1;
            }
            else
            {
                num3 = 0;
            }
            num3 = num3 * 1;
            var num5 = num3 + 6;
            // The selector is computed from 0 or 1: an EntityId gives 1*1+6+1 = 8 and none gives
            // 0+6+1 = 7.
            next = num5 + 1;
        }
        private static void RefreshDeviceInfo(ref int next, ref int done, ref int spare, SwitchOrEntityEventLogMessage me)
        {
            // A device gives step 5, no device gives step 4.
            me.UpdateDeviceInfo();
            var num3 = me.Device == null ? 0 : 1;
            // After the refresh a device gives 1*1+4 = 5 and no device gives 0*1+4 = 4.
            var num4 = num3 * 1 + 4;
            next = num4;
        }
        private static void CompleteConstruction(ref int next, ref int done, ref int spare, SwitchOrEntityEventLogMessage me, LogMessage message, ILocalizationService _, IDevicesService __)
        {
            // The construction steps end with done set to 4, while the other steps end with 0.
            done = 4;
        }
        private static void InitializeAsSwitch(ref int next, ref int done, ref int spare, SwitchOrEntityEventLogMessage me, LogMessage message, ILocalizationService _, IDevicesService __)
        {
            // A switch entry is always marked online once its info is set up; no state from the
            // log message is read for it.
            me.UpdateDeviceInfoAsSwitch();
            me.IsOnline = true;
            done = 4;
        }
        private static void RefreshSwitchInfo(ref int next, ref int done, ref int spare, SwitchOrEntityEventLogMessage me)
        {
            me.UpdateDeviceInfoAsSwitch();
            done = 0;
        }
        private static void CompleteStep(ref int next, ref int done, ref int spare, SwitchOrEntityEventLogMessage me)
        {
            done = 0;
        }

    }
}
