// Stand-in for the Blazored.FluentValidation package, which no registry here serves: runs the
// FluentValidation validator of an EditForm's model and puts its messages into the EditContext.
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Blazored.FluentValidation
{
    /// <summary>
    /// Validates the whole model on submit and one field when it changes. The validator is the
    /// IValidator of the model's type found in the model's own assembly; without one the model is valid.
    /// </summary>
    public class FluentValidationValidator : ComponentBase
    {
        [CascadingParameter]
        private EditContext EditContext { get; set; } = default!;

        private IValidator? _validator;
        private ValidationMessageStore _messages = default!;

        protected override void OnInitialized()
        {
            var model = EditContext.Model;
            var validatorType = typeof(IValidator<>).MakeGenericType(model.GetType());
            var type = model.GetType().Assembly.GetTypes()
                .FirstOrDefault(t => !t.IsAbstract && validatorType.IsAssignableFrom(t));
            _validator = type is null ? null : (IValidator)Activator.CreateInstance(type)!;
            _messages = new ValidationMessageStore(EditContext);
            EditContext.OnValidationRequested += (_, _) => Validate(null);
            EditContext.OnFieldChanged += (_, e) => Validate(e.FieldIdentifier);
        }

        private void Validate(FieldIdentifier? field)
        {
            if (_validator is null)
            {
                return;
            }
            var result = _validator.Validate(new ValidationContext<object>(EditContext.Model));
            if (field is { } changed)
            {
                _messages.Clear(changed);
            }
            else
            {
                _messages.Clear();
            }
            foreach (var error in result.Errors)
            {
                var id = EditContext.Field(error.PropertyName);
                if (field is null || id.Equals(field))
                {
                    _messages.Add(id, error.ErrorMessage);
                }
            }
            EditContext.NotifyValidationStateChanged();
        }
    }
}
