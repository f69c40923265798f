/*
 * Code-behind that builds the page from its XAML and, in a focus handler, copies
 * ActivitiesSearch.Current's IDFrom into IDTo when only IDFrom is set.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System;
using Sheriff.ViewModels;

namespace Sheriff.Views
{

	public partial class ActivitiesSearchPage : ContentPage
	{
		public ActivitiesSearchPage()
		{
			InitializeComponent();
		}

		private void NumericEntry_Focused(object sender, EventArgs e)
		{
			var vm = ActivitiesSearch.Current;
			// For example, IDFrom 15 with no IDTo becomes a range of 15 to 15; an IDTo that is
			// already set is kept.
			if (vm.IDFrom.HasValue && (!vm.IDTo.HasValue)) vm.IDTo = vm.IDFrom;
        }
	}
}
