using Blazored.FluentValidation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using IxreTec.Client.Models;
using IxreTec.Client.Services;

namespace IxreTec.Client.Pages.Users
{
    /// <summary>
    /// Only users in the Admin role may open this page; the route segment names the user whose
    /// password changes.
    /// </summary>
    [Authorize(Roles = "Admin")]
    [Route("/Users/ChangePassword/{UserId}")]
    public class ChangePassword : ComponentBase
    {
        [Inject]
        private IUserService UserService { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Parameter]
        public string UserId { get; set; }
        public ChangePasswordRequest ChangePasswordRequest { get; set; } = new ChangePasswordRequest();
        /// <summary>
        /// Set when the server refuses the change; shows the error alert.
        /// </summary>
        public bool IsFailed { get; set; }

        protected override void OnParametersSet()
        {
            ChangePasswordRequest.UserId = UserId;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>تغییر گذرواژه</h3>");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-md-4");
            if (IsFailed)
            {
                builder.AddMarkupContent(3, "<div class=\"alert alert-danger\"><p>تغییر گذرواژه انجام نشد</p></div>");
            }
            builder.OpenComponent<EditForm>(4);
            builder.AddAttribute(5, "Model", ChangePasswordRequest);
            builder.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, ChangePasswordAsync));
            builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Runs ChangePasswordRequestValidator; OnValidSubmit fires only when it passes.
            builder.OpenComponent<FluentValidationValidator>(0);
            builder.CloseComponent();

            builder.OpenRegion(1);
            FormFields.RenderTextField(builder, this, "گذرواژه جدید", "password",
                ChangePasswordRequest.Password,
                value => ChangePasswordRequest.Password = value,
                () => ChangePasswordRequest.Password);
            builder.CloseRegion();

            builder.OpenRegion(2);
            FormFields.RenderTextField(builder, this, "تکرار گذرواژه جدید", "password",
                ChangePasswordRequest.RePassword,
                value => ChangePasswordRequest.RePassword = value,
                () => ChangePasswordRequest.RePassword);
            builder.CloseRegion();

            builder.AddMarkupContent(3, "<div class=\"form-group\"><input type=\"submit\" class=\"btn btn-info text-white\" value=\"تغییر گذرواژه\"></div>");
        }

        public async Task ChangePasswordAsync()
        {
            IsFailed = !await UserService.ChangeUserPassword(ChangePasswordRequest);
            if (!IsFailed)
            {
                NavigationManager.NavigateTo("/Users/ShowAllUsers");
            }
        }
    }
}
