/*
 * Drives user administration, departments, persons, member roles and subdivisions through the
 * client's repositories against the running server hosted by the shared TestHost fixture, then
 * checks the role rules, the department filter, the validator rule sets and account lockout. Most
 * tests sign in a user with chosen roles, wrap that client with Http, and expect refusals as
 * HttpRequestException, whose status code Refused returns for comparison. Rows the signed-in user
 * may not create or must not see are seeded, or read back, straight through Db. Lockout is nested
 * with its own fixture instance, so its failed sign-ins are kept apart from the other tests.
 */
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using Bunit;
using FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Pages.Identities;
using JALREVIO.Client.Repository;
using JALREVIO.Server.Identity;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.Others;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Radzen;

namespace JALREVIO.Tests;

/// <summary>
/// Change password, departments, users, persons, member roles and subdivisions through the client's
/// repositories over the running program, then the rules these jobs rest on (roles, department filter, validator rule sets, lockout).
/// </summary>
public class AdministrationTests(TestHost host) : IClassFixture<TestHost>
{
	/// <summary>
	/// The HttpService gets the signed-in client plus a second client fresh from
	/// host.CreateClient(), wrapped as AnonHttpClient.
	/// </summary>
	HttpService Http(HttpClient client) => new(client, new AnonHttpClient(host.CreateClient()));

	/// <summary>
	/// ThrowsAsync fails the test when the call succeeds; otherwise the exception's status code is
	/// returned, which is null when the exception carries none.
	/// </summary>
	static async Task<HttpStatusCode?> Refused(Func<Task> call)
		=> (await Assert.ThrowsAsync<HttpRequestException>(call)).StatusCode;

	/// <summary>
	/// Gives the action the database context and a UserManager taken from the service provider that
	/// host.WithDb supplies, and returns whatever the action produces.
	/// </summary>
	Task<T> Db<T>(Func<JALREVIO.Server.Data.ApplicationDbContext, UserManager<ApplicationUser>, Task<T>> action)
		=> host.WithDb((db, sp) => action(db, sp.GetRequiredService<UserManager<ApplicationUser>>()));

	[Fact]
	public async Task Change_password_only_for_oneself_then_sign_in_with_the_new_one()
	{
		// The old password given for kpeters is TestHost.AdminPassword; the new one is used for
		// the final sign-in.
		var ident = new IdentityRepo(Http(await host.SignedInClient("kpeters", null)));
		var change = new ChangePasswordDTO { Name = "kpeters", OldPassword = TestHost.AdminPassword, Password = "Neu-Kennwort1", ConfirmPassword = "Neu-Kennwort1" };

		// Same passwords but Name "Admin": changing another account's password must come back as
		// 403.
		Assert.Equal(HttpStatusCode.Forbidden, await Refused(() => ident.ChangePassword(new ChangePasswordDTO
		{
			Name = "Admin", OldPassword = change.OldPassword, Password = change.Password, ConfirmPassword = change.ConfirmPassword
		})));
		await ident.ChangePassword(change);

		await host.SignIn("kpeters", "Neu-Kennwort1");
	}

	[Fact]
	public async Task Departments_create_list_edit_delete_and_a_duplicate_is_refused()
	{
		var ident = new IdentityRepo(Http(await host.SignIn("Admin", TestHost.AdminPassword)));

		await ident.CreateDepartment(new Department { Description = "Bereich Nord" });
		// CreateDepartment's result is not used, so the new row is found again by its description.
		var dept = (await ident.GetAllDepartments()).Single(d => d.Description == "Bereich Nord");
		dept.Description = "Bereich Nordost";
		await ident.EditDepartment(dept);
		Assert.Equal("Bereich Nordost", (await ident.GetDepartmentById(dept.Id)).Description);
		// The duplicate uses the edited description, so the 409 proves that uniqueness is checked
		// against the renamed row.
		Assert.Equal(HttpStatusCode.Conflict, await Refused(() => ident.CreateDepartment(new Department { Description = "Bereich Nordost" })));

		await ident.DeleteDepartment(dept.Id);
		Assert.DoesNotContain(await ident.GetAllDepartments(), d => d.Id == dept.Id);
	}

