/*
 * Preset news list holding five identical placeholder items. The static Instance property builds a
 * new list on each read.
 */
using RaldaVio.Launcher.Models;
using RaldaVio.Launcher.ViewModels.Pages.News;
using System.Collections.ObjectModel;

namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class NewsListDesigner : NewsViewModel
    {
        public static NewsListDesigner Instance => new NewsListDesigner();

        public NewsListDesigner()
        {
            // Each date is today's short date with every / replaced by -. A slash-separated
            // culture format becomes dash-separated, and formats using other separators pass
            // through unchanged.
            Container = new ObservableCollection<NewsItemViewModel>()
            {
                new NewsItemViewModel("Lorem Ipsum", System.DateTime.Now.ToShortDateString().Replace("/","-"), "http://www.raldavio.com/"),
                new NewsItemViewModel("Lorem Ipsum", System.DateTime.Now.ToShortDateString().Replace("/","-"), "http://www.raldavio.com/"),
                new NewsItemViewModel("Lorem Ipsum", System.DateTime.Now.ToShortDateString().Replace("/","-"), "http://www.raldavio.com/"),
                new NewsItemViewModel("Lorem Ipsum", System.DateTime.Now.ToShortDateString().Replace("/","-"), "http://www.raldavio.com/"),
                new NewsItemViewModel("Lorem Ipsum", System.DateTime.Now.ToShortDateString().Replace("/","-"), "http://www.raldavio.com/")
            };
            // This is set after the container is filled, so the list holds items while reporting
            // that it is not loaded.
            IsLoadedNews = false;
        }

    }

}
