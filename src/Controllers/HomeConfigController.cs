/*
 * Reads, stores and clears a per-user, per-product settings object in user configuration, always
 * under the key FlowHtml.Home. followed by the product id.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Sputnik.MetaService.Client.Abstractions;
using WE.Flow.Html.Entities;
using WE.Flow.Html.Models;

namespace WE.Flow.Html.Controllers;

[Authorize]
[ApiController]
[Route("api/[controller]/[action]")]
public class HomeConfigController : ControllerBase
{
    private readonly IUserConfiguration _userConfiguration;
    public HomeConfigController(IUserConfiguration userConfiguration)
    {
        _userConfiguration = userConfiguration;
    }

    [HttpGet]
    public async Task<HomeConfig> Get(string productId)
    {
        var homeConfig = await _userConfiguration.GetAsync<HomeConfig>($"FlowHtml.Home.{productId}");
        // When nothing is stored, the caller gets a fresh instance with empty collections rather
        // than null.
        return homeConfig ?? new HomeConfig();
    }

    [HttpPost]
    public async Task<IActionResult> Update(HomeConfigModel model)
    {
        await _userConfiguration.SetAsync($"FlowHtml.Home.{model.ProductId}", model.Config);
        return NoContent();
    }

    [HttpDelete]
    public async Task<IActionResult> Reset([FromQuery] string productId)
    {
        // The cast gives the null a type, so the generic setter is called with HomeConfig; a null
        // productId interpolates as empty, giving the key FlowHtml.Home. alone.
        await _userConfiguration.SetAsync($"FlowHtml.Home.{productId}", (HomeConfig)null);
        return NoContent();
    }
}
