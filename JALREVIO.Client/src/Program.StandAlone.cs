/*
 * Configures and starts the Blazor WebAssembly client, then builds the host and runs it. Setup
 * covers root components, HTTP clients with resilience policies, browser storage, authentication,
 * repositories, validators and routing services. Two typed HTTP clients share the host base
 * address. Only the one behind IHttpService passes requests through AuthTokenHandler. For that
 * client, retries and circuit-breaker failures are limited to exceptions, 408, 429 and status
 * codes of 500 or more, with 550 excluded. Every registration has to come before Build, because
 * the service container is fixed once it is built.
 */
using BlazorPro.BlazorSize;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using CEC.Routing;
using FluentValidation;
using JALREVIO.Client;
using JALREVIO.Client.Repository;
using Microsoft.AspNetCore.Components.Authorization;
using JALREVIO.Client.Helpers;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Polly;
using Radzen;

namespace JALREVIO.Client;

public class Program
{
    public static async Task Main(string[] args)
    {
        var builder = WebAssemblyHostBuilder.CreateDefault(args);
        // App renders into the element matching "#app", and HeadOutlet renders after the existing
        // head content.
        builder.RootComponents.Add<App>("#app");
        builder.RootComponents.Add<HeadOutlet>("head::after");

        // Components that inject HttpClient directly get this plain client, which has no token
        // handler and no resilience pipeline.
        builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
        Console.WriteLine("Base Adress: " + builder.HostEnvironment.BaseAddress);
        // AnonHttpClient has no AuthTokenHandler, and its resilience handler keeps the library's
        // default retry and breaker rules.
        builder.Services.AddHttpClient<AnonHttpClient>(client => { client.BaseAddress = new Uri(builder.HostEnvironment.BaseAddress); }).AddStandardResilienceHandler(options =>
        {
            // Each attempt may take 120 s and the whole call, retries included, at most 300 s. The
            // sampling duration of 240 s meets the library's check that it is at least double the
            // attempt timeout (2 × 120).
            options.AttemptTimeout.Timeout = TimeSpan.FromSeconds(120);
            options.CircuitBreaker.SamplingDuration = TimeSpan.FromSeconds(240);
            options.TotalRequestTimeout.Timeout = TimeSpan.FromSeconds(300);
        });
        //Storages
        builder.Services.AddBlazoredLocalStorage();
        // Session storage is cleared when the browser tab closes, unlike local storage.
        builder.Services.AddBlazoredSessionStorage();

        builder.Services.AddAuthorizationCore();
        // Replaces the default authentication state source, so AuthorizeView and authorization
        // checks read from ApiAuthenticationStateProvider.
        builder.Services.AddScoped<AuthenticationStateProvider, ApiAuthenticationStateProvider>();
        builder.Services.AddScoped<IAuthService, AuthService>();
        // Transient because the HTTP client factory builds a new handler instance for each handler
        // pipeline it creates.
        builder.Services.AddTransient<AuthTokenHandler>();
        // AuthTokenHandler is added before the resilience handler, so it is the outer handler and
        // runs once per call, not once per retry attempt.
        builder.Services.AddHttpClient<IHttpService, HttpService>(client => { client.BaseAddress = new Uri(builder.HostEnvironment.BaseAddress); }).AddHttpMessageHandler<AuthTokenHandler>().AddStandardResilienceHandler(options =>
        {
            //Timeouts
            options.AttemptTimeout.Timeout = TimeSpan.FromSeconds(120);
            // These timeout values match the anonymous client, so the same 240 s versus 2 × 120 s
            // rule holds here.
            options.CircuitBreaker.SamplingDuration = TimeSpan.FromSeconds(240);
            options.TotalRequestTimeout.Timeout = TimeSpan.FromSeconds(300);

            //retry Config
            options.Retry.ShouldHandle = e =>
            {
                // Nie auf HTTP 550 retrien
                if (e.Outcome.Result?.StatusCode == (System.Net.HttpStatusCode)550)
                    return ValueTask.FromResult(false);

                // A request that threw has no Result, so statusCode is null and only the Exception
                // check can make it retry. For example, 503 is retried, 404 is not, and 550
                // already returned false above, even though it is 500 or more.
                var statusCode = (int?)e.Outcome.Result?.StatusCode;
                return ValueTask.FromResult(e.Outcome.Exception != null ||
                    (statusCode.HasValue && (statusCode >= 500 || statusCode == 408 || statusCode == 429)));
            };
            //CircuitBreaker Config
            options.CircuitBreaker.ShouldHandle = ds =>
            {
                // HTTP 550 nicht als transienten Fehler zählen
                if (ds.Outcome.Result?.StatusCode == (System.Net.HttpStatusCode)550)
                    return ValueTask.FromResult(false);

                // Same rule as the retry predicate, so a run of 550 responses never opens the
                // breaker.
                var statusCode = (int?)ds.Outcome.Result?.StatusCode;
                return ValueTask.FromResult(ds.Outcome.Exception != null ||
                    (statusCode.HasValue && (statusCode >= 500 || statusCode == 408 || statusCode == 429)));
            };
        });

        //local storage database
        builder.Services.AddScoped<LocalRepo>();

        //Repos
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
        builder.Services.AddScoped<DialogService>();
        builder.Services.AddScoped<ResizeListener>();

        // Validators are registered as singletons, so a single instance serves every component.
        builder.Services.AddSingleton<FluentValidation.IValidator<JALREVIO.Shared.DTOs.ApplicationUserDTO>, JALREVIO.Shared.DTOs.ApplicationUserDTOValidator>();
        builder.Services.AddSingleton<FluentValidation.IValidator<JALREVIO.Shared.Entities.Department>, JALREVIO.Shared.Entities.DepartmentValidator>();
        builder.Services.AddSingleton<FluentValidation.IValidator<JALREVIO.Shared.Entities.Person>, JALREVIO.Shared.Entities.PersonValidator>();
        builder.Services.AddSingleton<FluentValidation.IValidator<JALREVIO.Shared.Entities.MemberRole>, JALREVIO.Shared.Entities.MemberRoleValidator>();
        builder.Services.AddSingleton<FluentValidation.IValidator<JALREVIO.Shared.Entities.Subdivision>, JALREVIO.Shared.Entities.SubdivisionValidator>();
        builder.Services.AddSingleton<FluentValidation.IValidator<JALREVIO.Shared.DTOs.PayingOfficeDTO>, JALREVIO.Shared.DTOs.PayingOfficeDTOValidator>();
        builder.Services.AddSingleton<FluentValidation.IValidator<JALREVIO.Shared.DTOs.ChecklistDTO>, JALREVIO.Shared.DTOs.ChecklistDTOValidator>();
        builder.Services.AddSingleton<FluentValidation.IValidator<JALREVIO.Shared.DTOs.MeasureDTO>, JALREVIO.Shared.DTOs.MeasureDTOValidator>();
        builder.Services.AddSingleton<FluentValidation.IValidator<JALREVIO.Shared.DTOs.MeasureCloseDTO>, JALREVIO.Shared.DTOs.MeasureCloseDTOValidator>();
        builder.Services.AddSingleton<FluentValidation.IValidator<JALREVIO.Shared.DTOs.EffectivenessDTO>, JALREVIO.Shared.DTOs.EffectivenessDTOValidator>();
        builder.Services.AddSingleton<FluentValidation.IValidator<JALREVIO.Shared.Others.ChangePasswordDTO>, JALREVIO.Shared.Others.ChangePasswordDTOValidator>();
        builder.Services.AddSingleton<FluentValidation.IValidator<JALREVIO.Shared.DTOs.LocationDTO>, JALREVIO.Shared.DTOs.LocationDTOValidator>();
        builder.Services.AddSingleton<FluentValidation.IValidator<JALREVIO.Shared.DTOs.CompanyDTO>, JALREVIO.Shared.DTOs.CompanyDTOValidator>();

        // As a singleton, PageHistoryState keeps its state across page navigations for the life of
        // the app.
        builder.Services.AddSingleton<PageHistoryState>();
        builder.Services.AddCECRouting();
        // RunAsync keeps running until the app shuts down, so no code placed after it runs during
        // normal use.
        await builder.Build().RunAsync();
    }
}
