/*
 * Extension methods that turn FilterFileType flags into the "name (patterns)|patterns" filter
 * string a file dialog expects, with one pair per selected type.
 */
namespace RaldaVio.Launcher.Models.SelectFileDialog
{
    public static class FilterFileTypeHelper
    {
        public static string GetFilterAlias(this FilterFileType filter)
        {
            string filterAlias = string.Empty;

            // Probes raw values 1 to 8 and skips any that are not defined members, so types
            // outside that range never reach the filter.
            for (int i = 0x01; i < 0x09; i++)
            {
                FilterFileType filterFlag = (FilterFileType)i;
                if (System.Enum.IsDefined(typeof(FilterFileType), filterFlag))
                {
                    // ALL selects every defined value in the range regardless of its bits;
                    // otherwise the value must be a flag set in filter.
                    if (filter.HasFlag(filterFlag) || filter == FilterFileType.ALL)
                    {
                        filterAlias += $"{filterFlag.GetFilterName()} ({filterFlag.GetFilterExtensions()})|{filterFlag.GetFilterExtensions()}|";
                    }
                }
            }

            // Each pair ends with '|', so the trailing one is cut. AUDIO alone yields "Audio files
            // (*.mp3)|*.mp3", and no match yields an empty string.
            return filterAlias.TrimEnd('|');
        }

        public static string GetFilterName(this FilterFileType filter)
        {
            switch(filter)
            {
                case FilterFileType.AUDIO: return "Audio files";
                case FilterFileType.VIDEO: return "Video files";
                case FilterFileType.IMAGE: return "Image files";
                case FilterFileType.TEXT: return "Text files";
                default: return string.Empty;
            }
        }

        public static string GetFilterExtensions(this FilterFileType filter)
        {
            switch (filter)
            {
                case FilterFileType.AUDIO: return "*.mp3";
                case FilterFileType.VIDEO: return "*.avi;*.mp4";
                case FilterFileType.IMAGE: return "*.png;*.jpeg;*.jpg";
                case FilterFileType.TEXT: return "*.txt;*.pdf";
                default: return string.Empty;
            }
        }
    }
}
