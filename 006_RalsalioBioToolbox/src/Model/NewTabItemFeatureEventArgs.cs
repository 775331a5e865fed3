/*
 * Event data carrying a ready-built TabItem for a feature, set once in the constructor and only
 * read afterwards.
 */
using System;
using System.Windows.Controls;

namespace Ralsalio.BioToolbox.Model
{
	public class NewTabItemFeatureEventArgs : EventArgs
	{
		//feature's tabItem
		private TabItem mTabItem;
		public TabItem TabItem
		{
			get { return mTabItem; }
		}
		
		public NewTabItemFeatureEventArgs(TabItem tabItem)
		{
			mTabItem = tabItem;
		}
	}
}
