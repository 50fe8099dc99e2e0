/*
 * Keeps four style classes on a set of child elements matching those on a host element. Children
 * are synced once at setup and again after every change to the host's class list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Logging;

namespace TelbeVo.Utils;

public static class LevelUtils
{
    private static readonly String _level0 = "Level0";
    private static readonly String _level1 = "Level1";
    private static readonly String _level3 = "Level3";
    private static readonly String _levelTip = "LevelTip";

    /// <summary>
    /// Set adds the class when newValue is true and removes it when false, so a child ends up
    /// matching the host either way.
    /// </summary>
    private static void _SetLevel(Classes classes, Boolean newValue, String name) => classes.Set(name, newValue);

    private static void InvalidateLevels(StyledElement host, IEnumerable<StyledElement> getChildren)
    {
        // The host's flags are read once per pass, and indexes 0 to 3 pair with the four _SetLevel
        // calls below.
        Boolean[] oldValTable = new Boolean[4] {
            host.Classes.Contains(_level0),
            host.Classes.Contains(_level1),
            host.Classes.Contains(_level3),
            host.Classes.Contains(_levelTip)
        };
        
        using IEnumerator<Classes> allClasses = getChildren.Select(c => c.Classes).GetEnumerator();

        while (allClasses.MoveNext())
        {
            var curClasses = allClasses.Current;
            _SetLevel(curClasses, oldValTable[0], _level0);
            _SetLevel(curClasses, oldValTable[1], _level1);
            _SetLevel(curClasses, oldValTable[2], _level3);
            _SetLevel(curClasses, oldValTable[3], _levelTip);
        }
    }

    public static void SetMinimumLevels(StyledElement host, Func<IEnumerable<StyledElement>> getChildren)
    {
        // Any change to the host's classes reruns the sync and calls getChildren again, so it
        // reaches whichever children exist at that moment.
        host.Classes.CollectionChanged += OnHostClassesChanged;

        // This first sync makes the children match before the host ever changes.
        InvalidateLevels(host, getChildren());

        void OnHostClassesChanged(Object? sender, NotifyCollectionChangedEventArgs e)
            => InvalidateLevels(host, getChildren());
    }
}
