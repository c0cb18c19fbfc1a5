/*
 * Renders an admin-only page that edits one user, picked by the UserId route segment. On
 * initialization it fetches the user through IUserService and copies the id, active flag and user
 * name into UpdateUserRequest, which the EditForm binds to. Until that fetch sets
 * UserInfoResponse.UserId, the render shows a spinner instead of the form. The date picker writes
 * into a separate string field. On a valid submit, UpdateUserAsync turns that string into the
 * request's ExpirationDate, sends the update and navigates back to the user list.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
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
    /// <summary>
    /// Only users in the Admin role reach this route, and the {UserId} segment fills the UserId
    /// parameter.
    /// </summary>
    [Authorize(Roles = "Admin")]
    [Route("/Users/EditUser/{UserId}")]
    public class EditUser : ComponentBase
    {
        [Inject]
        private IUserService UserService { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Parameter]
        public string UserId { get; set; }
        /// <summary>
        /// Starts as an empty instance so the render before loading can read UserId without a null
        /// check. OnInitializedAsync replaces it with the service result.
        /// </summary>
        public UserInfoResponse UserInfoResponse { get; set; } = new UserInfoResponse();
        /// <summary>
        /// This model is replaced, not mutated, after the user loads. Because the EditForm is only
        /// rendered once UserId is set, the form's EditContext is built around the filled instance.
        /// </summary>
        public UpdateUserRequest UpdateUserRequest { get; set; } = new UpdateUserRequest();
        /// <summary>
        /// Holds the raw text from the date picker, kept apart from the request so it can stay
        /// empty when no new date is picked.
        /// </summary>
        public string InnerExpirationDate { get; set; }

        /// <summary>
        /// Sequence numbers are fixed per code position so the renderer's diff can match frames
        /// between renders. They must stay unique within this method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>ویرایش کاربر</h3>");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-md-4");
            // A null UserId means the initial empty response is still in place, so loading markup
            // is shown. A fetched response whose UserId is null would keep this branch.
            if (UserInfoResponse.UserId is null)
            {
                builder.AddMarkupContent(3, "<span>در حال بارگذاری</span>");
                builder.AddMarkupContent(4, "<div class=\"spinner-border text-success\" role=\"status\"><span class=\"sr-only\"></span></div>");
            }
            else
            {
                builder.OpenComponent<EditForm>(5);
                builder.AddAttribute(6, "Model", UpdateUserRequest);
                builder.AddAttribute(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, UpdateUserAsync));
                // The lambda ignores its EditContext argument and returns BuildFormContent as the
                // form's child fragment, so the inputs render inside the form and receive its
                // cascaded EditContext.
                builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the fields inside the EditForm. Its sequence numbers restart at 0 because this
        /// fragment has its own frame range.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Hooks FluentValidation into the cascaded EditContext, so OnValidSubmit fires only
            // when the model's validation rules pass.
            builder.OpenComponent<FluentValidationValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "form-group");
            builder.AddMarkupContent(3, "<label>نام کاربری</label>");
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", "text");
            builder.AddAttribute(6, "class", "form-control");
            builder.AddAttribute(7, "value", BindConverter.FormatValue(UpdateUserRequest.UserName));
            // CreateBinder converts the input text and writes it to UserName on change. The last
            // argument is the current value, used when conversion fails.
            builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => UpdateUserRequest.UserName = value, UpdateUserRequest.UserName));
            // Marks value as the attribute that the onchange handler updates, so the renderer
            // keeps the DOM input and the model in step.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenComponent<ValidationMessage<string>>(9);
            builder.AddAttribute(10, "For", (Expression<Func<string>>)(() => UpdateUserRequest.UserName));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "form-check");
            builder.AddMarkupContent(13, "<label>آیا کاربر فعال است؟</label>");
            builder.OpenElement(14, "input");
            builder.AddAttribute(15, "class", "form-check-input");
            builder.AddAttribute(16, "type", "checkbox");
            builder.AddAttribute(17, "id", "flexCheckChecked");
            builder.AddAttribute(18, "checked", BindConverter.FormatValue(UpdateUserRequest.IsActive));
            // The checkbox binds through checked and onchange. The binder converts the posted
            // value to bool and stores it in IsActive.
            builder.AddAttribute(19, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => UpdateUserRequest.IsActive = value, UpdateUserRequest.IsActive));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(20, "<label class=\"form-check-label\" for=\"flexCheckChecked\"></label>");
            builder.CloseElement();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "form-group");
            builder.AddMarkupContent(23, "<label>تاریخ انقضای جدید</label>");
            // The picker uses the Shamsi calendar set by CalendarType below, so the string it
            // produces is a Shamsi date.
            builder.OpenComponent<InputPersianDatePicker>(24);
            builder.AddAttribute(25, "Id", "myInputDatePicker");
            builder.AddAttribute(26, "Visible", true);
            builder.AddAttribute(27, "Disabled", false);
            builder.AddAttribute(28, "ReadOnly", true);
            builder.AddAttribute(29, "PickerAlign", Align.LeftBottom);
            builder.AddAttribute(30, "ShowCalendarIcon", true);
            builder.AddAttribute(31, "CalendarIconPosition", IconPosition.Left);
            builder.AddAttribute(32, "PickerOffsetTopPositionInPixels", 2.0d);
            builder.AddAttribute(33, "CalendarType", Calendar.Shamsi);
            builder.AddAttribute(34, "DigitType", DigitType.Persian);
            builder.AddAttribute(35, "DateFormat", default(DateFormat));
            builder.AddAttribute(36, "MinDateSetOnToday", true);
            builder.AddAttribute(37, "Placeholder", "تاریخ انقضا");
            builder.AddAttribute(38, "CssClass", "form-control");
            builder.AddAttribute(39, "Style", "");
            builder.AddAttribute(40, "Theme", PickerTheme.Teal);
            builder.AddAttribute(41, "Value", InnerExpirationDate);
            // ValueChanged stores each picked value in InnerExpirationDate, and ValueExpression
            // tells the picker which field it is bound to.
            builder.AddAttribute(42, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => InnerExpirationDate = value));
            builder.AddAttribute(43, "ValueExpression", (Expression<Func<string>>)(() => InnerExpirationDate));
            builder.CloseComponent();
            builder.CloseElement();

            // The submit button posts the EditForm, which validates the model and then calls
            // OnValidSubmit.
            builder.AddMarkupContent(44, "<div class=\"form-group\"><input type=\"submit\" class=\"btn btn-warning text-white\" value=\"ویرایش\"></div>");
        }

        /// <summary>
        /// ComponentBase renders once at the first await here, so the spinner shows during the
        /// two-second wait and the fetch. The form appears on the render after this method
        /// completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await Task.Delay(TimeSpan.FromSeconds(2));
            UserInfoResponse = await UserService.GetUserInfoAsync(UserId);
            // Copies only the id, active flag and name, because ExpirationDate is filled at submit
            // time.
            UpdateUserRequest = new UpdateUserRequest() { UserId = UserInfoResponse.UserId, IsActive = UserInfoResponse.IsActive, UserName = UserInfoResponse.UserName };
            await base.OnInitializedAsync();
        }
        /// <summary>
        /// Runs from OnValidSubmit, so it executes only after validation succeeds.
        /// </summary>
        public async Task UpdateUserAsync()
        {
            // An empty picker means no new date was chosen, so the user's current ExpirationDate
            // is sent unchanged. Otherwise the picked Shamsi text is converted with
            // PersianDate.ToMiladi.
            if (!string.IsNullOrEmpty(InnerExpirationDate))
            {
                UpdateUserRequest.ExpirationDate = PersianDate.ToMiladi(InnerExpirationDate);
            }
            else
            {
                UpdateUserRequest.ExpirationDate = UserInfoResponse.ExpirationDate;
            }
            await UserService.UpdateUserAsync(UpdateUserRequest);
            // Passing false navigates inside the client app without forcing a full page reload.
            NavigationManager.NavigateTo("/Users/ShowAllUsers", false);
        }
    }
}