	[Fact]
	public async Task Users_create_edit_reset_delete_and_a_taken_name_is_refused()
	{
		var ident = new IdentityRepo(Http(await host.SignIn("Admin", TestHost.AdminPassword)));
		// The e-mail has spaces on both sides; the stored copy read back below must be trimmed.
		var user = new ApplicationUserDTO { Name = "mmueller", Email = " m.mueller@example.com ", Rights = { UserRoles.MasterdataRead } };

		// CreateUser returns the generated password, and the new account must be able to sign in
		// with it.
		var password = await ident.CreateUser(user);
		await host.SignIn("mmueller", password);
		// Creating the same name a second time must give 409.
		Assert.Equal(HttpStatusCode.Conflict, await Refused(() => ident.CreateUser(user)));

		var stored = (await ident.GetAllUsers()).Single(u => u.Name == "mmueller");
		Assert.Equal("m.mueller@example.com", stored.Email);
		stored.Rights = [UserRoles.MasterdataRead, UserRoles.MasterdataWrite];
		await ident.EditUser(stored);
		Assert.Equal([UserRoles.MasterdataRead, UserRoles.MasterdataWrite], (await ident.GetUserById(stored.Id!)).Rights);
		// Lowered step by step as with the form's radio buttons: to read only, then to none.
		stored.MasterdataRight = RightsSettings.Read;
		stored.MasterdataRight = RightsSettings.None;
		await ident.EditUser(stored);
		// After the rights were lowered to None, the stored user must hold no rights at all.
		Assert.Empty((await ident.GetUserById(stored.Id!)).Rights);

		// The reset also returns a fresh password, which must work for signing in.
		var newPassword = await ident.ResetPassword(stored.Id!);
		await host.SignIn("mmueller", newPassword);

		await ident.DeleteUser(stored.Id!);
		Assert.Equal(HttpStatusCode.NotFound, await Refused(() => ident.GetUserById(stored.Id!)));
	}

	[Fact]
	public async Task Person_added_from_the_drop_down_dialog_then_edited_and_deleted()
	{
		// The drop-down's add dialog (ExtendablePersonDropDown) sits in checklist forms: it loads
		// departments and member roles, creates the person and selects the returned id.
		var http = Http(await host.SignedInClient("stamm", null, UserRoles.ChecklistsRead, UserRoles.MasterdataRead, UserRoles.MasterdataWrite));
		var persons = new PersonsRepo(http);
		// The department goes straight into the database, because this user holds no Admin role.
		var dept = await Db(async (db, _) => { var d = new Department { Description = "Bereich Personen" }; db.Add(d); await db.SaveChangesAsync(); return d; });
		// Both reads the add dialog makes must succeed with checklist and master data roles alone.
		Assert.Contains(await new IdentityRepo(http).GetAllDepartments(), d => d.Id == dept.Id);
		Assert.NotNull(await new MemberRolesRepo(http).GetAll());

		// The leading space in the e-mail is trimmed on creation, as the next assertions check.
		var created = await persons.Create(new Person { Lastname = "Schmidt", Firstname = "Anna", Email = " a.schmidt@example.com", DepartmentId = dept.Id });
		Assert.True(created.Id > 0);
		Assert.Equal("a.schmidt@example.com", created.Email);

		var person = (await persons.GetAll()).Single(p => p.Id == created.Id);
		Assert.Equal("Bereich Personen", person.Department!.Description);
		person.Firstname = "Anne";
		await persons.Update(person);
		// A person's Description is built as "Lastname, Firstname", so it shows the edited first
		// name.
		Assert.Equal("Schmidt, Anne", (await persons.GetById(created.Id)).Description);

		await persons.Delete(created.Id);
		Assert.Equal(HttpStatusCode.NotFound, await Refused(() => persons.GetById(created.Id)));
	}

