using System.Collections.Generic;
using Avalonia.Markup.Xaml;
using System;

namespace TelbeVo.XamlUtils.DesignData;

/// <summary>
/// Placeholder for ItemsSource that will contain the list items 
/// </summary>
public class LongListItemsSourceExtension : MarkupExtension
{
	public override object ProvideValue(IServiceProvider serviceProvider)
	{
		// Capacity matches the fixed count of 30, so the list never grows.
		List<DummyListItem> list = new(30);
		// Indices run 0 to 29, e.g. "Item no 0" through "Item no 29".
		for (int i = 0; i < 30; i++) list.Add(new DummyListItem("Item no " + i, "Content for item at " + i + " position"));
		return list;
	}
}

/// <summary>
/// The record gives value equality over both strings.
/// </summary>
public record DummyListItem(string First, string Second);
