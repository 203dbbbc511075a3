using System.Collections.Generic;
using System.Linq;
using System.Text;

using UiPathCnv.Business.Sherpa;
using UiPathCnv.Business.UiPath.Models;

namespace UiPathCnv.Models;

/// <summary>
/// Converting statistic for all projects and files in total. For every activity converting status should be stored
/// dependent on whole projects and files.
/// </summary>
public class Statistics : UiPathCnv.Business.Sherpa.IStatistics
{
    /// <summary>
    /// Project or file activities dictionary.
    /// </summary>
    readonly Dictionary<string, Dictionary<string, int>> _activitiesDic = new Dictionary<string, Dictionary<string, int>>();

    /// <summary>
    /// Adds processed project or file activity.
    /// </summary>
    public void Add(in string processName, in XBlock xBlock)
    {
        Dictionary<string, int> projectActivitiesDic;
        // The first activity of a process creates its inner dictionary, so every stored process
        // has at least one count.
        if (_activitiesDic.ContainsKey(processName))
        {
            projectActivitiesDic = _activitiesDic[processName];
        }
        else
        {
            // The assignment inside the call hands the same new dictionary to both the outer map
            // and the local variable.
            _activitiesDic.Add(processName, projectActivitiesDic = new Dictionary<string, int>());
        }

        var key = xBlock.ActivityName;
        if (projectActivitiesDic.ContainsKey(key))
        {
            projectActivitiesDic[key] += 1;
        }
        else
        {
            projectActivitiesDic.Add(key, 1);
        }
    }

    /// <summary>
    /// Gets statistic full text.
    /// </summary>
    public string ToText()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Statistics:");

        // Counts are merged across all processes by activity name, so the report loses which
        // process each activity came from.
        Dictionary<string, int> onlyActivitiesDic = new Dictionary<string, int>();

        foreach (Dictionary<string, int> projectActivitiesDic in _activitiesDic.Values)
        {
            foreach (var key in projectActivitiesDic)
            {
                if (onlyActivitiesDic.ContainsKey(key.Key))
                {
                    onlyActivitiesDic[key.Key] += projectActivitiesDic[key.Key];
                }
                else
                {
                    onlyActivitiesDic.Add(key.Key, projectActivitiesDic[key.Key]);
                }
            }
        }

        // The total is the sum over every process, with no status filtering, unlike the per-file
        // statistics.
        sb.AppendLine($"   Total activities: {onlyActivitiesDic.Values.Sum()}");
        foreach (var item in onlyActivitiesDic.OrderByDescending(kv => kv.Value))
            sb.AppendLine($" - {item.Key}: {item.Value}");

        return sb.ToString();
    }
}
