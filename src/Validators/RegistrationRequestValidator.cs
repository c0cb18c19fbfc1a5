/*
 * FluentValidation rules for a registration request. User name, password and its repeat must be
 * non-empty, and the repeat must equal the password. Each message fills {PropertyName} from
 * WithName.
 */
using FluentValidation;
using IxreTec.Client.Models;

namespace IxreTec.Client.Validators
{
    public class RegistrationRequestValidator : AbstractValidator<RegistrationRequest>
    {
        public RegistrationRequestValidator()
        {
            RuleFor(e => e.UserName)
                .NotEmpty().WithMessage("لطفا {PropertyName} را وارد کنید")
                .WithName("نام کاربری");

            RuleFor(e => e.Password)
                .NotEmpty().WithMessage("لطفا {PropertyName} را وارد کنید")
                .WithName("گذرواژه");

            // Both rules run under the default cascade, so an empty repeat beside a filled
            // password reports two errors.
            RuleFor(e => e.RePassword)
                .NotEmpty().WithMessage("لطفا {PropertyName} را وارد کنید")
                .WithName("تکرار گذرواژه")
                .Equal(e => e.Password).WithMessage("گذرواژه ها ، تطابق ندارند");
        }
    }
}
