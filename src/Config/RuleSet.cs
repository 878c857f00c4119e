/*
 * Holds rule flags in one shared instance: Current reads it, SetCurrent replaces it, and Clone
 * copies all six flags so that a changed copy can be installed without touching the live one.
 */
using System.Threading;

namespace MahjongAI.Config;

internal sealed class RuleSet
{
    private static RuleSet _current = new();
    public static RuleSet Current => _current;

    public static void SetCurrent(RuleSet? rules)
    {
        // A null argument is ignored, which leaves the current rules in place, and the swap itself
        // is atomic.
        if (rules is null) return;
        Interlocked.Exchange(ref _current, rules);
    }

    public bool ResolveInPlanningMode { get; set; } = true;

    public bool YakumanStacksLowerYaku { get; set; } = false;

    public bool Kuitan { get; set; } = true;
    public bool Aka5 { get; set; } = true;

    public bool AllowOpenPinfu { get; set; } = false;

    public bool DoubleWindDoubleHan { get; set; } = true;

    public RuleSet Clone() => new()
    {
        ResolveInPlanningMode = this.ResolveInPlanningMode,
        YakumanStacksLowerYaku = this.YakumanStacksLowerYaku,
        Kuitan = this.Kuitan,
        Aka5 = this.Aka5,
        AllowOpenPinfu = this.AllowOpenPinfu,
        DoubleWindDoubleHan = this.DoubleWindDoubleHan
    };
}
