/*
 * Answers an authorized GET on Heartbeat with an empty JavaScript body, first ensuring a session
 * for the caller's claims identity.
 */
using System.Security.Claims;
using System.Threading.Tasks;
using Cosmos.Authentication.OpenIdConnect;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace WE.Flow.Html.Controllers;

[Authorize]
[ApiController]
[Route("Heartbeat")]
public class HeartbeatController(IIpServiceSessionManager ipServiceSessionManager = null) : ControllerBase
{
    [HttpGet]
    public async Task<ActionResult> Index()
    {
        if (ipServiceSessionManager is not null && User.Identity is ClaimsIdentity identity)
        {
            await ipServiceSessionManager.EnsureSession(identity);
        }

        return Content("", "text/javascript");
    }
}
