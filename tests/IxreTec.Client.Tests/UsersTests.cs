/*
 * End-to-end Playwright tests of the users pages: adding, editing, deleting and changing
 * passwords. The tests share one BrowserFixture through the "browser" collection. Each test makes
 * a fresh user name, so runs do not clash over existing users. Users are created either through
 * the add form or through the fixture's AddUserAsync, and the tests sign in with the fixture's
 * SignInAsync. Forms are filled by their labels and list rows are found by user name. Dates are
 * checked against today's Persian date, built as year/month/day without zero padding to match the
 * list.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Playwright;
using Xunit;
using static Microsoft.Playwright.Assertions;

namespace IxreTec.Client.Tests
{
    /// <summary>
    /// The collection name ties this class to the fixture passed to the constructor, and xUnit runs
    /// tests of one collection one after another.
    /// </summary>
    [Collection("browser")]
    public class UsersTests(BrowserFixture browser)
    {
        private static readonly PersianCalendar Persian = new();
        /// <summary>
        /// On 21 March 2026 this gives "1405/1/1".
        /// </summary>
        private static readonly string Today = $"{Persian.GetYear(DateTime.Today)}/{Persian.GetMonth(DateTime.Today)}/{Persian.GetDayOfMonth(DateTime.Today)}";

        /// <summary>
        /// Takes the first 8 hex digits of a dashless GUID, e.g. "user" plus 8 characters.
        /// </summary>
        private static string NewName() => "user" + Guid.NewGuid().ToString("N")[..8];

        private static async Task PickTodayAsync(IPage page)
        {
            await page.ClickAsync(".persian-date-picker-icon");
            // Exact matching keeps day "1" from also matching "10" or "21"; only the day is
            // clicked, so the picker must open on the current month.
            await page.Locator(".persian-date-picker button.day").GetByText(Persian.GetDayOfMonth(DateTime.Today).ToString(), new() { Exact = true }).ClickAsync();
        }

        private static async Task FillNewUserAsync(IPage page, string userName)
        {
            await page.ClickAsync("text=افزودن کاربر");
            await BrowserFixture.Field(page, "نام کاربری").FillAsync(userName);
            await BrowserFixture.Field(page, "گذرواژه").FillAsync("Pass@123");
            // Both password fields get the same value, so the mismatch rule does not fire.
            await BrowserFixture.Field(page, "تکرار گذرواژه").FillAsync("Pass@123");
        }

        /// <summary>
        /// Matches every table row whose text contains the name.
        /// </summary>
        private static ILocator Row(IPage page, string userName) => page.Locator("tr", new() { HasText = userName });

        [Fact]
        public async Task AddUserRegistersWithThePickedDateAndRefusesATakenName()
        {
            var page = await browser.SignInAsync();
            var userName = NewName();
            await FillNewUserAsync(page, userName);
            await PickTodayAsync(page);
            await page.ClickAsync("input[type=submit]");
            await Expect(Row(page, userName)).ToContainTextAsync(Today);

            // The same name again must be refused by the server, and the form keeps the entered
            // name.
            await FillNewUserAsync(page, userName);
            await PickTodayAsync(page);
            await page.ClickAsync("input[type=submit]");
            await Expect(page.Locator(".alert-danger")).ToHaveTextAsync("این نام کاربری قبلا ثبت شده است");
            await Expect(BrowserFixture.Field(page, "نام کاربری")).ToHaveValueAsync(userName);
        }

        [Fact]
        public async Task AddUserWithNoDateAsksForIt()
        {
            var page = await browser.SignInAsync();
            await FillNewUserAsync(page, NewName());
            // No date was picked, so client validation stops the submit.
            await page.ClickAsync("input[type=submit]");
            await Expect(page.Locator(".validation-message")).ToHaveTextAsync("لطفا تاریخ انقضا را وارد کنید");
        }

        [Fact]
        public async Task EditUserSavesNameActiveFlagAndDate()
        {
            var userName = await browser.AddUserAsync(NewName(), "Pass@123");
            var page = await browser.SignInAsync();
            await Row(page, userName).Locator("text=ویرایش").ClickAsync();
            // Appending "x" renames the user; the row is then looked up by the new name.
            await BrowserFixture.Field(page, "نام کاربری").FillAsync(userName + "x");
            await page.UncheckAsync("input[type=checkbox]");
            await PickTodayAsync(page);
            await page.ClickAsync("input[type=submit]");
            var row = Row(page, userName + "x");
            await Expect(row).ToContainTextAsync(Today);
            // The list shows each user's active flag as a checkbox in the row.
            await Expect(row.Locator("input[type=checkbox]")).Not.ToBeCheckedAsync();
        }

        [Fact]
        public async Task EditUserWithAnEmptiedNameShowsTheMessageAndSavesNothing()
        {
            var userName = await browser.AddUserAsync(NewName(), "Pass@123");
            var page = await browser.SignInAsync();
            await Row(page, userName).Locator("text=ویرایش").ClickAsync();
            await BrowserFixture.Field(page, "نام کاربری").FillAsync("");
            await page.ClickAsync("input[type=submit]");
            await Expect(page.Locator(".validation-message")).ToHaveTextAsync("لطفا نام کاربری را وارد کنید");
            // Going back returns to the list without saving.
            await page.GoBackAsync();
            // The row must still show 1409/10/11, the date the test expects for a user made by
            // AddUserAsync, which shows the emptied name was not saved.
            await Expect(Row(page, userName)).ToContainTextAsync("1409/10/11");
        }

        [Fact]
        public async Task DeleteShowsTheApiMessageAndDropsTheRow()
        {
            var userName = await browser.AddUserAsync(NewName(), "Pass@123");
            var page = await browser.SignInAsync();
            await Row(page, userName).Locator("text=حذف").ClickAsync();
            // The success alert names the deleted user.
            await Expect(page.Locator(".alert-success")).ToHaveTextAsync($"کاربر {userName} حذف شد");
            await Expect(Row(page, userName)).ToHaveCountAsync(0);
        }

        [Fact]
        public async Task ChangePasswordChecksTheRepeatAndTheNewPasswordSignsIn()
        {
            var userName = await browser.AddUserAsync(NewName(), "Old@123");
            var page = await browser.SignInAsync();
            await Row(page, userName).Locator("text=تغییر گذرواژه").ClickAsync();
            await BrowserFixture.Field(page, "گذرواژه جدید").FillAsync("New@123");
            // A mismatched repeat must be caught by client validation before any request is sent.
            await BrowserFixture.Field(page, "تکرار گذرواژه جدید").FillAsync("Other@123");
            await page.ClickAsync("input[type=submit]");
            await Expect(page.Locator(".validation-message")).ToHaveTextAsync("گذرواژه ها ، تطابق ندارند");
            await BrowserFixture.Field(page, "تکرار گذرواژه جدید").FillAsync("New@123");
            await page.ClickAsync("input[type=submit]");
            // A valid change returns to the users list.
            await Expect(page).ToHaveURLAsync(BrowserFixture.Client + "/Users/ShowAllUsers");

            var signedIn = await browser.SignInAsync(userName, "New@123");
            await Expect(signedIn).ToHaveURLAsync(BrowserFixture.Client + "/Users/ShowAllUsers");
            // Signing in with the old password must be refused.
            var refused = await browser.SignInAsync(userName, "Old@123");
            await Expect(refused.Locator(".alert-danger")).ToHaveTextAsync("نام کاربری یا گذرواژه اشتباه است");

            // Deleted from another page meanwhile: the API refuses and the page says so.
            await Row(page, userName).Locator("text=تغییر گذرواژه").ClickAsync();
            // A second signed-in page deletes the user while the first page still has the
            // change-password form open.
            var other = await browser.SignInAsync();
            await Row(other, userName).Locator("text=حذف").ClickAsync();
            await Expect(Row(other, userName)).ToHaveCountAsync(0);
            await BrowserFixture.Field(page, "گذرواژه جدید").FillAsync("New@123");
            await BrowserFixture.Field(page, "تکرار گذرواژه جدید").FillAsync("New@123");
            await page.ClickAsync("input[type=submit]");
            // The API refuses the change, and the page shows the failure and stays on the
            // change-password route.
            await Expect(page.Locator(".alert-danger")).ToHaveTextAsync("تغییر گذرواژه انجام نشد");
            await Expect(page).ToHaveURLAsync(new Regex("/Users/ChangePassword/"));
        }
    }
}
