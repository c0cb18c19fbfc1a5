/*
 * Renders an admin-only page for creating a user account: a form bound to a registration request,
 * plus a date picker whose text value lives in a separate property. On a submit that passes
 * validation, CreateUser checks the date, converts it into the request, sends the request to the
 * user service, and either redirects or stores the failed response. BuildRenderTree and
 * RenderFormFields re-render from the shared properties, so what CreateUser sets appears on the
 * next render.
 */
using System.Linq.Expressions;
using Blazor.PersianDatePicker;
using Blazored.FluentValidation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using IxreTec.Client.Models;
using IxreTec.Client.Services;
using IxreTec.Client.Utilities;

namespace IxreTec.Client.Pages.Users
{
    [Authorize(Roles = "Admin")]
    [Route("/Users/AddUser")]
    public class AddUser : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private IUserService UserService { get; set; }
        public RegistrationRequest RegistrationRequest { get; set; }= new RegistrationRequest();
        /// <summary>
        /// Starting with IsSuccess true keeps the error alert hidden on the first render. A failed
        /// registration replaces this object, and its Message is then shown.
        /// </summary>
        public RegistrationResponse RegistrationResponse { get; set; } = new RegistrationResponse { IsSuccess = true };
        /// <summary>
        /// Holds the picker's date text, not a date value. It stays outside RegistrationRequest, so
        /// the form's validator never checks it, and CreateUser tests it by hand.
        /// </summary>
        public string InnerExpirationDate { get; set; }
        /// <summary>
        /// Set only by CreateUser. While true, a validation message is rendered under the date
        /// picker.
        /// </summary>
        public bool IsEmpty { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>افزودن کاربر</h3>\r\n\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-md-4");

            // Alert markup is added only after a failed response. It uses its own sequence
            // numbers, so the diff can tell when it appears or goes away.
            if (!RegistrationResponse.IsSuccess)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "alert alert-danger");
                builder.OpenElement(5, "p");
                builder.AddContent(6, RegistrationResponse.Message);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenComponent<EditForm>(7);
            builder.AddAttribute(8, "Model", RegistrationRequest);
            // Bound to OnValidSubmit, so CreateUser runs only after the EditForm's validation
            // passes. Because the callback's receiver is this component, the page re-renders once
            // the handler finishes.
            builder.AddAttribute(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, CreateUser));
            // The EditContext argument is ignored. The lambda returns the RenderFormFields method
            // group as the form's child content.
            builder.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormFields));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderFormFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FluentValidationValidator>(0);
            builder.CloseComponent();

            // Each helper call is wrapped in a region, giving it a separate sequence-number space.
            // The helper's own numbers then cannot clash with the ones used here or with each
            // other.
            builder.OpenRegion(1);
            FormFields.RenderTextField(builder, this, "نام کاربری", "text",
                RegistrationRequest.UserName,
                value => RegistrationRequest.UserName = value,
                () => RegistrationRequest.UserName);
            builder.CloseRegion();

            builder.OpenRegion(2);
            FormFields.RenderTextField(builder, this, "گذرواژه", "password",
                RegistrationRequest.Password,
                value => RegistrationRequest.Password = value,
                () => RegistrationRequest.Password);
            builder.CloseRegion();

            builder.OpenRegion(3);
            FormFields.RenderTextField(builder, this, "تکرار گذرواژه", "password",
                RegistrationRequest.RePassword,
                value => RegistrationRequest.RePassword = value,
                () => RegistrationRequest.RePassword);
            builder.CloseRegion();

            builder.AddMarkupContent(4, "\r\n        ");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "form-check");
            builder.AddMarkupContent(7, "<label>آیا کاربر فعال است؟</label>\r\n            ");
            builder.OpenElement(8, "input");
            builder.AddAttribute(9, "class", "form-check-input");
            builder.AddAttribute(10, "type", "checkbox");
            builder.AddAttribute(11, "id", "flexCheckChecked");
            builder.AddAttribute(12, "checked", BindConverter.FormatValue(RegistrationRequest.IsActive));
            // The binder writes the checkbox's new state back into IsActive.
            // SetUpdatesAttributeName tells the renderer that the browser changes "checked", which
            // keeps the two-way binding consistent.
            builder.AddAttribute(13, "onchange", EventCallback.Factory.CreateBinder<bool>(this, value => RegistrationRequest.IsActive = value, RegistrationRequest.IsActive));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(14, "\r\n            <label class=\"form-check-label\" for=\"flexCheckChecked\"></label>");
            builder.CloseElement();

            builder.AddMarkupContent(15, "\r\n        ");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "form-group");
            builder.AddMarkupContent(18, "<label>تاریخ انقضا</label>\r\n            ");
            builder.OpenComponent<InputPersianDatePicker>(19);
            builder.AddAttribute(20, "Id", "myInputDatePicker");
            builder.AddAttribute(21, "Visible", true);
            builder.AddAttribute(22, "Disabled", false);
            // The picker is read-only and its minimum date is today, so the date can only be
            // chosen from the calendar, no earlier than today.
            builder.AddAttribute(23, "ReadOnly", true);
            builder.AddAttribute(24, "PickerAlign", default(Align));
            builder.AddAttribute(25, "ShowCalendarIcon", true);
            builder.AddAttribute(26, "CalendarIconPosition", default(IconPosition));
            builder.AddAttribute(27, "PickerOffsetTopPositionInPixels", 2d);
            builder.AddAttribute(28, "CalendarType", default(Calendar));
            builder.AddAttribute(29, "DigitType", DigitType.Persian);
            builder.AddAttribute(30, "DateFormat", default(DateFormat));
            builder.AddAttribute(31, "MinDateSetOnToday", true);
            builder.AddAttribute(32, "Placeholder", "تاریخ انقضا");
            builder.AddAttribute(33, "CssClass", "form-control");
            builder.AddAttribute(34, "Style", "");
            builder.AddAttribute(35, "Theme", PickerTheme.Blue);
            builder.AddAttribute(36, "Value", InnerExpirationDate);
            // Writes the picked text straight into InnerExpirationDate. Nothing is converted until
            // CreateUser runs.
            builder.AddAttribute(37, "ValueChanged", EventCallback.Factory.Create<string>(this, value => InnerExpirationDate = value));
            builder.AddAttribute(38, "ValueExpression", (Expression<Func<string>>)(() => InnerExpirationDate));
            builder.CloseComponent();
            if (IsEmpty)
            {
                builder.AddMarkupContent(39, "<div class=\"validation-message\">لطفا تاریخ انقضا را وارد کنید</div>");
            }
            builder.CloseElement();

            builder.AddMarkupContent(40, "\r\n        ");
            builder.AddMarkupContent(41, "<div class=\"form-group\"><input type=\"submit\" class=\"btn btn-success\" value=\"افزودن\"></div>");
        }

        public async Task CreateUser()
        {
            // A null or empty picker value sets IsEmpty, and the service is not called. The next
            // render then shows the message under the picker.
            if (string.IsNullOrEmpty(InnerExpirationDate))
                IsEmpty = true;
            else
                IsEmpty = false;

            if (!IsEmpty)
            {
                // The picker's text is converted here, just before the request is sent, because
                // ExpirationDate is not bound to any form field.
                RegistrationRequest.ExpirationDate = PersianDate.ToMiladi(InnerExpirationDate);
                RegistrationResponse = await UserService.RegisterAsync(RegistrationRequest);
                // On success the page navigates to the user list. On failure it stays put with the
                // new response, and the re-render shows the alert with the returned message.
                if (RegistrationResponse.IsSuccess)
                {
                    NavigationManager.NavigateTo("/Users/ShowAllUsers");
                }
            }
           
            
        }
    }
}
