/*
 * Search handler that queries cards as the user types and reports a picked item through its own
 * event. Each non-blank query rebuilds the paging, filter and parameters on the bound Items
 * source, then runs it and shows the rows as suggestions. A blank query clears the suggestions.
 */
using DataAccess;
using System;

namespace Sheriff.Controls;

public class CardSearchHandler : SearchHandler
{
    public event EventHandler<ItemSelectedEventArgs> ItemSelected;
    protected void RaiseItemSeleted(object sender, ItemSelectedEventArgs e)
    {
        ItemSelected?.Invoke(sender,e);
    }
    /// <summary>
    /// The property-changed callback writes the new value back through the Items setter.
    /// </summary>
    public static readonly BindableProperty ItemsProperty = BindableProperty.Create(
        nameof(Items), typeof(IObjectSource), typeof(CardSearchHandler), null,
        BindingMode.OneWay, null, (BindableObject bindable, object oldValue, object newValue) => ((CardSearchHandler)bindable).Items = (IObjectSource)newValue);

    public IObjectSource Items
    {
        get => (IObjectSource)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    protected override void OnQueryChanged(string oldValue, string newValue)
    {
        base.OnQueryChanged(oldValue, newValue);

        if (string.IsNullOrWhiteSpace(newValue))
            ItemsSource = null;
        else
        {
            var field = nameof(Models.CardSummary.ItemName);

            // Returns at most 100 rows, sorted by item name.
            Items.Paging = new SqlPaging { PageSize = 100, MaxPageSize = 100, SortKey = field };
            // The interpolated {0} puts the number 0 into the SQL, so only cards whose TipoTarjeta
            // and Status are 0 match. The search text may match the item name, the manufacturer
            // serial or the internal serial.
            Items.Filter = $"{nameof(Models.CardSummary.TipoTarjeta)} = {0} AND {nameof(Models.CardSummary.Status)} = {0} AND ({field} LIKE @searchStr ESCAPE '!' OR {nameof(Models.CardSummary.ManufSN)} LIKE @searchStr ESCAPE '!' OR {nameof(Models.CardSummary.InternalSN)} LIKE @searchStr ESCAPE '!')";
            Items.ParamNames = new[] { "@searchStr" };
            // Special characters are escaped with '!', the ESCAPE character named in the filter,
            // and the text is wrapped in % so it matches anywhere in a field.
            newValue = "%" + ParameterParsing.Escape(newValue, '!') + "%";
            Items.ParamValues = new object[] { newValue };

            ItemsSource = Items.Query().Cast<object>().ToList();
        }
    }
    protected override async void OnItemSelected(object item)
    {
        base.OnItemSelected(item);
        // The event is raised 700 ms after the base handling, in the continuation of this await.
        await Task.Delay(700);
        RaiseItemSeleted(this, new ItemSelectedEventArgs(item));
    }

    public class ItemSelectedEventArgs : EventArgs
    {
        public object Item { get; protected set; }
        public ItemSelectedEventArgs(object item)
        {
            Item = item;
        }
    }
}
