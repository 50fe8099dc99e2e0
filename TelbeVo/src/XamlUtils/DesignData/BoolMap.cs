/*
 * Markup extension that returns a List<bool> of _n copies of _invert, with each position named in
 * the comma-separated _on string flipped to !_invert.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia.Markup.Xaml;

namespace TelbeVo.XamlUtils.DesignData;

public class BoolMap : MarkupExtension
{
    private int _n;
    private bool _invert;
    private string _on = string.Empty;

    public override object ProvideValue(System.IServiceProvider serviceProvider)
    {
        var list = Enumerable.Range(0, _n).Select(_ => _invert).ToList();

        // Each piece is trimmed and parsed as an index, so _on must hold at least one integer and
        // each must be below _n; e.g. _n=4, _invert=false, _on="1, 3" gives [F, T, F, T].
        List<int> instructions = _on.Split(',').Select(s => int.Parse(s.Trim())).ToList();

        using IEnumerator<int> i = instructions.GetEnumerator();

        while (i.MoveNext())
        {
            int index = i.Current;

            // A repeated index just writes the same value again.
            list[index] = !_invert;
        }

        return list;
    }
}
