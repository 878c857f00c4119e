/*
 * Runs the preparation steps on the shared context in a fixed order: simple split, shanten,
 * statistics, then fast split. Each step reads values that an earlier step wrote.
 */
using MahjongAI.StandardMahjong;
using MahjongAI.MahjongContext;
using MahjongAI.Processors.FastSplit;

namespace MahjongAI.Processors
{
    /// <summary>
    /// 前置处理器
    /// </summary>
    internal class PrefireProcessor
    {

        public static void Run(CalcContext calcContext)
        {
            SimpleSplitProcessor.Run(calcContext);//  简易拆分
            CalcXiangTingShuProcessor.Run(calcContext);//  计算听牌数
            CalcStatsProcessor.Run(calcContext);//  统计信息
            FastSplitProcessor.Run(calcContext); //  快速拆分
        }

    }
}
