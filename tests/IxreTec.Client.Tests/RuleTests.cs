/*
 * Unit tests for client rules that need no browser: Persian date conversion both ways, each
 * validator's Persian message for empty or mismatched models, and CustomHttpHandler's response to
 * a 401. The handler test builds the handler from in-memory classes defined below: a DispatchProxy
 * for local storage that records each method name, a crypto service that passes text through, a
 * NavigationManager that keeps the last target URI, and an inner handler that answers 401 to every
 * request.
 */
using System.Net;
using System.Reflection;
using Blazor.SubtleCrypto;
using Blazored.LocalStorage;
using FluentValidation;
using IxreTec.Client.Infrastructure;
using IxreTec.Client.Models;
using IxreTec.Client.Utilities;
using IxreTec.Client.Validators;
using Microsoft.AspNetCore.Components;
using Xunit;

namespace IxreTec.Client.Tests
{
    public class PersianDateTests
    {
        [Fact]
        public void ToShamsiAndToMiladiRoundTrip()
        {
            // The test expects 21 March 2026 to be 1405/1/1.
            var date = new DateTime(2026, 3, 21);
            // ToShamsi writes month and day without zero padding, so "1405/1/1" rather than
            // "1405/01/01".
            Assert.Equal("1405/1/1", date.ToShamsi());
            // Equality holds because the original DateTime has no time part.
            Assert.Equal(date, "1405/1/1".ToMiladi());
        }

        /// <summary>
        /// Dash separators and a missing day must both throw; ThrowsAny accepts any exception type.
        /// </summary>
        [Theory]
        [InlineData("1405-01-01")]
        [InlineData("1405/01")]
        public void ToMiladiThrowsOnTextThatIsNotYearMonthDay(string text) =>
            Assert.ThrowsAny<Exception>(() => text.ToMiladi());
    }

    public class ValidatorTests
    {
        /// <summary>
        /// Each row is a validator, a model and one message that must appear among its errors;
        /// empty models hit the required-field rules, and the last two rows set Password and
        /// RePassword differently to hit the mismatch rule.
        /// </summary>
        public static TheoryData<IValidator, object, string> Cases => new()
        {
            { new LoginViewModelValidator(), new LoginViewModel(), "لطفا نام کاربری. را وارد کنید." },
            { new RegistrationRequestValidator(), new RegistrationRequest(), "لطفا نام کاربری را وارد کنید" },
            { new ChangePasswordRequestValidator(), new ChangePasswordRequest(), "لطفا گذرواژه جدید را وارد نمایید!" },
            { new UpdateUserRequestValidator(), new UpdateUserRequest(), "لطفا نام کاربری را وارد کنید" },
            { new RegistrationRequestValidator(), new RegistrationRequest { UserName = "a", Password = "a", RePassword = "b" }, "گذرواژه ها ، تطابق ندارند" },
            { new ChangePasswordRequestValidator(), new ChangePasswordRequest { Password = "a", RePassword = "b" }, "گذرواژه ها ، تطابق ندارند" },
        };

        /// <summary>
        /// Validating through ValidationContext&lt;object&gt; lets one test cover validators for
        /// different model types; Contains passes if any error matches, so other errors may also be
        /// present.
        /// </summary>
        [Theory]
        [MemberData(nameof(Cases))]
        public void ValidatorGivesItsMessage(IValidator validator, object model, string message) =>
            Assert.Contains(message, validator.Validate(new ValidationContext<object>(model)).Errors.Select(e => e.ErrorMessage));
    }

    public class CustomHttpHandlerTests
    {
        [Fact]
        public async Task A401ClearsLocalStorageAndGoesToSignIn()
        {
            // Every call on the returned ILocalStorageService is routed to Storage.Invoke.
            var storage = DispatchProxy.Create<ILocalStorageService, Storage>();
            var navigation = new Navigation();
            // The handler passes its requests on to Unauthorized, so nothing is sent over the
            // network.
            var handler = new CustomHttpHandler(storage, new PlainCrypto(), navigation) { InnerHandler = new Unauthorized() };

            var response = await new HttpClient(handler).GetAsync("http://localhost:5080/api/users/GetAllUsers");

            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            // Calls holds every method name in order, so this only checks that ClearAsync ran at
            // least once.
            Assert.Contains("ClearAsync", ((Storage)storage).Calls);
            Assert.Equal("http://localhost/Account/Login", navigation.Uri);
        }

        /// <summary>
        /// Local storage holding one stored login response, recording the calls made to it.
        /// </summary>
        public class Storage : DispatchProxy
        {
            public List<string> Calls { get; } = [];

            protected override object? Invoke(MethodInfo? method, object?[]? args)
            {
                Calls.Add(method!.Name);
                // Any method returning ValueTask<string> gets a login JSON with Token "t"; all
                // others get a completed non-generic ValueTask, so the handler's storage calls
                // must return one of these two types.
                return method.ReturnType == typeof(ValueTask<string>) ? ValueTask.FromResult("{\"Token\":\"t\"}") : ValueTask.CompletedTask;
            }
        }

        private class PlainCrypto : ICryptoService
        {
            /// <summary>
            /// Status is true and Value is the input, so decryption returns the stored JSON
            /// unchanged.
            /// </summary>
            public Task<CryptoResult> EncryptAsync(string text) => Task.FromResult(new CryptoResult { Status = true, Value = text });
            public Task<string> DecryptAsync(string cipherText) => Task.FromResult(cipherText);
        }

        private class Navigation : NavigationManager
        {
            /// <summary>
            /// Initialize must run before Uri or ToAbsoluteUri is read; the current page starts as
            /// the users list.
            /// </summary>
            public Navigation() => Initialize("http://localhost/", "http://localhost/Users/ShowAllUsers");
            /// <summary>
            /// Records the absolute target instead of navigating, which is what the test reads
            /// back.
            /// </summary>
            protected override void NavigateToCore(string uri, NavigationOptions options) => Uri = ToAbsoluteUri(uri).ToString();
        }

        private class Unauthorized : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
                Task.FromResult(new HttpResponseMessage(HttpStatusCode.Unauthorized));
        }
    }
}
