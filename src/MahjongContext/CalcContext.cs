/*
 * Holds the inputs and results that each calculation stage reads and writes, all as public fields
 * with no checks. CreateNextContext builds a child context for the next layer. It carries over the
 * hand, meld, menqian and yaku-tile data and shares the remaining-tile map and the global game
 * data by reference. Every computed field, such as the split, shanten, effective draws, scores and
 * selected tiles, starts again at its default value.
 */
using MahjongAI.Processors;
using MahjongAI.StandardMahjong;
using System.Collections.Generic;
using System.Linq;

namespace MahjongAI.MahjongContext
{
    /// <summary>
    /// 保存/共享每个阶段计算需要的参数/结果
    /// </summary>
    internal class CalcContext
    {
        #region PublicFields

        //全局牌局环境数据
        public GlobalGameData globalGameData;

        //牌局信息
        public string handMahjongText;
        /// <summary>
        /// Tile numbers, the form that CreateNextContext(int) removes from and rebuilds handIDs
        /// from.
        /// </summary>
        public List<int> handPais;
        #region 特化弃用属性
        public List<MahjongID> handIDs;     //手牌枚举列表（弃用）
        #endregion
        /// <summary>
        /// Not carried over by either CreateNextContext overload, so a child context starts with
        /// null here.
        /// </summary>
        public TileStackEx handTileStackEx;

        //副露信息
        public int fuLouCount;
        /// <summary>
        /// DoraUseExpectationProcessor reads each Face's tiles as tile numbers.
        /// </summary>
        public List<Face> fuLouList;

        //门前清
        public bool isMenQianQing;

        //役牌枚举列表
        public List<MahjongID> yakuPaiList;

        //牌河里每种牌剩余数
        public Dictionary<MahjongID, int> yuPaiMap;

        //手牌拆分结果
        public HandSplitResult splitResult;

        //向听数
        public int xiangTingShu;                            //手牌最接近的向听数
        public ShantenPath shantenPath;                     //手牌向听分支路径
        public ShantenPath primaryPath;                     //手牌向听主路径

        //有效牌
        public MahjongID tempDiscardedTile;                 //向听路径内临时弃牌（有效牌计算传递）
        public List<MahjongID> effectiveDraws;              //有效牌枚举列表
        public int effectiveDrawCount;                      //有效牌张数
        public List<MahjongID> improveDraws;                //进张牌枚举列表
        public int improveDrawCount;                        //进张牌张数
        public double unifiedDrawQuality;                   //有效牌/进张牌的统一兼容性评价

        //牌效率计算
        public Dictionary<MahjongID, int> tileEfficiency;   //牌效率计算（每种牌的评分）

        //拆分结果
        public List<HandSplitterPatternEx> splitResultEx;   //第二次手牌拆分结果

        //上下文状态统计
        public Stats stats;

        //牌效率计算状态
        public TileStrategy tileStrategy;   //向听思路
        public TileSuit targetSuit;         //目标花色
        public List<MahjongID> filteredHand;//目标色+荣和花色牌
        public Dictionary<YakuType, int> yakuMatchScores;//役种匹配度
        public List<YakuType> yakuList;     //可行役种

        //牌效率计算结果
        public int speedScore;              //牌速评分
        public double unifiedScore;         //有效牌/进张牌统一评分
        public YakuType? mainYaku;          //主役种
        public YakuType? subYaku;           //副役种

        //最终选牌评价结果
        public List<SelectedTile> selectedTiles;

        //宝牌期望（见 DoraUseExpectationProcessor.Run）
        public double doraUseExpectation;

        //创建新的上下文 (创建下一层计算的新数据，不含选牌结果)
        public CalcContext CreateNextContext()
        {
            // Each list gets a new List through ToList, but its elements such as Face objects are
            // shared. yuPaiMap and globalGameData are the same instances, so writing to them in a
            // child also changes the parent. A null handPais, handIDs, fuLouList or yakuPaiList
            // makes ToList throw.
            var next = new CalcContext
            {
                handPais = this.handPais.ToList(),
                handIDs = this.handIDs.ToList(),

                fuLouCount = this.fuLouCount,
                fuLouList = this.fuLouList.ToList(),

                isMenQianQing = this.isMenQianQing,

                yakuPaiList = this.yakuPaiList.ToList(),
                yuPaiMap = this.yuPaiMap,

                globalGameData = this.globalGameData,
            };
            return next;
        }

        /// <summary>
        /// tileNo is a tile number in the same form as handPais entries, for example the tile being
        /// discarded in this branch.
        /// </summary>
        public CalcContext CreateNextContext(int tileNo)
        {
            var next = new CalcContext
            {
                handPais = this.handPais.ToList(),
                handIDs = this.handIDs.ToList(),

                fuLouCount = this.fuLouCount,
                fuLouList = this.fuLouList.ToList(),

                isMenQianQing = this.isMenQianQing,

                yakuPaiList = this.yakuPaiList.ToList(),
                yuPaiMap = this.yuPaiMap,

                globalGameData = this.globalGameData,
            };

            //处理移牌影响
            next.handPais.Remove(tileNo);
            // Rebuilds handIDs from the remaining numbers, which replaces the copy made above and
            // keeps both hand lists in step. List.Remove drops only the first matching number. If
            // tileNo is absent, nothing is removed.
            next.handIDs = next.handPais.Select(no => MahjongID_EX.ToID(no)).ToList();

            return next;
        }

        #endregion
    }
}
