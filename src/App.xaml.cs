/*
 * Registers every service and view model as a singleton in the CommunityToolkit Ioc.Default
 * container. This happens in the constructor, before any window resolves its view model.
 */
using System.IO;
using System.Windows;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using SherpaCore;
using UiPathCnv.Business.Research;
using UiPathCnv.Business.Sherpa;
using UiPathCnv.Infrastructure;
using UiPathCnv.Properties;
using UiPathCnv.ViewModels;

namespace UiPathCnv;

/// <summary>
/// Configures the services and view models, then starts Views/MainWindow.xaml.
/// </summary>
public partial class App : Application
{
    public App()
    {
        // The lambda reads Settings.Default.MainToolboxXamlFile each time the creator invokes it,
        // not once at startup.
        Ioc.Default.ConfigureServices(new ServiceCollection()
            .AddSingleton<INavigationService, NavigationService>()
            .AddSingleton<IConvertor, Convertor>()
            .AddSingleton(new CsClassesCreater(() => Path.Combine(AppData.AppDatasFolder, Settings.Default.MainToolboxXamlFile)))
            .AddSingleton<MainPageViewModel>()
            .AddSingleton<ChooseUIPathProjectViewModel>()
            .AddSingleton<ChooseResultFolderAndConvertingViewModel>()
            .AddSingleton<ResultViewModel>()
            .AddSingleton<ConvertViewModel>()
            .AddSingleton<ToolsViewModel>()
            .AddSingleton<OptionsViewModel>()
            .BuildServiceProvider());
    }
}
