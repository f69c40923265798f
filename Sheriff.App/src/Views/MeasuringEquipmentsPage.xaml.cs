/*
 * Shows the measuring equipment of an EndActivity model. On leaving, it resets
 * HasMeasuringEquipments to null when no item is selected.
 */
using System;
using System.Linq;
using Sheriff.Models;
using Sheriff.ViewModels;
using Sheriff.Views;

namespace Sheriff.Views;

public partial class MeasuringEquipmentsPage : ContentPage
{
    public MeasuringEquipmentsPage( EndActivity endActivity )
    {
        InitializeComponent();
        BindingContext = endActivity;
    }

    /// <summary>
    /// Throws if the binding context is no longer an EndActivity.
    /// </summary>
    public EndActivity ViewModel => BindingContext as EndActivity ?? throw new InvalidOperationException();

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        if (!ViewModel.MeasuringEquipments.Where( item => item.Selected ).Any())
            ViewModel.HasMeasuringEquipments = null;
    }

    
}
