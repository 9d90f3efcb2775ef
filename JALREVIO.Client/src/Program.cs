/*
 * Sets up and starts the Blazor WebAssembly client. It registers HTTP clients with resilience
 * policies, session-backed authentication, repositories, validators and UI state services, then
 * reads branding from the server before running the host. The anonymous and authenticated typed
 * clients share the host base address, and only the authenticated one adds AuthTokenHandler to its
 * pipeline. ConfigureResilience sets the timeouts for both. For the authenticated client it also
 * replaces the retry and circuit-breaker predicates with ShouldHandleStandardTransient.
 */
using JALREVIO.Client;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Radzen;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using FluentValidation;
using JALREVIO.Shared.Others;
using System.Net;
using System;

internal class Program
{
    private static async Task Main(string[] args)
    {
        WebAssemblyHostBuilder builder = WebAssemblyHostBuilder.CreateDefault(args);

        var baseAddress = new Uri(builder.HostEnvironment.BaseAddress);
        Console.WriteLine($"Base Adress: {baseAddress}");
        // This plain scoped HttpClient has no token handler and no resilience pipeline, so
        // components that inject HttpClient directly get neither.
        builder.Services.AddScoped(sp => new HttpClient { BaseAddress = baseAddress });

        // Passing false keeps the library's standard retry and circuit-breaker predicates, so a
        // 550 response is still treated as a server error here.
        builder.Services.AddHttpClient<AnonHttpClient>(client => client.BaseAddress = baseAddress)
            .AddStandardResilienceHandler(options => ConfigureResilience(options, false));

        builder.Services.AddBlazoredSessionStorage();
        builder.Services.AddAuthorizationCore();
        builder.Services.AddScoped<AuthenticationStateProvider, ApiAuthenticationStateProvider>();
        builder.Services.AddScoped<IAuthService, AuthService>();
        // The handler is registered so that AddHttpMessageHandler below can resolve it from the
        // container.
        builder.Services.AddTransient<AuthTokenHandler>();

        // The token handler is added before the resilience handler, so it sits outside the retry
        // loop in this client's pipeline.
        builder.Services.AddHttpClient<IHttpService, HttpService>(client => client.BaseAddress = baseAddress)
            .AddHttpMessageHandler<AuthTokenHandler>()
            .AddStandardResilienceHandler(options => ConfigureResilience(options, excludeStatus550: true));

        builder.Services.AddScoped<LocalRepo>();
        builder.Services.AddScoped<IChecklistsRepo, ChecklistsRepo>();
        builder.Services.AddScoped<IPersonsRepo, PersonsRepo>();
        builder.Services.AddScoped<IMemberRolesRepo, MemberRolesRepo>();
        builder.Services.AddScoped<ISubdivisionsRepo, SubdivisionsRepo>();
        builder.Services.AddScoped<IDefectsRepo, DefectsRepo>();
        builder.Services.AddScoped<IMeasuresRepo, MeasuresRepo>();
        builder.Services.AddScoped<IIdentityRepo, IdentityRepo>();
        builder.Services.AddScoped<IReportsRepo, ReportsRepo>();
        builder.Services.AddScoped<IExcelExportsRepo, ExcelExportsRepo>();
        builder.Services.AddScoped<IPayingOfficeRepo, PayingOfficeRepo>();
        builder.Services.AddScoped<ILocationsRepo, LocationsRepo>();
        builder.Services.AddScoped<ICompaniesRepo, CompaniesRepo>();
        builder.Services.AddScoped<IEffectivenssRepo, EffectivenessRepo>();
        builder.Services.AddScoped<IFileRepo, FileRepo>();
        builder.Services.AddRadzenComponents();

        //Validators
        builder.Services.AddSingleton<IValidator<ApplicationUserDTO>, ApplicationUserDTOValidator>();
        builder.Services.AddSingleton<IValidator<Department>, DepartmentValidator>();
        builder.Services.AddSingleton<IValidator<Person>, PersonValidator>();
        builder.Services.AddSingleton<IValidator<MemberRole>, MemberRoleValidator>();
        builder.Services.AddSingleton<IValidator<Subdivision>, SubdivisionValidator>();
        builder.Services.AddSingleton<IValidator<PayingOfficeDTO>, PayingOfficeDTOValidator>();
        builder.Services.AddSingleton<IValidator<ChecklistDTO>, ChecklistDTOValidator>();
        builder.Services.AddSingleton<IValidator<MeasureDTO>, MeasureDTOValidator>();
        builder.Services.AddSingleton<IValidator<MeasureCloseDTO>, MeasureCloseDTOValidator>();
        builder.Services.AddSingleton<IValidator<EffectivenessDTO>, EffectivenessDTOValidator>();
        builder.Services.AddSingleton<IValidator<ChangePasswordDTO>, ChangePasswordDTOValidator>();
        builder.Services.AddSingleton<IValidator<LocationDTO>, LocationDTOValidator>();
        builder.Services.AddSingleton<IValidator<CompanyDTO>, CompanyDTOValidator>();

        builder.Services.AddSingleton<PageHistoryState>();
        builder.Services.AddScoped<UnsavedChangesGuard>();
        builder.Services.AddScoped<JalrevioJs>();

        // If the request fails, the error is logged, startup continues and branding stays null
        // when passed to the Branding helpers.
        string? branding = null;
        try
        {
            // This separate short-lived client is needed because the service provider is not built
            // yet, so the registered clients cannot be resolved. It is disposed right after the
            // call.
            using var http = new HttpClient { BaseAddress = baseAddress };
            branding = await http.GetStringAsync("api/Identities/Branding");
        }
        catch (Exception ex)
        {
            Console.WriteLine("Branding nicht abrufbar: " + ex.Message);
        }

        // These values become readable through IConfiguration after Build, under the keys Branding
        // and AppName.
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Branding"] = Branding.IsWeltania(branding) ? "WELTANIA" : "JALREVIO",
            ["AppName"] = Branding.AppName(branding),
        });

        await builder.Build().RunAsync();
    }

    internal static void ConfigureResilience(Microsoft.Extensions.Http.Resilience.HttpStandardResilienceOptions options, bool excludeStatus550)
    {
        // Each attempt may take 120 s, and the whole request may take 300 s. Two full-length
        // attempts use 240 s, so a third full-length attempt cannot finish.
        options.AttemptTimeout.Timeout = TimeSpan.FromSeconds(120);
        // The standard options require the sampling duration to be at least twice the attempt
        // timeout, and 240 s is exactly 2 × 120 s.
        options.CircuitBreaker.SamplingDuration = TimeSpan.FromSeconds(240);
        options.TotalRequestTimeout.Timeout = TimeSpan.FromSeconds(300);

        if (excludeStatus550)
        {
            // With these predicates a 550 response is neither retried nor counted toward opening
            // the circuit.
            options.Retry.ShouldHandle = args => ValueTask.FromResult(ShouldHandleStandardTransient(args.Outcome));
            options.CircuitBreaker.ShouldHandle = args => ValueTask.FromResult(ShouldHandleStandardTransient(args.Outcome));
        }
    }

    internal static bool ShouldHandleStandardTransient(Polly.Outcome<HttpResponseMessage> outcome)
    {
        // This check must come before the range test, because 550 is at least 500 and would
        // otherwise be handled.
        if (outcome.Result?.StatusCode == (HttpStatusCode)550)
            return false;
        // For example, 503 gives true, 404 gives false, and an exception with no response gives
        // true. 408 and 429 are also handled.
        int? statusCode = outcome.Result?.StatusCode is null ? null : (int)outcome.Result.StatusCode;
        return outcome.Exception is not null
            || (statusCode is >= 500 or 408 or 429);
    }
}
