/*
 * Registers the views that ship as compiled Razor C# (AspNetCoreGeneratedDocument) so MVC finds
 * them by path, as the Razor build does for the views it compiles.
 */
using Microsoft.AspNetCore.Razor.Hosting;

[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Infrastructure_AppConfig), "mvc.1.0.view", "/Views/Infrastructure/AppConfig.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Infrastructure_AppIndex), "mvc.1.0.view", "/Views/Infrastructure/AppIndex.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Device_DataRecordInfo), "mvc.1.0.view", "/Views/Device/DataRecordInfo.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Device_DeviceInfo), "mvc.1.0.view", "/Views/Device/DeviceInfo.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_HMessage_Index), "mvc.1.0.view", "/Views/HMessage/Index.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Infrastructure_KernelVMIndex), "mvc.1.0.view", "/Views/Infrastructure/KernelVMIndex.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Infrastructure_ResInfo), "mvc.1.0.view", "/Views/Infrastructure/ResInfo.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Infrastructure_RoleInfo), "mvc.1.0.view", "/Views/Infrastructure/RoleInfo.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Infrastructure_TaskInfo), "mvc.1.0.view", "/Views/Infrastructure/TaskInfo.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Infrastructure_UserIndex), "mvc.1.0.view", "/Views/Infrastructure/UserIndex.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Device_InstallationPositionInfo), "mvc.1.0.view", "/Views/Device/InstallationPositionInfo.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Infrastructure_AppInfo), "mvc.1.0.view", "/Views/Infrastructure/AppInfo.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Infrastructure_AppResInfo), "mvc.1.0.view", "/Views/Infrastructure/AppResInfo.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Infrastructure_AppUpdateLogInfo), "mvc.1.0.view", "/Views/Infrastructure/AppUpdateLogInfo.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Shared__Log), "mvc.1.0.view", "/Views/Shared/_Log.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_AI_Index), "mvc.1.0.view", "/Views/AI/Index.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_AI_DBConfigInfo), "mvc.1.0.view", "/Views/AI/DBConfigInfo.cshtml")]
