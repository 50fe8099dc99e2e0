/*
 * Avalonia user control that a parent view feeds with a talker collection, three commands and an
 * edit flag through bindable styled properties. The constructor loads the control's XAML, and
 * every bound value then reaches it through those properties.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using CommunityToolkit.Mvvm.Input;
using ViewModels.Overview;

namespace TelbeVo.Controls.Overview;


public partial class TalkersScrollable : UserControl
{
    /// <summary>
    /// The default collection is built once, when the property is registered, so every instance
    /// that never sets Talkers shares that same collection.
    /// </summary>
    public static readonly StyledProperty<ObservableCollection<ViewTalker>> TalkersProperty =
        AvaloniaProperty.Register<TalkersScrollable, ObservableCollection<ViewTalker>>(nameof(Talkers),
            new ObservableCollection<ViewTalker>());

    /// <summary>
    /// No default is given, so until bound this command reads as null.
    /// </summary>
    public static readonly StyledProperty<ICommand> ChangeStreamNameCommandProperty =
        AvaloniaProperty.Register<TalkersScrollable, ICommand>(nameof(ChangeStreamNameCommand));

    public static readonly StyledProperty<ICommand> IdentifyCommandProperty =
        AvaloniaProperty.Register<TalkersScrollable, ICommand>(nameof(IdentifyCommand));

    /// <summary>
    /// Defaults to false, so name editing stays off until a parent sets or binds it.
    /// </summary>
    public static readonly StyledProperty<bool> EditStreamNamesEnabledProperty =
        AvaloniaProperty.Register<TalkersScrollable, bool>(nameof(EditStreamNamesEnabled));

    public static readonly StyledProperty<ICommand> ShowStreamCommandProperty =
        AvaloniaProperty.Register<TalkersScrollable, ICommand>(nameof(ShowStreamCommand));

    /// <summary>
    /// Routes through GetValue and SetValue so bindings and styles see each change.
    /// </summary>
    public ObservableCollection<ViewTalker> Talkers
    {
        get => GetValue(TalkersProperty);
        set => SetValue(TalkersProperty, value);
    }

    public ICommand ChangeStreamNameCommand
    {
        get => GetValue(ChangeStreamNameCommandProperty);
        set => SetValue(ChangeStreamNameCommandProperty, value);
    }

    public ICommand IdentifyCommand
    {
        get => GetValue(IdentifyCommandProperty);
        set => SetValue(IdentifyCommandProperty, value);
    }

    public bool EditStreamNamesEnabled
    {
        get => GetValue(EditStreamNamesEnabledProperty);
        set => SetValue(EditStreamNamesEnabledProperty, value);
    }

    public ICommand ShowStreamCommand
    {
        get => GetValue(ShowStreamCommandProperty);
        set => SetValue(ShowStreamCommandProperty, value);
    }


    /// <summary>
    /// InitializeComponent loads the XAML; its named elements exist only after this call.
    /// </summary>
    public TalkersScrollable()
    {
        InitializeComponent();
    }
}
