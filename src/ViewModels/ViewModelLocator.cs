/*
 * Lets XAML bind to view models by name. Every property read resolves its view model from
 * Ioc.Default, so Ioc.Default must have its services configured before any view binds here.
 * Whether the same instance comes back each time depends on how the service is registered.
 */
using CommunityToolkit.Mvvm.DependencyInjection;

namespace UiPathCnv.ViewModels
{
    /// <summary>
    /// The view models locator.
    /// </summary>
    public class ViewModelLocator
    {
        public ConvertViewModel ConvertViewModel => Ioc.Default.GetService<ConvertViewModel>();

        public ToolsViewModel ToolsViewModel => Ioc.Default.GetService<ToolsViewModel>();

        public OptionsViewModel OptionsViewModel => Ioc.Default.GetService<OptionsViewModel>();

        public MainPageViewModel MainPageViewModel => Ioc.Default.GetService<MainPageViewModel>();

        public ChooseUIPathProjectViewModel ChooseUIPathProjectViewModel => Ioc.Default.GetService<ChooseUIPathProjectViewModel>();

        /// <summary>
        /// The property name is shorter than the type name, so bindings must use
        /// ChooseResFolderAndConvertingViewModel.
        /// </summary>
        public ChooseResultFolderAndConvertingViewModel ChooseResFolderAndConvertingViewModel => Ioc.Default.GetService<ChooseResultFolderAndConvertingViewModel>();

        public ResultViewModel ResultViewModel => Ioc.Default.GetService<ResultViewModel>();
    }
}
