/*
 * Holds a teleport marker's map margin and raises a change notice only when the margin differs.
 */
using RaldaVio.Backend.SerializeObject;
using System.Windows;

namespace RaldaVio.Launcher.ViewModels.Pages.LiveMap
{
    public class LiveMapTeleportViewModel : ViewModelBase
    {
        Thickness pos;
        public Thickness Pos
        {
            get => pos; set
            {
                if (pos == value)
                    return;
                pos = value;
                OnPropertyChanged();
            }
        }

        public LiveMapTeleportViewModel() { }
        public LiveMapTeleportViewModel(Vector3DTO position) 
        {
            // Shifts X left by 10 and negated Z up by 20. Example: X=100 and Z=50 give the margin
            // (90, -70).
            Pos = new Thickness(position.X - 10, - position.Z - 20, 0, 0);
        }
    }
}
