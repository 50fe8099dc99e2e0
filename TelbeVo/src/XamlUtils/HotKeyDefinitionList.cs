/*
 * Keeps one HotKeyTriggerHook for each definition while that definition is attached to the logical
 * tree. Hooks are created on attach and disposed on detach, so no key handler outlives its
 * definition.
 */
using System.Collections.Generic;

namespace TelbeVo.XamlUtils
{
    public class HotKeyDefinitionList : LogicallyAttachedList<HotKeyDefinition>
    {
        private readonly Dictionary<HotKeyDefinition, HotKeyTriggerHook>
            _spawnedHooks = new();

        protected override void OnItemsAttachedToLogicalTree(IReadOnlyList<HotKeyDefinition> items)
        {
            base.OnItemsAttachedToLogicalTree(items);
            foreach (var definition in items)
            {
                // Dictionary.Add rejects duplicate keys, so attaching a definition that already
                // has a hook throws.
                _spawnedHooks.Add(definition, new HotKeyTriggerHook(AssociatedObject, definition));
            }
        }

        protected override void OnItemsDetachedFromLogicalTree(IReadOnlyList<HotKeyDefinition> items)
        {
            base.OnItemsDetachedFromLogicalTree(items);
            foreach (var definition in items)
            {
                if (_spawnedHooks.Remove(definition, out var hook))
                {
                    hook.Dispose();
                }
            }
        }
    }
}
