/*
 * Creates the message center window on request, gives it a view model resolved from the service
 * provider, and keeps its position and size when it closes so the next window opens with the same
 * bounds. The Closing handler saves the bounds, and the Closed handler raises WindowClosed,
 * disposes the view model and clears the window reference, so afterwards GetWindow returns null
 * and IsVisible is false. CloseAndReturnToMainWindow closes a visible window, then restores and
 * activates the main window.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;

namespace TelbeVo.Services
{
	/// <summary>
	/// Service class for managing the position and dimensions of the MessageCenterWindow.
	/// </summary>
  public class MessageCenterWindowService : IMessageCenterWindowService
  {
		private readonly IServiceProvider _serviceProvider;
		/// <summary>
		/// Null until OpenWindow runs, and null again once the window's Closed event has run.
		/// </summary>
		private Window _messageCenterWindow;
	  /// <summary>
	  /// Null until the first window closes; set in Closing and applied by the next OpenWindow.
	  /// </summary>
	  private WindowPosition _windowPosition;
		
	  /// <summary>
	  /// Window position and dimensions.
	  /// </summary>
	  private sealed class WindowPosition
	  {
		  private readonly double _left;
		  private readonly double _top;
		  private readonly int _width;
		  private readonly int _height;

		  /// <summary>
		  /// Takes the bounds at construction; width and height are truncated to int, so 640.7
		  /// becomes 640.
		  /// </summary>
		  public WindowPosition(Window window)
		  {
			  this._left = window.Position.X;
			  this._top = window.Position.Y;
			  this._width = (int)window.Width;
			  this._height = (int)window.Height;
		  }

		  public double Left => this._left;

		  public double Top => this._top;

		  public int Width => this._width;

		  public int Height => this._height;

		  public void SetOnWindow(Window window)
		  {
			  // Left and Top come from the window's integer pixel position, so casting them back
			  // to int loses nothing.
			  window.Position = window.Position.WithX((int)this._left).WithY((int)this._top);
			  window.Width = this._width;
			  window.Height = this._height;
		  }
	  }


	  public MessageCenterWindowService(IServiceProvider serviceProvider)
	  {
		  this._serviceProvider = serviceProvider;
	  }

	  public object GetWindow()
	  {
		  return this._messageCenterWindow;
	  }

		public bool IsVisible => this._messageCenterWindow?.IsVisible ?? false;

		public void OpenWindow()
		{
			this._messageCenterWindow = new TelbeVo.Dialogs.MessageCenterWindow();
			var viewModel = this._serviceProvider.GetRequiredService<IMessageCenterWindowViewModel>();
			this._messageCenterWindow.DataContext = viewModel;
			this._messageCenterWindow.Closed += (_, _) =>
			{
				// The event is raised before the view model is disposed and before the window
				// reference is cleared.
				var windowClosed = this.WindowClosed;
				if (windowClosed != null)
					windowClosed(this, EventArgs.Empty);
				
				viewModel.Dispose();
				this._messageCenterWindow = null;
			};
			
			// Closing fires before Closed, while the window still has its final bounds.
			this._messageCenterWindow.Closing += (sender, _) =>
			{
				if (sender is Window window)
					this._windowPosition = new WindowPosition(window);
			};
			
			// Bounds are applied before Show, so the window appears at the saved place.
			if (this._windowPosition != null)
			{
				this._windowPosition.SetOnWindow(this._messageCenterWindow);
			}
				
			this._messageCenterWindow.Show();
		}

		public void CloseWindow() => this._messageCenterWindow?.Close();

		public void CloseAndReturnToMainWindow()
		{
			// IsVisible is false when no window exists, so this also covers a null window.
			if (!this.IsVisible)
				return;

			this._messageCenterWindow.Close();

			var mainWindow = App.Current.MainWindow;
			if (mainWindow == null)
				return;

			mainWindow.UndoMinimizedState();
			mainWindow.Activate();
		}


		public event EventHandler? WindowClosed;
	}
}
