using Blazored.FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using IxreTec.Client.Models;
using IxreTec.Client.Services;

namespace IxreTec.Client.Pages.Account
{
    /// <summary>
    /// The sign-in page, also the app's start page; a successful sign-in opens the user list.
    /// </summary>
    [Route("/")]
    [Route("/Account/Login")]
    public class Login : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private IUserService UserService { get; set; }
        public LoginViewModel LoginViewModel { get; set; } = new LoginViewModel();
        /// <summary>
        /// Null until a sign-in is tried; a failed one shows its Message in the alert.
        /// </summary>
        public AuthenticationResponse? AuthenticationResponse { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>ورود</h3>");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-md-4");
            if (AuthenticationResponse is { IsSuccess: false })
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "alert alert-danger");
                builder.OpenElement(5, "p");
                builder.AddContent(6, AuthenticationResponse.Message);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.OpenComponent<EditForm>(7);
            builder.AddAttribute(8, "Model", LoginViewModel);
            builder.AddAttribute(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SignInAsync));
            builder.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormFields));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderFormFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FluentValidationValidator>(0);
            builder.CloseComponent();

            builder.OpenRegion(1);
            FormFields.RenderTextField(builder, this, "نام کاربری", "text",
                LoginViewModel.UserName,
                value => LoginViewModel.UserName = value,
                () => LoginViewModel.UserName);
            builder.CloseRegion();

            builder.OpenRegion(2);
            FormFields.RenderTextField(builder, this, "گذرواژه", "password",
                LoginViewModel.Password,
                value => LoginViewModel.Password = value,
                () => LoginViewModel.Password);
            builder.CloseRegion();

            builder.AddMarkupContent(3, "<div class=\"form-group\"><input type=\"submit\" class=\"btn btn-primary\" value=\"ورود\"></div>");
        }

        public async Task SignInAsync()
        {
            AuthenticationResponse = await UserService.GetTokenAsync(LoginViewModel);
            if (AuthenticationResponse.IsSuccess)
            {
                NavigationManager.NavigateTo("/Users/ShowAllUsers");
            }
        }
    }
}
