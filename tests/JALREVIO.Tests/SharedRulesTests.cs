using JALREVIO.Shared.DTOs;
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

	[Fact]
	public void UserName_allows_only_plain_letters_digits_and_signs()
	{
		var validator = new ApplicationUserDTOValidator();

		Assert.True(validator.Validate(new ApplicationUserDTO { Name = "mmueller_1@bank-2" }).IsValid);
		Assert.False(validator.Validate(new ApplicationUserDTO { Name = "Müller" }).IsValid);
	}

	[Fact]
	public void UserRoles_know_the_fourteen_role_names()
	{
		Assert.Equal(14, UserRoles.GetAll().Count());
		Assert.True(UserRoles.Exists("EffectivenessWrite"));
		Assert.False(UserRoles.Exists("Superuser"));
	}
}
