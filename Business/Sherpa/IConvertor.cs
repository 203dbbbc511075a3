using Helpers;
using UiPathCnv.Business.UiPath.Models;

namespace UiPathCnv.Business.Sherpa;

/// <summary>
/// Turns a UiPath project into a Sherpa RPA project.
/// </summary>
public interface IConvertor
{
    /// <summary>
    /// Converts the project in four stages (convert, link, arrangement, save) and writes the
    /// Sherpa project into <paramref name="resultFolder"/>.
    /// </summary>
    ConvertResult Convert(string uiPathProjectFile, string resultFolder, ConvertSettings settings, Action<string> log,
                          ICancellation cancellation, IProgessCallback progessCallback, IConvertStatistics statistics);

    /// <summary>
    /// Counts the activities of every workflow of the project.
    /// </summary>
    void CollectStatistics(string uiPathProjectFile, Action<string> log, ICancellation cancellation, IStatistics statistics);
}

/// <summary>
/// A stage's start and end callbacks.
/// </summary>
public interface IStartEndCallback
{
    Action Start { get; }
    Action End { get; }
}

/// <summary>
/// The callbacks of the four conversion stages.
/// </summary>
public interface IProgessCallback
{
    IStartEndCallback Convert { get; }
    IStartEndCallback Link { get; }
    IStartEndCallback Arrangement { get; }
    IStartEndCallback Save { get; }
}

public interface IConvertStatistics
{
    void Add(in XBlock xBlock, in ConvertStatusEm status);
}

public interface IStatistics
{
    void Add(in string processName, in XBlock xBlock);
}

public enum ConvertStatusEm
{
    Converted,
    Unconverted,
    HalfConverted,
    Commented,
    Exception
}

public record ConvertSettings(bool IsCleanProjectResultFolder, bool IsCollapsedToDoContainers, bool IsAddStopForToDoContainers,
                              bool IsOuterXmlAsToDoName, int MinToDoActivitiesCount);

/// <summary>
/// The written Sherpa project file and the syntax trees of the converted workflows.
/// </summary>
public record ConvertResult(string SherpaProjectFilePath, IReadOnlyList<XBlock> SyntaxTree);
