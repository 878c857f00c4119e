namespace MahjongAI.Utils
{
    /// <summary>
    /// 牌效率选牌的公共参数
    /// </summary>
    internal static class TileEfficiencyUtil
    {
        //速度评分与最高分的差在此范围内的弃牌仍作为候选（DiscardSelectorProcessor.PickByEffAndDora 的 effDelta 默认取此值）
        public const int speedScoreDif = 200;
    }
}
