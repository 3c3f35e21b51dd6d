namespace WE.Flow.Html.Models;

/// <summary>
/// Public with a parameterless constructor, so that older settings stored as XML still read.
/// </summary>
public class SelectedProduct
{
    public string Id { get; set; }
}
