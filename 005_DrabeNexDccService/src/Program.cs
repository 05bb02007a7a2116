/*
 * Starts the service: MVC controllers and views, static files, the session authentication and the
 * two policies the actions name, then the kernel runtime from the OSConfig section of the settings.
 * RequireUserRole accepts any valid session; RequireAdminRole a session whose user type is Admin or
 * SupperAdmin.
 */
using DrabeNex.DccService.Extends;
using DrabeNex.DccService.Framework;
using DrabeNex.DccService.Framework.Contracts.Authorization;

var builder = WebApplication.CreateBuilder(args);

// Reference-type parameters are optional unless marked, as the actions read them (IsNullOrEmpty).
builder.Services.AddControllersWithViews(options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true)
    .AddJsonOptions(options => options.JsonSerializerOptions.PropertyNamingPolicy = null);
builder.Services.AddHttpContextAccessor();
builder.Services.AddAuthentication(SessionAuthenticationHandler.SchemeName)
    .AddScheme<Microsoft.AspNetCore.Authentication.AuthenticationSchemeOptions, SessionAuthenticationHandler>(SessionAuthenticationHandler.SchemeName, null);
builder.Services.AddAuthorization(options =>
{
    options.AddPolicy("RequireUserRole", policy => policy.RequireAuthenticatedUser());
    options.AddPolicy("RequireAdminRole", policy => policy.RequireClaim(SessionAuthenticationHandler.UserTypeClaim,
        ((int)BaseUserType.Admin).ToString(), ((int)BaseUserType.SupperAdmin).ToString()));
});

var app = builder.Build();

app.UseStaticFiles();
app.UseRouting();
app.UseAuthentication();
app.UseAuthorization();
app.MapControllerRoute("default", "{controller=Home}/{action=Index}/{id?}");

OSRuntime.Init(builder.Configuration.GetSection("OSConfig").Get<OSConfig>() ?? new OSConfig(), app.Lifetime, args);
// The kernels start (and the agents they start get --hosturi) before the server listens: until then
// the addresses are the configured ones.
OSRuntime.Urls = builder.Configuration["urls"]?.Split(';') ?? [];
app.Lifetime.ApplicationStarted.Register(() => OSRuntime.Urls = app.Urls);
OSRuntime.Start();

app.Run();
