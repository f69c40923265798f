namespace Sheriff.Views.ViewModels;

/// <summary>
/// One line of the details page: a name and its value.
/// </summary>
public class DetailsItemModel
{
    public string Name { get; set; }
    public object Value { get; set; }
}
