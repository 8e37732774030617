/*
 * One star in the rating. It holds a fill brush, an outline brush and an active flag. The three
 * pointer commands forward this star's Id to the matching Action callbacks the owner assigns.
 * SetMouseOverColor changes only the outline. SetActive changes the fill together with IsActive. A
 * new star starts with both brushes in the default color.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using RaldaVio.Launcher.Models;

namespace RaldaVio.Launcher.ViewModels.Pages.Feedback
{
    public class StarViewModel : ViewModelBase
    {
        /// <summary>
        /// A plain field with no change notification; it is fixed by the constructor.
        /// </summary>
        public int Id;
        /// <summary>
        /// Invoked null-safely, so a star with no subscriber ignores pointer events.
        /// </summary>
        public Action<int> OnPointerEnterAction;
        public Action<int> OnPointerExitAction;
        public Action<int> OnPointerClickAction; 
        
        private SolidColorBrush _starFill;
        private SolidColorBrush _starStroke;
        private bool _isActive;

        /// <summary>
        /// Used for both fill and outline of an idle star. The other two colors are the hover
        /// outline and the active fill.
        /// </summary>
        private Color _defaultColor = Color.FromRgb(66, 66, 66); 
        private Color _strokeColor = Color.FromRgb(41, 215, 250);
        private Color _fillColor = Color.FromRgb(47, 103, 118);
        
        public SolidColorBrush StarFill
        {
            get => _starFill;
            set
            {
                if (Equals(_starFill, value)) 
                    return;
                
                _starFill = value; 
                OnPropertyChanged(nameof(StarFill));
            }
        }

        public SolidColorBrush StarStroke
        {
            get => _starStroke;
            set
            {
                if (Equals(_starStroke, value))
                    return;
                
                _starStroke = value; 
                OnPropertyChanged(nameof(StarStroke));
            }
        }

        public bool IsActive
        {
            get => _isActive;
            // The setter is private, so only SetActive changes the flag, which keeps it in step
            // with the fill color.
            private set
            {
                if (_isActive == value)
                    return;
                
                _isActive = value; 
                OnPropertyChanged(nameof(IsActive));
            }
        }

        public StarViewModel(int id)
        {
            Id = id;
            SetFillColor(_defaultColor);
            SetStrokeColor(_defaultColor);
        }

        /// <summary>
        /// Assigns a freshly created brush through StarFill, so the change reaches bindings via
        /// that setter.
        /// </summary>
        private void SetFillColor(Color color)
        {
            StarFill = new SolidColorBrush(color);
        }
        
        private void SetStrokeColor(Color color)
        {
            StarStroke = new SolidColorBrush(color);
        }

        /// <summary>
        /// Leaves the fill alone; the fill reflects only the active state.
        /// </summary>
        public void SetMouseOverColor(bool isMouseOver)
        {
            if (isMouseOver)
                SetStrokeColor(_strokeColor);
            else 
                SetStrokeColor(_defaultColor);
        }
        
        public void SetActive(bool isActive)
        {
            if (isActive)
            {
                IsActive = true;
                SetFillColor(_fillColor);
            }
            else
            {
                IsActive = false;
                SetFillColor(_defaultColor);
            }
        }
        
        /// <summary>
        /// A new command is built on each read. It passes only this star's Id, and the owner
        /// decides how all the stars react.
        /// </summary>
        public ICommand OnPointerEnter
        {
            get
            {
                return new RelayCommand((res) =>
                {
                    OnPointerEnterAction?.Invoke(Id);
                });
            }
        }
        
        public ICommand OnPointerExit
        {
            get
            {
                return new RelayCommand((res) =>
                {
                    OnPointerExitAction?.Invoke(Id);
                });
            }
        }
        
        public ICommand OnPointerClick
        {
            get
            {
                return new RelayCommand((res) =>
                {
                    OnPointerClickAction?.Invoke(Id);
                });
            }
        }
    }
}
