/*
 * Welcome-page view model. It holds a fixed title and welcome text, and one command that asks the
 * injected navigation service to show the view named "ChooseUIPathProjectPage".
 */
using CommunityToolkit.Mvvm.Input;
using UiPathCnv.Infrastructure;
using Universal.UI;

namespace UiPathCnv.ViewModels
{
    public class MainPageViewModel : BaseViewModel<MainPageViewModel>
    {
        private readonly INavigationService _navigationService;

        public MainPageViewModel(INavigationService navigationService) => _navigationService = navigationService;

        public string WelcomeTitle { get; } = "Welcome to the UIPath - Sherpa RPA Converter Wizard";

        public string WelcomeText { get; } = "This wizard helps you to convert " +
                                             "structure, activities, selectors and expressions of UIPath robotic automation project " +
                                             "into the similar Sherpa RPA project.";

        /// <summary>
        /// A property initializer cannot use this, so the lambda reads the navigation service
        /// through _this. The page name string is passed unchanged to NavigateToView.
        /// </summary>
        public IRelayCommand NextPageCommand { get; }
            = new RelayCommand(() => _this._navigationService.NavigateToView("ChooseUIPathProjectPage"));

    }
}
