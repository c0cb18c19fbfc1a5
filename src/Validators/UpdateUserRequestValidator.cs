using FluentValidation;
using IxreTec.Client.Models;

namespace IxreTec.Client.Validators
{
    /// <summary>
    /// The user name may not be emptied when a user is edited.
    /// </summary>
    public class UpdateUserRequestValidator : AbstractValidator<UpdateUserRequest>
    {
        public UpdateUserRequestValidator()
        {
            RuleFor(e => e.UserName)
                .NotEmpty().WithMessage("لطفا {PropertyName} را وارد کنید")
                .WithName("نام کاربری");
        }
    }
}
