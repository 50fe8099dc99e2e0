/*
 * Design-time markup extension that turns its argument's text into an observable holder whose
 * generated Name property raises change notifications for previews.
 */
using System;
using Avalonia.Markup.Xaml;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TelbeVo.XamlUtils.DesignData;

public class NameHolderExtension : MarkupExtension
{
	private object _name;

	public NameHolderExtension(object name)
	{
		_name = name;
	}

	public override object ProvideValue(IServiceProvider serviceProvider) => new DesignNameHolder(_name.ToString());
}

public partial class DesignNameHolder(string name) : ObservableObject
{
	[ObservableProperty]
	private string _name = name;
}
