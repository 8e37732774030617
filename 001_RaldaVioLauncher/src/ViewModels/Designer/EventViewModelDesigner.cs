/*
 * Supplies an EventViewModel for the designer; each read of Instance creates a fresh, unchanged
 * object.
 */
using RaldaVio.Launcher.ViewModels.Events;

namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class EventViewModelDesigner : EventViewModel
    {
        public static EventViewModelDesigner Instance => new EventViewModelDesigner();

        public EventViewModelDesigner()
        {
        }
    }
}
