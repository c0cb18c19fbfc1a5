/*
 * Validates login input by requiring a non-empty user name and password. Each rule has its own
 * display name, which is inserted at {PropertyName} in its message.
 */
using FluentValidation;
using IxreTec.Client.Models;

namespace IxreTec.Client.Validators
{
    public class LoginViewModelValidator:AbstractValidator<LoginViewModel>
    {
        public LoginViewModelValidator()
        {
            RuleFor(e => e.UserName)
                .NotEmpty().WithMessage("لطفا {PropertyName} را وارد کنید.")
                .WithName("نام کاربری.");
        
            // Rules run per property, so a blank user name and a blank password produce two
            // separate messages.
            RuleFor(e => e.Password)
                .NotEmpty()
                .WithMessage("لطفا {PropertyName} را وارد کنید.")
                .WithName("گذرواژه.");
        }
    }
}
