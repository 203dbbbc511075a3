using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UiPathCnv.Business.Sherpa;
using UiPathCnv.Business.UiPath.Models;

namespace UiPathCnv.Models;

/// <summary>
/// Converting statistic for file. For every activity converting status should be stored.
/// </summary>
public class ConvertStatistics : UiPathCnv.Business.Sherpa.IConvertStatistics
{
    /// <summary>
    /// Activities by name dictionary.
    /// </summary>
    readonly Dictionary<string, int> _TotalActivitiesDic = new Dictionary<string, int>();

    /// <summary>
    /// Activities by name dictionary.
    /// </summary>
    readonly Dictionary<string, int> _ConvertedActivitiesDic = new Dictionary<string, int>();

    /// <summary>
    /// Activities by name dictionary.
    /// </summary>
    readonly Dictionary<string, int> _UnconvertedActivitiesDic = new Dictionary<string, int>();

    /// <summary>
    /// Activities by name dictionary.
    /// </summary>
    readonly Dictionary<string, int> _HalfConvertedActivitiesDic = new Dictionary<string, int>();

    /// <summary>
    /// Activities by name dictionary.
    /// </summary>
    readonly Dictionary<string, int> _CommentedActivitiesDic = new Dictionary<string, int>();

    /// <summary>
    /// Activities by name dictionary.
    /// </summary>
    readonly Dictionary<string, int> _ExceptionActivitiesDic = new Dictionary<string, int>();

    /// <summary>
    /// Total activities dictionary.
    /// </summary>
    public IReadOnlyDictionary<string, int> TotalActivitiesDic => _TotalActivitiesDic;

    /// <summary>
    /// Converted activities dictionary.
    /// </summary>
    public IReadOnlyDictionary<string, int> ConvertedActivitiesDic => _ConvertedActivitiesDic;

    /// <summary>
    /// Unconverted activities dictionary.
    /// </summary>
    public IReadOnlyDictionary<string, int> UnconvertedActivitiesDic => _UnconvertedActivitiesDic;

    /// <summary>
    /// Half converted activities dictionary.
    /// </summary>
    public IReadOnlyDictionary<string, int> HalfConvertedActivitiesDic => _HalfConvertedActivitiesDic;

    /// <summary>
    /// Commented activities dictionary.
    /// </summary>
    public IReadOnlyDictionary<string, int> CommentedActivitiesDic => _CommentedActivitiesDic;

    /// <summary>
    /// Exception activities dictionary.
    /// </summary>
    public IReadOnlyDictionary<string, int> ExceptionActivitiesDic => _ExceptionActivitiesDic;

    /// <summary>
    /// Adds processed activity.
    /// </summary>
    public void Add(in XBlock xBlock, in ConvertStatusEm status)
    {
        // Only real blocks are counted; any other XBlock is ignored entirely, so it adds to no
        // dictionary, the total included.
        if (xBlock.IsBlock)
        {
            string activityName = xBlock.ActivityName;
            // The total is bumped before the status check, so an unknown status still counts in
            // the total before the exception is thrown.
            Increment(_TotalActivitiesDic, activityName);

            switch (status)
            {
                case ConvertStatusEm.Converted:
                    Increment(_ConvertedActivitiesDic, activityName);
                    break;

                case ConvertStatusEm.Unconverted:
                    Increment(_UnconvertedActivitiesDic, activityName);
                    break;

                case ConvertStatusEm.HalfConverted:
                    Increment(_HalfConvertedActivitiesDic, activityName);
                    break;

                case ConvertStatusEm.Commented:
                    Increment(_CommentedActivitiesDic, activityName);
                    break;

                case ConvertStatusEm.Exception:
                    Increment(_ExceptionActivitiesDic, activityName);
                    break;

                // Any status outside the five known values throws, so adding a new ConvertStatusEm
                // member needs a matching case here.
                default:
                    throw new Exception($"Unknown statistics status: {status}");
            }
        }
    }

    /// <summary>
    /// Adds activity to dictionary.
    /// </summary>
    internal static void Increment(in IDictionary<string, int> dic, in string key)
    {
        // Increments an existing count or starts a new key at 1; the dictionary holds only counts
        // of at least 1.
        if (dic.ContainsKey(key)) dic[key] += 1; else dic.Add(key, 1);
    }

    /// <summary>
    /// Gets statistic full text.
    /// </summary>
    public string ToText()
    {
        StringBuilder sb = new StringBuilder();

        int commentedCount = _CommentedActivitiesDic.Values.Sum();
        // Commented activities are taken out of the total, so the percentage is measured against
        // activities that were meant to convert.
        int totalCount = _TotalActivitiesDic.Values.Sum() - commentedCount;

        sb.AppendLine($"{"Total activities"}: {totalCount}"); // Узагалі

        int convertedCount = _ConvertedActivitiesDic.Values.Sum();
        sb.AppendLine($"{"Converted"}: {convertedCount}"); // Перетворено
        // With no countable activities the rate shows 100 instead of dividing by zero; for
        // example, 7 converted of 9 gives Math.Round(77.8) = 78.
        sb.AppendLine($"{"Converted %"}: {(totalCount == 0 ? 100 : Math.Round(100 * (double)convertedCount / totalCount))}"); // Перетворено %
        sb.AppendLine($"{"Commented"}: {commentedCount}"); // Прокоментовано

        sb.AppendLine($"{"Unconverted, total count"}: {_UnconvertedActivitiesDic.Values.Sum()}"); // Залишилось

        // The per-name breakdown is printed only when at least one activity stayed unconverted.
        if (UnconvertedActivitiesDic.Count > 0)
        {
            sb.AppendLine($"{"Unconverted, by activities names"}:"); // Перелік діяльностей

            // Listed from the most frequent name down; names with equal counts keep no defined
            // order.
            foreach (var item in UnconvertedActivitiesDic.OrderByDescending(kv => kv.Value))
                sb.AppendLine($" - {item.Key}: {item.Value}");
        }

        return sb.ToString();
    }
}
