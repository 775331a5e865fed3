/*
 * Event data naming a feature button and the tab that should hold it. Both values are set once in
 * the constructor and can then only be read.
 */
using System;

namespace Ralsalio.BioToolbox.Model
{
	public class NewButtonFeatureEventArgs : EventArgs
	{
		private string mFeatureName;
		public string FeatureName
		{
			get { return mFeatureName; }
		}
		
		private string mTabName;
		public string TabName
		{
			get { return mTabName; }
		}
		
		public NewButtonFeatureEventArgs(string featureName, string tabName)
		{
			mFeatureName = featureName;
			mTabName = tabName;
		}
	}
}