	[Fact]
	public async Task Member_roles_create_edit_delete_and_a_create_with_an_id_is_refused()
	{
		var roles = new MemberRolesRepo(Http(await host.SignedInClient("rollen", null, UserRoles.MasterdataRead, UserRoles.MasterdataWrite)));

		var role = await roles.Create(new MemberRole { Description = "Sicherheitsfachkraft" });
		role.Description = "Fachkraft für Arbeitssicherheit";
		await roles.Update(role);
		Assert.Contains(await roles.GetAll(), r => r.Id == role.Id && r.Description == "Fachkraft für Arbeitssicherheit");
		// A create that carries the id of an existing role must be rejected with 400.
		Assert.Equal(HttpStatusCode.BadRequest, await Refused(() => roles.Create(new MemberRole { Id = role.Id, Description = "Betriebsarzt" })));

		await roles.Delete(role.Id);
		Assert.DoesNotContain(await roles.GetAll(), r => r.Id == role.Id);
	}

	[Fact]
	public async Task Subdivisions_create_edit_delete_and_a_repeated_delete_is_reported()
	{
		var subdivisions = new SubdivisionsRepo(Http(await host.SignedInClient("teilbereiche", null, UserRoles.MasterdataRead, UserRoles.MasterdataWrite)));

		var subdivision = await subdivisions.Create(new Subdivision { Description = "Lager" });
		subdivision.Description = "Hochregallager";
		await subdivisions.Update(subdivision);
		Assert.Equal("Hochregallager", (await subdivisions.GetById(subdivision.Id)).Description);

		await subdivisions.Delete(subdivision.Id);
		// The second delete of the same id finds nothing and must report 404.
		Assert.Equal(HttpStatusCode.NotFound, await Refused(() => subdivisions.Delete(subdivision.Id)));
	}

	[Fact]
	public async Task Roles_are_checked_per_action_and_class_and_action_roles_must_both_be_held()
	{
		// MasterdataRead alone may read persons but may neither create subdivisions nor reach
		// either identity endpoint.
		var reader = await host.SignedInClient("leser", null, UserRoles.MasterdataRead);
		Assert.Equal(HttpStatusCode.OK, (await reader.GetAsync("api/Persons")).StatusCode);
		Assert.Equal(HttpStatusCode.Forbidden, (await reader.PostAsJsonAsync("api/Subdivisions", new Subdivision { Description = "Werkstatt" })).StatusCode);
		Assert.Equal(HttpStatusCode.Forbidden, (await reader.GetAsync("api/Identities/Users")).StatusCode);
		Assert.Equal(HttpStatusCode.Forbidden, (await reader.GetAsync("api/Identities/Departments")).StatusCode);

		// Class level (MasterdataRead or Write) and action level (MasterdataRead) both apply.
		var writer = await host.SignedInClient("schreiber", null, UserRoles.MasterdataWrite);
		// MasterdataWrite passes the class-level check but lacks the MasterdataRead that the GET
		// action needs, so the answer is 403.
		Assert.Equal(HttpStatusCode.Forbidden, (await writer.GetAsync("api/MemberRoles")).StatusCode);

		// Without any sign-in the answer is 401, not 403.
		Assert.Equal(HttpStatusCode.Unauthorized, (await host.CreateClient().GetAsync("api/Persons")).StatusCode);
	}

