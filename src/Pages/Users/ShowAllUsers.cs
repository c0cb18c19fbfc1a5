/*
 * Renders an admin-only table of all users fetched through IUserService. Each row links to the
 * change-password and edit pages and has a button that deletes that user. Users starts empty, and
 * the page shows a spinner until LoadUsers replaces it with the service result. Deleting calls the
 * service, shows the returned message in a success alert for two seconds, then reloads the list.
 * The alert text lives in ShowMessage, which each render pass reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using IxreTec.Client.Models;
using IxreTec.Client.Services;
using IxreTec.Client.Utilities;

namespace IxreTec.Client.Pages.Users
{
    [Authorize(Roles = "Admin")]
    [Route("/Users/ShowAllUsers")]
    public class ShowAllUsers : ComponentBase
    {
        [Inject]
        private IUserService userService { get; set; }

        /// <summary>
        /// An empty list doubles as the loading state: the render shows the spinner whenever the
        /// list has no items, including when the service returns no users.
        /// </summary>
        public List<ApplicationUsersViewModel> Users { get; set; } = new List<ApplicationUsersViewModel>();
        /// <summary>
        /// Non-empty text renders as an alert above the table. ShowMessageAsync sets this text and
        /// later clears it.
        /// </summary>
        public string ShowMessage { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>لیست کاربران</h3>");
            builder.AddMarkupContent(1, "<a class=\"btn btn-primary text-white\" href=\"/Users/AddUser\">\r\n    افزودن کاربر\r\n</a>\r\n<hr>");
            if (!string.IsNullOrEmpty(ShowMessage))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "alert alert-success");
                builder.OpenElement(4, "p");
                builder.AddContent(5, ShowMessage);
                builder.CloseElement();
                builder.CloseElement();
            }
            if (!Users.Any())
            {
                builder.AddMarkupContent(6, "<div class=\"spinner-border text-info\" role=\"status\"></div>");
                builder.AddMarkupContent(7, "<span class=\"text-align\">در حال بارگزاری</span>");
            }
            else
            {
                builder.OpenElement(8, "table");
                builder.AddAttribute(9, "class", "table table-hover");
                builder.AddMarkupContent(10, "<thead><tr><th scope=\"col\">آیدی کاربر</th><th scope=\"col\">نام کاربری</th><th scope=\"col\">آیا فعال است؟</th><th scope=\"col\">تاریخ انقضا</th><th></th></tr></thead>");
                builder.OpenElement(11, "tbody");
                // Sequence numbers 12 to 37 repeat for every row, which the renderer accepts in
                // loops. Since no keys are set, rows are matched by position.
                foreach (var item in Users)
                {
                    builder.OpenElement(12, "tr");

                    builder.OpenElement(13, "td");
                    builder.AddContent(14, item.UserId);
                    builder.CloseElement();

                    builder.OpenElement(15, "td");
                    builder.AddContent(16, item.UserName);
                    builder.CloseElement();

                    builder.OpenElement(17, "td");
                    // Static markup draws a disabled checkbox so the active flag is read-only. The
                    // two branches differ only in the checked attribute.
                    if (item.IsActive == true)
                    {
                        builder.AddMarkupContent(18, "<input class=\"form-check-input\" type=\"checkbox\" value=\"\" id=\"flexCheckChecked\" disabled=\"disabled\" checked=\"checked\"><label class=\"form-check-label\" for=\"flexCheckChecked\"></label>");
                    }
                    else
                    {
                        builder.AddMarkupContent(19, "<input class=\"form-check-input\" type=\"checkbox\" value=\"\" id=\"flexCheckChecked\" disabled=\"disabled\"><label class=\"form-check-label\" for=\"flexCheckChecked\"></label>");
                    }
                    builder.CloseElement();

                    builder.OpenElement(20, "td");
                    // The expiration value is displayed as text produced by PersianDate.ToShamsi.
                    builder.AddContent(21, PersianDate.ToShamsi(item.ExpirtionDate));
                    builder.CloseElement();

                    builder.OpenElement(22, "td");
                    builder.OpenElement(23, "a");
                    builder.AddAttribute(24, "type", "button");
                    builder.AddAttribute(25, "class", "btn btn-info text-white");
                    // The user id is appended to the path, matching routes such as
                    // /Users/EditUser/{UserId}.
                    builder.AddAttribute(26, "href", "/Users/ChangePassword/" + item.UserId);
                    builder.AddMarkupContent(27, "\r\n                            تغییر گذرواژه\r\n                        ");
                    builder.CloseElement();
                    builder.OpenElement(28, "a");
                    builder.AddAttribute(29, "type", "button");
                    builder.AddAttribute(30, "class", "btn btn-warning text-white");
                    builder.AddAttribute(31, "href", "/Users/EditUser/" + item.UserId);
                    builder.AddMarkupContent(32, "\r\n                            ویرایش\r\n                        ");
                    builder.CloseElement();
                    builder.OpenElement(33, "a");
                    builder.AddAttribute(34, "type", "button");
                    builder.AddAttribute(35, "class", "btn btn-danger text-white");
                    // The lambda captures this row's item, so each delete button passes its own
                    // user's id. Using this as receiver makes the page re-render as the handler
                    // runs.
                    builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteUserAsync(item.UserId)));
                    builder.AddMarkupContent(37, "\r\n                            حذف\r\n                        ");
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// The first render happens at the first await here, showing the spinner while LoadUsers
        /// runs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await LoadUsers();

            await base.OnInitializedAsync();
        }
        /// <summary>
        /// Waits one second, then replaces Users with the service list. The caller's render then
        /// shows the new rows.
        /// </summary>
        public async Task LoadUsers()
        {
            await Task.Delay(TimeSpan.FromSeconds(1));
            Users = await userService.GetAllUsersAsync();
        }

        /// <summary>
        /// The message is shown before the list reloads. The deleted row therefore stays visible
        /// for about three seconds (2 s message delay plus 1 s load delay) before the table
        /// refreshes.
        /// </summary>
        public async Task DeleteUserAsync(string userId)
        {

            DeleteUserResponse response = await userService.DeleteUserAsync(userId);
            await ShowMessageAsync(response.Message);

            await LoadUsers();
        }

        /// <summary>
        /// StateHasChanged renders the alert at once while the handler is still running. The text
        /// is cleared after two seconds, but the alert disappears only on the next render, which
        /// here follows the end of DeleteUserAsync.
        /// </summary>
        public async Task ShowMessageAsync(string message)
        {

            ShowMessage = message;
            StateHasChanged();
            await Task.Delay(TimeSpan.FromSeconds(2));
            ShowMessage = string.Empty;
        }
    }
}
