using IxreTec.Client.Infrastructure;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace IxreTec.Client.Shared
{
    /// <summary>
    /// The page frame: a sign-out button above the page body.
    /// </summary>
    public class MainLayout : LayoutComponentBase
    {
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "class", "btn btn-outline-secondary");
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SignOut));
            builder.AddContent(5, "خروج");
            builder.CloseElement();
            builder.AddMarkupContent(6, "<hr>");
            builder.OpenElement(7, "main");
            builder.AddContent(8, Body);
            builder.CloseElement();
            builder.CloseElement();
        }

        public void SignOut()
        {
            ((JwtAuthenticationProvider)AuthenticationStateProvider).NotifyUserLogout();
            NavigationManager.NavigateTo("/Account/Login");
        }
    }
}