	[Fact]
	public async Task Department_bound_admin_neither_sees_nor_changes_users_or_departments_of_another()
	{
		// Two departments and a user of the second one are seeded directly, the user through
		// UserManager so that the account is complete.
		var (own, other, otherUser) = await Db(async (db, users) =>
		{
			var a = new Department { Description = "Bereich A" };
			var b = new Department { Description = "Bereich B" };
			db.AddRange(a, b);
			await db.SaveChangesAsync();
			var u = new ApplicationUser { UserName = "fremd", DepartmentId = b.Id };
			await users.CreateAsync(u, TestHost.AdminPassword);
			return (a, b, u);
		});
		// This admin is bound to department A through the second argument.
		var ident = new IdentityRepo(Http(await host.SignedInClient("bereichsadmin", own.Id, UserRoles.AdminRead, UserRoles.AdminWrite)));

		// The department list holds exactly the admin's own department.
		Assert.Equal([own.Id], (await ident.GetAllDepartments()).Select(d => d.Id));
		Assert.Equal(HttpStatusCode.Forbidden, await Refused(() => ident.GetDepartmentById(other.Id)));
		Assert.Equal(HttpStatusCode.Forbidden, await Refused(() => ident.CreateDepartment(new Department { Description = "Bereich C" })));

		Assert.All(await ident.GetAllUsers(), u => Assert.Equal(own.Id, u.DepartmentId));
		// A user of another department is hidden, so the lookup gives 404 rather than 403.
		Assert.Equal(HttpStatusCode.NotFound, await Refused(() => ident.GetUserById(otherUser.Id)));
		// Pulling the user into the own department is refused as well as acting on it.
		Assert.Equal(HttpStatusCode.Forbidden, await Refused(() => ident.EditUser(new ApplicationUserDTO { Id = otherUser.Id, Name = "fremd", DepartmentId = own.Id })));
		// Resetting the password and deleting are refused for the foreign user just as editing is.
		Assert.Equal(HttpStatusCode.Forbidden, await Refused(() => ident.ResetPassword(otherUser.Id)));
		Assert.Equal(HttpStatusCode.Forbidden, await Refused(() => ident.DeleteUser(otherUser.Id)));
	}

	[Fact]
	public async Task Department_bound_admin_creates_users_of_his_department_on_the_user_page()
	{
		// Only the new department's id is returned and used below.
		var dept = await Db(async (db, _) => { var d = new Department { Description = "Bereich Ost" }; db.Add(d); await db.SaveChangesAsync(); return d.Id; });
		var http = Http(await host.SignedInClient("ostadmin", dept, UserRoles.AdminRead, UserRoles.AdminWrite));
		// The rendered page gets the same user name, AdminWrite and a dept_id claim with the same
		// department id as the server-side sign-in.
		await using var page = ClientPage.Create(http, "ostadmin", [UserRoles.AdminWrite], new Claim("dept_id", dept.ToString()));
		var messages = new Messages();

		// The locked department drop-down must already hold the admin's department.
		var cut = page.Render<UserCreate>(p => p.AddCascadingValue("MessageBox", (IMessageBox)messages));
		// The form renders asynchronously, so the test waits for more than two inputs before
		// typing; the first input takes the user name.
		cut.WaitForAssertion(() => Assert.True(cut.FindAll("input").Count > 2));
		cut.FindAll("input")[0].Change("ostnutzer");
		await cut.FindAll("button").Single(b => b.TextContent.Contains("Speichern")).ClickAsync(new());

		// Exactly one message must reach the message box, and it must report the creation.
		cut.WaitForAssertion(() => Assert.StartsWith("Der Benutzer wurde erstellt", Assert.Single(messages)));
		// The test never chose a department, yet the stored user must carry the admin's own one.
		Assert.Equal(dept, (await new IdentityRepo(http).GetAllUsers()).Single(u => u.Name == "ostnutzer").DepartmentId);
	}

