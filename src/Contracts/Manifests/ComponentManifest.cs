namespace WE.Flow.Html.Contracts.Manifests;

/// <summary>
/// A view and its view model that the front end loads by id.
/// </summary>
public class ComponentManifest
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string Namespace { get; set; }

    public bool ReuseInstance { get; set; }

    public string ViewUrl { get; set; }

    public string ViewModelId { get; set; }

    public bool UseFormValidation { get; set; }

    public bool HasNoWorkingContext { get; set; }
}
