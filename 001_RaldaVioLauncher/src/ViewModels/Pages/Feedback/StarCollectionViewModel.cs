/*
 * A five-star rating built from StarViewModel items with ids 0 to 4, each wired to this
 * collection's pointer handlers. Hovering outlines every star up to the hovered one. Clicking
 * fills every star up to the clicked one and empties the rest. Leaving restores outlines to the
 * filled stars, and GetRate counts the filled stars.
 */
using System.Collections.Generic;
using System.Linq;

namespace RaldaVio.Launcher.ViewModels.Pages.Feedback
{
    public class StarCollectionViewModel : ViewModelBase
    {
        public StarCollectionViewModel()
        {
            Stars = new List<StarViewModel>();
            
            // Field initializers run before the constructor body, so _starCount is already 5 here.
            for (var i = 0; i < _starCount; ++i)
                Stars.Add(new StarViewModel(i));

            foreach (var star in Stars)
            {
                star.OnPointerEnterAction += OnMouseEnter;
                star.OnPointerExitAction += OnMouseExit;
                star.OnPointerClickAction += OnMouseClick;
            }
        }
        
        private List<StarViewModel> _stars;
        private int _starCount = 5; 

        public List<StarViewModel> Stars
        {
            get => _stars;
            set
            {
                if (Equals(Stars, value))
                    return;

                _stars = value;
                OnPropertyChanged(nameof(Stars));
            }
        }

        private void OnMouseClick(int id)
        {
            foreach (var star in Stars)
            {
                // Clicking id 2 activates ids 0, 1 and 2 and deactivates 3 and 4, so GetRate then
                // returns 3.
                if (star.Id <= id)
                    star.SetActive(true);
                else
                    star.SetActive(false);
            }
        }

        private void OnMouseEnter(int id)
        {
            foreach (var star in Stars)
            {
                if (star.Id <= id)
                    star.SetMouseOverColor(true);
                else
                    star.SetMouseOverColor(false);
            }
        }

        private void OnMouseExit(int id)
        {
            foreach (var star in Stars)
            {
                // Ignores the id and redraws outlines from each star's active state. After a
                // rating of 3, only those three stay outlined.
                if (!star.IsActive)
                    star.SetMouseOverColor(false);
                else
                    star.SetMouseOverColor(true);
            }
        }
        
        /// <summary>
        /// Returns 0 before any click. Ids are zero-based, so the rating equals the clicked id plus
        /// one.
        /// </summary>
        public int GetRate()
        {
            return Stars.Count(s => s.IsActive);
        }
    }
}
