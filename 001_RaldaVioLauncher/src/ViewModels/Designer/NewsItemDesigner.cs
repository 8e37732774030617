/*
 * Preset news item with a fixed title and date string. The static Instance property builds a new
 * one on each read.
 */
using RaldaVio.Launcher.ViewModels.Pages.News;

namespace RaldaVio.Launcher.ViewModels.Designer
{
    public class NewsItemDesigner : NewsItemViewModel
    {
        public static NewsItemDesigner Instance => new NewsItemDesigner();

        public NewsItemDesigner()
        {
            Title = "Dorranix Cinema Entry Tickets Are Selling in Record Numbers";
            Date = "01-02-2019";
        }
    }
}
