using JALREVIO.Shared.Others;

namespace JALREVIO.Tests;

/// <summary>
/// Rules of the shared library that the sign-in and administration jobs rest on.
/// </summary>
public class SharedRulesTests
{
	[Fact]
	public void ChangePassword_refuses_a_repetition_that_differs()
	{
		var result = new ChangePasswordDTOValidator().Validate(new ChangePasswordDTO
		{
			Name = "Admin", OldPassword = "alt", Password = "Neu-12345", ConfirmPassword = "Neu-1234"
		});

		Assert.False(result.IsValid);
		Assert.Contains(result.Errors, e => e.ErrorMessage == "Die Kennwörter stimmen nicht überein.");
	}
}
