// Stand-in for SherpaCore.AppData of Sherpa RPA, which can't be had here: the program's data folder
// and its default toolbox file.
namespace SherpaCore;

public static class AppData
{
    /// <summary>
    /// The program's own folder, which holds app_data.
    /// </summary>
    public static string AppDatasFolder => AppContext.BaseDirectory;

    /// <summary>
    /// The toolbox file, relative to <see cref="AppDatasFolder"/>.
    /// </summary>
    public static string DefaultMainToolboxXamlFilePath => Path.Combine("app_data", "MainToolbox.xaml");
}
