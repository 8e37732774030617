/*
 * A bindable entry for one avatar in a selection list. Init stores the owning selection view model
 * and the avatar info, then starts a preview load. Assigning Info raises change notifications for
 * every computed Get* property. The preview callback sets AvatarPreview and then flips IsLoaded to
 * true. OpenInfo asks the owner to show this avatar's details by id and marks the entry selected.
 * Init expects a non-null info, because the preview load reads its id and type.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RaldaVio.Backend.Avatar;
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.Models.Avatar;

namespace RaldaVio.Launcher.ViewModels.Pages.AvatarSelection
{
    public class AvatarItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds a Visibility value rather than a bool; the constructor sets it to Visible.
        /// </summary>
        private Visibility _isEnable;

        public Visibility IsEnable
        {
            get => _isEnable; 
            set
            {
                // The equal-value guard, used by every setter here, keeps PropertyChanged from
                // firing when nothing changed.
                if (_isEnable == value)
                    return;

                _isEnable = value;
                OnPropertyChanged(nameof(IsEnable));
            }
        }

        private bool _isLoaded;

        public bool IsLoaded
        {
            get => _isLoaded;
            set
            {
                if (_isLoaded == value)
                    return;

                _isLoaded = value;
                OnPropertyChanged(nameof(IsLoaded));
            }
        }
        
        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        private bool _isUsed;

        public bool IsUsed
        {
            get => _isUsed;
            set
            {
                if (_isUsed == value)
                    return;

                _isUsed = value;
                OnPropertyChanged(nameof(IsUsed));
            }
        }

        private BitmapImage _avatarPreview;

        public BitmapImage AvatarPreview
        {
            get => _avatarPreview;
            set
            {
                if (Equals(_avatarPreview, value))
                    return;

                _avatarPreview = value;
                OnPropertyChanged(nameof(AvatarPreview));
            }
        }

        /// <summary>
        /// Placeholders while Info is null: the enums' empty values, id -1, and fixed name and description
        /// text.
        /// </summary>
        public AvatarType GetAvatarType => Info?.Type ?? default(AvatarType);

        public AvatarGenderType GetGenderType => Info?.Gender ?? AvatarGenderType.NONE;

        public int GetId => Info?.Id ?? -1;

        public string GetAvatarName => Info?.Name ?? "Avatar Name";
        
        public string GetAvatarDescription => Info?.Description ?? "Avatar Description";
        
        /// <summary>
        /// A new RelayCommand is built on every read. It does nothing until Init has supplied the
        /// owner reference.
        /// </summary>
        public ICommand OpenInfo
        {
            get
            {
                return new RelayCommand(res =>
                {
                    if (_selectionViewRef == null)
                        return;
                    
                    // The owner is told first, then the entry marks itself selected.
                    _selectionViewRef.ShowAvatarInfo(GetId);
                    IsSelected = true;
                });
            }
        }
        
        public AvatarInfo Info
        {
            get => _info;
            // Only Init assigns Info. The Get* properties have no backing fields and are computed
            // from Info, so each needs its own notification here.
            private set
            {
                if (Equals(_info, value))
                    return;

                _info = value;
                OnPropertyChanged(nameof(GetAvatarType));
                OnPropertyChanged(nameof(GetGenderType));
                OnPropertyChanged(nameof(GetId));
                OnPropertyChanged(nameof(OpenInfo));  
                OnPropertyChanged(nameof(GetAvatarName));
                OnPropertyChanged(nameof(GetAvatarDescription));
                OnPropertyChanged(nameof(Info));  
            }
        }

        private AvatarInfo _info;

        /// <summary>
        /// Null until Init runs; OpenInfo checks it before use.
        /// </summary>
        private AvatarSelectionViewModel _selectionViewRef;
        
        public AvatarItemViewModel()
        {
            // Both values equal the field defaults, since Visible is the zero enum value, so the
            // setters' guards raise no notification here.
            IsLoaded = false;
            IsEnable = Visibility.Visible;
        }
        
        public void Init(AvatarInfo info, AvatarSelectionViewModel avatarSelectionViewModel)
        {
            _selectionViewRef = avatarSelectionViewModel;
            Info = info;
            // Must run after Info is assigned, because the loader reads Info.Id and Info.Type.
            TryLoadIcon();
        }
        
        private void TryLoadIcon()
        {
            // Resets the flag so a repeated Init shows the entry as loading until the new preview
            // arrives.
            IsLoaded = false;
            var loader = new AvatarPreviewLoader();
            loader.LoadPreview(Info.Id, Info.Type, res =>
            {
                // The image is assigned before IsLoaded turns true, so a binding reacting to
                // IsLoaded already sees the preview.
                AvatarPreview = res;
                IsLoaded = true;
            });
        }
    }
}
