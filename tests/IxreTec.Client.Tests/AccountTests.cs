using Microsoft.Playwright;
using Xunit;
using static Microsoft.Playwright.Assertions;

namespace IxreTec.Client.Tests
{
    [Collection("browser")]
    public class AccountTests(BrowserFixture browser)
    {
        [Fact]
        public async Task SignInWithAnEmptyFieldShowsTheValidatorMessage()
        {
            var page = await browser.SignInAsync("");
            await Expect(page.Locator(".validation-message")).ToHaveTextAsync("لطفا نام کاربری. را وارد کنید.");
        }

        [Fact]
        public async Task SignInWithAWrongPasswordShowsTheApiMessage()
        {
            var page = await browser.SignInAsync("admin", "wrong");
            await Expect(page.Locator(".alert-danger")).ToHaveTextAsync("نام کاربری یا گذرواژه اشتباه است");
        }

        [Fact]
        public async Task TheSeededAdminLandsOnTheUserList()
        {
            var page = await browser.SignInAsync();
            await Expect(page).ToHaveURLAsync(BrowserFixture.Client + "/Users/ShowAllUsers");
            await Expect(page.Locator("tr", new() { HasText = "admin" })).ToContainTextAsync("1408/10/12");
        }

        [Fact]
        public async Task SignOutReturnsToSignInAndLocksTheUserList()
        {
            var page = await browser.SignInAsync();
            await Expect(page.Locator("tr", new() { HasText = "admin" })).ToBeVisibleAsync();
            await page.ClickAsync("text=خروج");
            await Expect(page).ToHaveURLAsync(BrowserFixture.Client + "/Account/Login");
            await page.GoBackAsync();
            await Expect(page.Locator("a[href='/Account/Login']")).ToHaveTextAsync("ورود");
            await Expect(page.Locator("main")).ToContainTextAsync("برای دیدن این صفحه باید به عنوان مدیر وارد شوید.");
        }
    }
}
