/*
 * Builds a presentation time control for one talker output stream, given the application place it
 * is used from.
 */
using ViewModels.CommonObservables;
using ViewModels.Navigation;

namespace ViewModels.Controls.Factories;

public interface IPresentationTimeControlViewModelFactory
{
   PresentationTimeControlViewModel CreateForStream(ObservableOutputStream talkerStream, ApplicationPlace originPlace);
}