	[Fact]
	public async Task Department_bound_user_sees_persons_of_all_departments_but_changes_only_his_own()
	{
		// Each person is seeded with a department of its own, so the two belong to different
		// departments.
		var (own, other) = await Db(async (db, _) =>
		{
			var a = new Person { Lastname = "Eigen", Department = new Department { Description = "Bereich X" } };
			var b = new Person { Lastname = "Fremd", Department = new Department { Description = "Bereich Y" } };
			db.AddRange(a, b);
			await db.SaveChangesAsync();
			return (a, b);
		});
		// The user is bound to the department of the first person only.
		var persons = new PersonsRepo(Http(await host.SignedInClient("bereichsstamm", own.DepartmentId, UserRoles.MasterdataRead, UserRoles.MasterdataWrite)));

		var all = await persons.GetAll();
		Assert.Contains(all, p => p.Id == other.Id);
		// Saving the user's own department's person unchanged must succeed.
		await persons.Update(all.Single(p => p.Id == own.Id));

		// Updating, deleting, or creating a person in the other department must each give 403.
		Assert.Equal(HttpStatusCode.Forbidden, await Refused(() => persons.Update(all.Single(p => p.Id == other.Id))));
		Assert.Equal(HttpStatusCode.Forbidden, await Refused(() => persons.Delete(other.Id)));
		Assert.Equal(HttpStatusCode.Forbidden, await Refused(() => persons.Create(new Person { Lastname = "Neu", DepartmentId = other.DepartmentId })));
	}

	[Fact]
	public async Task Server_validates_the_All_rule_set_and_rules_outside_rule_sets_but_not_the_warnings()
	{
		var http = Http(await host.SignedInClient("pruefer", null, UserRoles.AdminWrite, UserRoles.MasterdataWrite, UserRoles.MasterdataRead));
		var ident = new IdentityRepo(http);

		// "All" rule set (Person) and rules outside any rule set (Department, user name).
		Assert.Equal(HttpStatusCode.BadRequest, await Refused(() => new PersonsRepo(http).Create(new Person { Lastname = "" })));
		Assert.Equal(HttpStatusCode.BadRequest, await Refused(() => ident.CreateDepartment(new Department { Description = "" })));
		// "Jörg" is refused with 400 while "joerg" below is accepted, so the user-name rule
		// rejects that name.
		Assert.Equal(HttpStatusCode.BadRequest, await Refused(() => ident.CreateUser(new ApplicationUserDTO { Name = "Jörg" })));

		// The "Warnings" rule set (module rights without master data) only warns on the page.
		Assert.NotEmpty(await ident.CreateUser(new ApplicationUserDTO { Name = "joerg", Rights = { UserRoles.ChecklistsRead } }));
	}

	/// <summary>Own host: the five failed sign-ins count against the login rate limit of 20 a minute.</summary>
	public class Lockout(TestHost host) : IClassFixture<TestHost>
	{
		[Fact]
		public async Task Five_failed_sign_ins_lock_the_account_even_for_the_right_password()
		{
			// The account is created directly, with TestHost.AdminPassword as its password.
			await host.WithDb(async (_, sp) =>
				await sp.GetRequiredService<UserManager<ApplicationUser>>().CreateAsync(new ApplicationUser { UserName = "vergesslich" }, TestHost.AdminPassword));
			// Sign-ins go through an anonymous client to the login endpoint.
			var client = host.CreateClient();
			async Task<HttpStatusCode> Login(string password)
				=> (await client.PostAsJsonAsync("api/Authentication/Login", new LoginModel { Name = "vergesslich", Password = password })).StatusCode;

			// Each of the five wrong passwords must be answered with 403.
			for (var i = 0; i < 5; i++)
				Assert.Equal(HttpStatusCode.Forbidden, await Login("falsch"));

			// After the fifth failure even the correct password is refused with 403.
			Assert.Equal(HttpStatusCode.Forbidden, await Login(TestHost.AdminPassword));
			// UserManager confirms that the refusal comes from a lockout and not from a wrong
			// password.
			Assert.True(await host.WithDb(async (_, sp) =>
			{
				var users = sp.GetRequiredService<UserManager<ApplicationUser>>();
				return await users.IsLockedOutAsync((await users.FindByNameAsync("vergesslich"))!);
			}));
		}
	}
}
