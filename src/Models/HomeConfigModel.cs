/*
 * Pairs a product id with its HomeConfig entity.
 */
using WE.Flow.Html.Entities;

namespace WE.Flow.Html.Models;

public class HomeConfigModel
{
    public string ProductId { get; set; }

    public HomeConfig Config { get; set; }
}
