using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace IxreTec.Client.Pages
{
    /// <summary>
    /// A labelled text field with its ValidationMessage, shared by the form pages; receiver is the
    /// page that re-renders when the field changes.
    /// </summary>
    public static class FormFields
    {
        public static void RenderTextField(RenderTreeBuilder builder, ComponentBase receiver, string label, string inputType, string currentValue, Action<string> setValue, Expression<Func<string>> field)
        {
            builder.AddMarkupContent(0, "\r\n        ");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "form-group");
            builder.AddMarkupContent(3, $"<label>{label}</label>\r\n            ");
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", inputType);
            builder.AddAttribute(6, "class", "form-control");
            builder.AddAttribute(7, "value", BindConverter.FormatValue(currentValue));
            // The binder writes through setValue. currentValue is only the value the binder starts
            // from.
            builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder<string>(receiver, setValue, currentValue));
            // Marks "value" as updated by the onchange binder, so the rendered value and the model
            // do not drift apart between renders.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(9, "\r\n            ");
            builder.OpenComponent<ValidationMessage<string>>(10);
            builder.AddAttribute(11, "For", field);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
