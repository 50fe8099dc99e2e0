/*
 * Analytics identifiers for actions reachable by hotkey, prefixed by the screen or area they
 * belong to, with Escape standing alone.
 */
namespace Model.Analytics;

public enum HotkeyAction
{
	/// <summary>
	/// Values are explicit and run from 0 to 24 with no gaps, so a new member should take 25 to
	/// leave every existing value unchanged.
	/// </summary>
	Main_SelectTab = 0,
	Main_NextPreviousTab = 1,
	Main_EventLogToggle = 2,
	
	Menu_Help = 3,
	Menu_LoadNetworkState = 4,
	Menu_SaveNetworkState = 5,
	
	Overview_Filter = 6,
	Overview_ExpandCollapse = 7,
	
	Routing_Filter = 8,
	Routing_Listeners_ExpandCollapse = 9,
	Routing_QuickSelectGroup_Create = 10,
	Routing_Talkers_ExpandCollapse = 11,
	
	Devices_Filter = 12,
	Devices_RemoveVirtual = 13,
	Devices_EntityPicker_Filter = 14,
	
	Network_ClearAllErrors = 15,
	Network_ClearSelectedError = 16,
	Network_Diagram_ZoomToFit = 17,
	Network_Diagram_Search = 18,
	
	CBR_QuickSelectGroup_Create = 19,
	CBR_CollapseExpandItems = 20,
	CBR_ToggleRoutingOpen = 21,
	CBR_ToggleDevicesFilter = 22,
	CBR_ToggleChannelAndStreamsFilter = 23,
	Escape = 24,
}
