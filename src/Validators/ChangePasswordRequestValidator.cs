/*
 * Validates a password-change request: the new password and its repeat must both be non-empty, and
 * the repeat must equal the password. WithName supplies the display name substituted into each
 * {PropertyName} message.
 */
using FluentValidation;
using IxreTec.Client.Models;


namespace IxreTec.Client.Validators
{
    public class ChangePasswordRequestValidator : AbstractValidator<ChangePasswordRequest>
    {
        public ChangePasswordRequestValidator()
        {
            RuleFor(e => e.Password)
                .NotEmpty().WithMessage("لطفا {PropertyName} را وارد نمایید!")
                .WithName("گذرواژه جدید");

            // Both checks on RePassword run. An empty repeat against a non-empty password
            // therefore reports both the empty message and the mismatch message.
            RuleFor(e => e.RePassword)
                .NotEmpty().WithMessage(" لطفا {PropertyName} را وارد نمایید!")
                .WithName("تکرار گذرواژه جدید")
                .Equal(e => e.Password).WithMessage("گذرواژه ها ، تطابق ندارند");
        }
    }
}
