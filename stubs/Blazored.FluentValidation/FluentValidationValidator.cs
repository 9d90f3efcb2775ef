// Stand-in for Blazored.FluentValidation's FluentValidationValidator (package not served by NuGet): validates the
// cascading EditContext's model with the IValidator<T> registered in DI (no assembly scanning) and writes the
// errors to a ValidationMessageStore, so ValidationMessage/ValidationSummary show them.
using System.Collections;
using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Results;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Blazored.FluentValidation;

public class FluentValidationValidator : ComponentBase, IDisposable
{
	[Inject] private IServiceProvider ServiceProvider { get; set; } = null!;

	[CascadingParameter] private EditContext? CurrentEditContext { get; set; }

	/// <summary>Kept for the markup; the validator always comes from DI.</summary>
	[Parameter] public bool DisableAssemblyScanning { get; set; }

	/// <summary>Rule sets used on form validation and field changes; none means the rules outside any rule set.</summary>
	[Parameter] public string[]? RuleSets { get; set; }

	private EditContext? _editContext;
	private ValidationMessageStore? _messages;
	private Action<ValidationStrategy<object>>? _options;

	/// <summary>Validates the whole model with the given options (default: <see cref="RuleSets"/>) and shows the errors.</summary>
	public bool Validate(Action<ValidationStrategy<object>>? options = null)
	{
		if (CurrentEditContext is null)
			throw new InvalidOperationException($"{nameof(FluentValidationValidator)} requires a cascading EditContext (place it inside an EditForm).");
		_options = options;
		try
		{
			return CurrentEditContext.Validate();
		}
		finally
		{
			_options = null;
		}
	}

	protected override void OnParametersSet()
	{
		if (CurrentEditContext is null)
			throw new InvalidOperationException($"{nameof(FluentValidationValidator)} requires a cascading EditContext (place it inside an EditForm).");
		if (ReferenceEquals(CurrentEditContext, _editContext))
			return;
		Unsubscribe();
		_editContext = CurrentEditContext;
		_messages = new ValidationMessageStore(_editContext);
		_editContext.OnValidationRequested += OnValidationRequested;
		_editContext.OnFieldChanged += OnFieldChanged;
	}

	private void OnValidationRequested(object? sender, ValidationRequestedEventArgs e)
	{
		var result = ValidateModel(_options);
		_messages!.Clear();
		foreach (var error in result.Errors)
			_messages.Add(ToFieldIdentifier(_editContext!.Model, error.PropertyName), error.ErrorMessage);
		_editContext!.NotifyValidationStateChanged();
	}

	/// <summary>Validates the model and refreshes only the messages of the changed field.</summary>
	private void OnFieldChanged(object? sender, FieldChangedEventArgs e)
	{
		var result = ValidateModel(null);
		_messages!.Clear(e.FieldIdentifier);
		foreach (var error in result.Errors)
		{
			if (ToFieldIdentifier(_editContext!.Model, error.PropertyName).Equals(e.FieldIdentifier))
				_messages.Add(e.FieldIdentifier, error.ErrorMessage);
		}
		_editContext!.NotifyValidationStateChanged();
	}

	private ValidationResult ValidateModel(Action<ValidationStrategy<object>>? options)
	{
		var model = _editContext!.Model;
		var validatorType = typeof(IValidator<>).MakeGenericType(model.GetType());
		var validator = (IValidator?)ServiceProvider.GetService(validatorType)
			?? throw new InvalidOperationException($"No validator registered for {model.GetType().Name}.");
		options ??= RuleSets is { Length: > 0 } ? o => o.IncludeRuleSets(RuleSets) : null;
		var context = options is null ? new ValidationContext<object>(model) : ValidationContext<object>.CreateWithOptions(model, options);
		return validator.Validate(context);
	}

	/// <summary>Maps a FluentValidation property path ("A.B[0].C") to the object and field it names.</summary>
	private static FieldIdentifier ToFieldIdentifier(object model, string propertyPath)
	{
		object? owner = model;
		var parts = propertyPath.Split('.');
		for (int i = 0; i < parts.Length - 1 && owner is not null; i++)
		{
			var part = parts[i];
			var bracket = part.IndexOf('[');
			var name = bracket < 0 ? part : part[..bracket];
			owner = owner.GetType().GetProperty(name)?.GetValue(owner);
			if (bracket >= 0 && owner is IList list && int.TryParse(part[(bracket + 1)..^1], out var index) && index < list.Count)
				owner = list[index];
		}
		return new FieldIdentifier(owner ?? model, parts[^1]);
	}

	private void Unsubscribe()
	{
		if (_editContext is null)
			return;
		_editContext.OnValidationRequested -= OnValidationRequested;
		_editContext.OnFieldChanged -= OnFieldChanged;
		_messages?.Clear();
	}

	public void Dispose() => Unsubscribe();
}
