using IxreTec.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace IxreTec.Client
{
    /// <summary>
    /// Routes to the pages of this assembly; AuthorizeRouteView enforces their [Authorize] roles.
    /// </summary>
    public class App : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Router>(0);
            builder.AddAttribute(1, "AppAssembly", typeof(App).Assembly);
            builder.AddAttribute(2, "Found", (RenderFragment<RouteData>)(routeData => found =>
            {
                found.OpenComponent<AuthorizeRouteView>(0);
                found.AddAttribute(1, "RouteData", routeData);
                found.AddAttribute(2, "DefaultLayout", typeof(MainLayout));
                found.AddAttribute(3, "NotAuthorized", (RenderFragment<AuthenticationState>)(_ => notAuthorized =>
                    notAuthorized.AddMarkupContent(0, "<p>برای دیدن این صفحه باید به عنوان مدیر وارد شوید. <a href=\"/Account/Login\">ورود</a></p>")));
                found.CloseComponent();
            }));
            builder.AddAttribute(3, "NotFound", (RenderFragment)(notFound => notFound.AddMarkupContent(0, "<p>صفحه مورد نظر پیدا نشد.</p>")));
            builder.CloseComponent();
        }
    }
}
