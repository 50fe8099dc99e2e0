/*
 * Starts a move drag on a plain left press while CanDrag is true, and tells the nearest
 * IDragDropAware ancestor when the drag starts and ends.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;
using TelbeVo.Utils;

namespace TelbeVo.Controls.Common;

public partial class DragHandle : UserControl
{
	/// <summary>
	/// Defaults to true, so dragging is allowed unless it is turned off.
	/// </summary>
	public static readonly StyledProperty<bool> CanDragProperty = 
		AvaloniaProperty.Register<DragHandle, bool>("CanDrag", true);

	public bool CanDrag
	{
		get => GetValue(CanDragProperty);
		set => SetValue(CanDragProperty, value);
	}

	public DragHandle()
	{
		InitializeComponent();
		PointerPressed += (_, e) => OnPointerPressed(e);
	}

	public async void OnPointerPressed(PointerPressedEventArgs e)
	{
		PointerPoint point = e.GetCurrentPoint(this);

		if (CanDrag && point.Properties.IsLeftButtonPressed
			&& !e.KeyModifiers.HasFlag(KeyModifiers.Control)
			&& !e.KeyModifiers.HasFlag(KeyModifiers.Shift)
			&& !e.KeyModifiers.HasFlag(KeyModifiers.Meta))
		{
			// Without such an ancestor the press stays unhandled and no drag starts.
			var dad = this.FindAncestorOfType<IDragDropAware>();
			if (dad == null)
			{
				return;
			}

			e.Handled = true;

			dad.NotifyDraggingStarted(this);

			DataTransfer dataTransfer = new DataTransfer();
			dataTransfer.Add(DataTransferItem.Create(IDragDropAware.AppTextFormat, "dragHandle"));

			// Awaited, so the end notification fires only after the drag finishes.
			await DragDrop.DoDragDropAsync(e, dataTransfer, DragDropEffects.Move);

			dad.NotifyDraggingEnded(this);
		}
	}
}
