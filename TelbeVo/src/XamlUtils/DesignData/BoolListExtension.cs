/*
 * Markup extension that returns a List<bool?> of _n entries: false everywhere except a run of
 * _insert true values starting at _insertIndex, followed directly by a run of _deleteCount null
 * values.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia.Markup.Xaml;

namespace TelbeVo.XamlUtils.DesignData;

public class BoolListExtension : MarkupExtension
{
    private int _n;
    private int _insertIndex;
    private int _insert;
    private int _deleteCount;

    public override object ProvideValue(System.IServiceProvider serviceProvider)
    {
        var list = new List<bool?>();

        using IEnumerator<bool> instructions = Enumerable.Range(0, _n).Select(_ => false).GetEnumerator();

        while (instructions.MoveNext())
        {
            bool instruction = instructions.Current;

            list.Add(instruction);
        }

        // Clearing _insert + _deleteCount slots before the two inserts keeps the length at _n, so
        // the whole range must fit inside _n; e.g. _n=5, _insertIndex=1, _insert=2, _deleteCount=1
        // gives [F, T, T, null, F].
        list.RemoveRange(_insertIndex, _insert + _deleteCount);

        list.InsertRange(_insertIndex, Enumerable.Range(0, _insert).Select(_ => (bool?)true));
        list.InsertRange(_insertIndex + _insert, Enumerable.Range(0, _deleteCount).Select(_ => (bool?)null));

        return list;
    }
}
