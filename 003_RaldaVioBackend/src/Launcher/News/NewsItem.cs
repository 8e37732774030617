/*
 * Lists launcher news entries, each a date string, URL and title. IsEmpty covers null and empty
 * lists.
 */
using System;
using System.Collections.Generic;

namespace RaldaVio.Backend.Launcher.News
{
	[Serializable]
	public class NewsItem
	{
		public string Date;
		public string Url;
		public string Title;
	}
	
	[Serializable]
	public class NewsList
	{
		public List<NewsItem> News;

		public bool IsEmpty => News == null || !(News.Count > 0);
	}
}
