/*
 * Walks the WPF visual tree depth-first and lazily yields every descendant of type T.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Evrolor.Common.WPF
{
	public static class GuiService
	{
		// http://stackoverflow.com/questions/974598/find-all-controls-in-wpf-window-by-type
		public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
		{
			if (depObj != null)
			{
				// Every child is searched, whether or not it matches, so matches nested inside
				// other matches are also found. A null root yields nothing.
				for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
				{
					DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
					if (child != null && child is T)
					{
						yield return (T)child;
					}

					foreach (T childOfChild in FindVisualChildren<T>(child))
					{
						yield return childOfChild;
					}
				}
			}
		}
	}
}
