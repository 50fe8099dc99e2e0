/*
 * Holds a description and a list of extension strings, both passed to the constructor and exposed
 * through read-only properties; neither value is checked for null or emptiness.
 */
using System.Collections.Generic;

namespace ViewModels.Services.Interfaces.Dialogs
{
    public class DialogFileExtension
    {
        private readonly string _description;

        private readonly IReadOnlyList<string> _extensions;

        public DialogFileExtension(string description, IReadOnlyList<string> extensions)
        {
            _description = description;
            _extensions = extensions;
        }

        public string Description => _description;

        public IReadOnlyList<string> Extensions => _extensions;
    }
}
