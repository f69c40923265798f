/*
 * Code-behind for a calendar footer view that only loads its XAML markup.
 */
using Plugin.Maui.Calendar.EventArg;
using Plugin.Maui.Calendar.Models;

namespace Sheriff.Controls;

public partial class CalendarFooter : ContentView
{
    public CalendarFooter()
    {
        InitializeComponent();
    }
}
