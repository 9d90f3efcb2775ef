using System.Security.Claims;
using Bunit;
using FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using JALREVIO.Shared.Others;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Radzen;

namespace JALREVIO.Tests;

/// <summary>bUnit contexts for the client's pages, with the client's services as its Program.cs registers them.</summary>
static class ClientPage
{
	/// <summary>A page context over the given signed-in HttpService, for a user with these roles and claims.</summary>
	public static BunitContext Create(HttpService http, string user, string[] roles, params Claim[] claims)
	{
		var page = new BunitContext();
		page.JSInterop.Mode = JSRuntimeMode.Loose;
		page.JSInterop.SetupModule("./js/jalrevio.js").Mode = JSRuntimeMode.Loose;
		page.AddAuthorization().SetAuthorized(user).SetRoles(roles).SetClaims(claims);
		var s = page.Services;
		s.AddRadzenComponents();
		s.AddSingleton<IHttpService>(http);
		s.AddScoped<LocalRepo>();
		// The repositories under all their contracts (some contracts are internal to the client).
		foreach (var repo in new[] { typeof(ChecklistsRepo), typeof(PersonsRepo), typeof(MemberRolesRepo), typeof(SubdivisionsRepo), typeof(DefectsRepo),
			typeof(MeasuresRepo), typeof(IdentityRepo), typeof(ReportsRepo), typeof(ExcelExportsRepo), typeof(PayingOfficeRepo), typeof(LocationsRepo),
			typeof(CompaniesRepo), typeof(EffectivenessRepo), typeof(FileRepo) })
			foreach (var contract in repo.GetInterfaces())
				s.AddScoped(contract, repo);
		s.AddSingleton<IValidator<ApplicationUserDTO>, ApplicationUserDTOValidator>();
		s.AddSingleton<IValidator<Department>, DepartmentValidator>();
		s.AddSingleton<IValidator<Person>, PersonValidator>();
		s.AddSingleton<IValidator<MemberRole>, MemberRoleValidator>();
		s.AddSingleton<IValidator<Subdivision>, SubdivisionValidator>();
		s.AddSingleton<IValidator<PayingOfficeDTO>, PayingOfficeDTOValidator>();
		s.AddSingleton<IValidator<ChecklistDTO>, ChecklistDTOValidator>();
		s.AddSingleton<IValidator<MeasureDTO>, MeasureDTOValidator>();
		s.AddSingleton<IValidator<MeasureCloseDTO>, MeasureCloseDTOValidator>();
		s.AddSingleton<IValidator<EffectivenessDTO>, EffectivenessDTOValidator>();
		s.AddSingleton<IValidator<LocationDTO>, LocationDTOValidator>();
		s.AddSingleton<IValidator<CompanyDTO>, CompanyDTOValidator>();
		s.AddSingleton<PageHistoryState>();
		s.AddScoped<UnsavedChangesGuard>();
		s.AddScoped<JalrevioJs>();
		s.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		return page;
	}
}

/// <summary>The page's message box: records what would be shown and answers yes.</summary>
sealed class Messages : List<string>, IMessageBox
{
	public Task Show(string message, string title = "Hinweis") { Add(message); return Task.CompletedTask; }
	public Task<bool?> Confirm(string message, string title, ConfirmOptions opts) => Task.FromResult<bool?>(true);
	public Task ShowImage(FileEntry fileEntry) => Task.CompletedTask;
}
