/*
 * Markup extension that returns its Items array itself, not a copy, as the provided value.
 */
using System;
using Avalonia.Markup.Xaml;

namespace TelbeVo.XamlUtils.DesignData;

public class PlaceholderItemsSourceExtension : MarkupExtension
{
	private readonly object[] _items;

	public object[] Items => _items;

	public override object ProvideValue(IServiceProvider serviceProvider) => Items;
}
