/*
 * Lifecycle calls a page view model provides: load, unload, show, hide, back and reload.
 */
namespace RaldaVio.Launcher.ViewModels.Pages
{
	public interface IModelView
	{
		void Load();
		void UnLoad();
		void Show();
		void Hide();
		void Back();
        void Reload();
    }
}
