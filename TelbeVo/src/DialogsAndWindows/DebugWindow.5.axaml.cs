/*
 * Builds the debug window's templated controls in code: data cells, a tree node header, a
 * draggable item, a row of action buttons and an items panel. Each builder returns new controls
 * whose properties bind by path to whatever data context they later receive, so one builder can
 * serve any number of items. The action buttons take their commands from the data context of an
 * element named rootElement, while passing the item's own data as the command parameter.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.NavigliDragDrop;

namespace TelbeVo.DialogsAndWindows;

public partial class DebugWindow : Window
{
    private Control BuildInformationCell()
    {
        var textBlock = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(12.0, 0.0, 12.0, 0.0)
        };
        // Shows the data context's Value property; the InformationCell class lets styles target
        // these cells.
        textBlock.Bind(TextBlock.TextProperty, new Binding("Value"));
        textBlock.Classes.Add("InformationCell");
        return textBlock;
    }

    private Control BuildLastNameCell()
    {
        var textBlock = new TextBlock();
        textBlock.Bind(TextBlock.TextProperty, new Binding("LastName"));
        return textBlock;
    }

    private Control BuildTreeNodeHeader()
    {
        var panel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 20.0
        };

        var toggleButton = new ToggleButton { Content = "Toggle" };
        panel.Children.Add(toggleButton);
        toggleButton.Bind(ToggleButton.IsCheckedProperty, new Binding("IsExpanded"));

        var nameText = new TextBlock();
        panel.Children.Add(nameText);
        nameText.Bind(TextBlock.TextProperty, new Binding("Name"));

        var childrenText = new TextBlock();
        panel.Children.Add(childrenText);
        // StringFormat wraps the bound count, so a value of 3 displays as "Number of children: 3".
        childrenText.Bind(
            TextBlock.TextProperty,
            new Binding("ChildrenCount") { StringFormat = "Number of children: {0}" }
        );

        return panel;
    }

    private Control BuildDragItem()
    {
        var dragEmitter = new DragEmitter();
        // A binding with no path hands the whole data item to the emitter as its drag data.
        dragEmitter.Bind(DragEmitter.DragDataProperty, new Binding());
        // The template ignores both of its arguments and calls BuildDragIndicator for a fresh
        // indicator each time it is used.
        dragEmitter.IndicatorTemplate = new FuncDataTemplate<object>(
            (_, _) => BuildDragIndicator()
        );

        var textBlock = new TextBlock();
        dragEmitter.Children.Add(textBlock);
        textBlock.Bind(TextBlock.TextProperty, new Binding("Name"));
        textBlock.VerticalAlignment = VerticalAlignment.Center;
        textBlock.Margin = new Thickness(12.0, 0.0, 0.0, 0.0);

        return dragEmitter;
    }

    private Control BuildActionButtons()
    {
        var panel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Right,
            Spacing = 8.0,
            Margin = new Thickness(0.0, 0.0, 8.0, 0.0)
        };

        var addErrorsButton = CreateActionButton(
            "/Assets/Icons/hide-source.svg",
            "AddErrorsCommand"
        );
        panel.Children.Add(addErrorsButton);
        ToolTip.SetTip(
            addErrorsButton,
            "Add errors - increment error counter for one of the streams."
        );

        var ejectButton = CreateActionButton(
            "/Assets/Icons/ic-latency.svg",
            "EjectFromClockDomainCommand"
        );
        panel.Children.Add(ejectButton);
        ToolTip.SetTip(
            ejectButton,
            "Eject from clock domain - force this device to listen to its own internal clock."
        );

        // Unlike the other two buttons, this one shows text beside its icon, sets its own icon
        // size and has no tooltip.
        var unloadButton = CreateActionButton("/Assets/Icons/delete.svg", "UnloadCommand");
        unloadButton.Content = "Unload";
        unloadButton.IconWidth = 14.0;
        unloadButton.IconHeight = 15.0;
        panel.Children.Add(unloadButton);

        return panel;
    }

    private static NavigliButton CreateActionButton(string iconPath, string commandName)
    {
        var button = new NavigliButton();
        button.Classes.Add("Level3");
        button.IconPath = iconPath;
        // The command is looked up on rootElement's data context rather than on the item; for
        // example "UnloadCommand" yields the path DataContext.UnloadCommand.
        button.Bind(
            Button.CommandProperty,
            new Binding("DataContext." + commandName) { ElementName = "rootElement" }
        );
        // An empty path passes the item itself as the parameter, so one shared command knows which
        // item it acts on.
        button.Bind(Button.CommandParameterProperty, new Binding());
        return button;
    }

    private Control BuildItemsPanel()
    {
        // A new WrapPanel is returned on every call, so items flow onto further lines when a line
        // is full.
        return new WrapPanel();
    }
}
