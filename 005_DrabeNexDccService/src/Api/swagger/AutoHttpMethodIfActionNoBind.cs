/*
 * Runs once after startup and fills in an HTTP method for every API description the explorer
 * produced without one, choosing it from the action name's prefix. It reads
 * IApiDescriptionGroupCollectionProvider from app.ApplicationServices, so it must be called after
 * the services are built. It changes only what the API descriptions report, which documentation
 * tools such as Swagger read; request routing is untouched.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace DrabeNex.DccService.Api.swagger
{
    /// <summary>
    /// Action未自定义方法的默认请求方法设置
    /// </summary>
    public static class AutoHttpMethodIfActionNoBind
    {
        public static void UseAutoHttpMethodIfActionNoBind(this IApplicationBuilder app, string defaultHttpMethod= null)
        {
            foreach (var item in app.ApplicationServices.GetRequiredService<IApiDescriptionGroupCollectionProvider>().ApiDescriptionGroups.Items)
            {
                foreach (var apiDescription in item.Items)
                {
                    // Descriptions that already carry a method, for example from [HttpPost], are
                    // left as they are.
                    if (string.IsNullOrEmpty(apiDescription.HttpMethod))
                    {
                        // A null action value becomes an empty string, which matches no prefix and
                        // so receives the default method.
                        var action = apiDescription.ActionDescriptor.RouteValues["action"] ?? "";
                        // POST is used unless the caller passes another default. For example,
                        // GetUserList becomes GET and SaveUser keeps the default.
                        var method = defaultHttpMethod ?? "POST";
                        // Prefixes are matched without regard to case and tested in order, so the
                        // first match wins.
                        if (action.StartsWith("get", StringComparison.OrdinalIgnoreCase))
                        {
                            method = "GET";
                        }
                        else if (action.StartsWith("put", StringComparison.OrdinalIgnoreCase))
                        {
                            method = "PUT";
                        }
                        else if (action.StartsWith("delete", StringComparison.OrdinalIgnoreCase))
                        {
                            method = "DELETE";
                        }
                        apiDescription.HttpMethod = method;
                    }
                }
            }
        }
    }
}
