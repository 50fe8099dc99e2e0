/*
 * Declares a Person subtype that adds no members of its own.
 */
using Model;
using Model.Controller;
using ViewModels.Settings;

namespace ViewModels.DialogsAndWindows {
    public class NonMilanPerson : Person { }
}
