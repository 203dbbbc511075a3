// Stand-in for Universal.UI.BaseViewModel of the outside Universal library, which can't be had here.
using CommunityToolkit.Mvvm.ComponentModel;

namespace Universal.UI;

/// <summary>
/// An observable view model whose static <see cref="_this"/> is the instance last made, so that
/// property initializers reach their (singleton) view model.
/// </summary>
public abstract class BaseViewModel<T> : ObservableObject where T : BaseViewModel<T>
{
    protected static T _this = null!;

    protected BaseViewModel() => _this = (T)this;
}
