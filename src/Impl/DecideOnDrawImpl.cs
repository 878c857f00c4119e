/*
 * Chooses what to do after drawing a tile: win by tsumo, discard, declare riichi, or make a closed
 * or added kan. Execute first handles the cases that need no analysis. Otherwise it builds a
 * CalcContext from the request, runs a fixed chain of processors on it and reads the chosen
 * discard back from the context. Riichi and kan checks are applied to that chosen tile, and for
 * riichi a second context, built from the hand after the discard, is analysed. Every result
 * carries trace entries with the deciding entry first.
 */
using MahjongAI.API.Models;
using System.Collections.Generic;
using MahjongAI.MahjongContext;
using System.Linq;
using System;
using MahjongAI.Processors;
using MahjongAI.Processors.DoraCalcers;
using MahjongAI.StandardMahjong;
using MahjongAI.Processors.YakuAnalyzers;
using MahjongAI.Config;

namespace MahjongAI.Impl;

internal class DecideOnDrawImpl
{
    /// <summary>
    /// Returns on the first rule that matches, so the order of checks sets the priority: tsumo,
    /// forced riichi discard, riichi-time kan or discard, kan, riichi, and then a plain discard.
    /// </summary>
    public static DrawResult Execute(DrawActionRequest request)
    {
        // After a call the player may only discard, so the with expression makes a copy of the
        // request with riichi, tsumo and kan turned off before any later check reads them.
        if(request.IsAfterCall)
        {
            request = request with
            {
                CanRiichi = false,
                CanTsumo = false,
                CanKan = false,
            };
        }

        // A win is taken whenever it is offered, before any hand analysis; the result carries no
        // discard tile.
        if(request.CanTsumo)
        {
            var candidate = new CandidateTrace
            {
                DrawAction = DrawAction.Tsumo,
                TileNos = [request.DrawTileNo],
                CustomInfo = "如果可以自摸，就自摸"
            };

            return new DrawResult(DrawAction.Tsumo, null, [candidate]);
        }

        // With riichi declared and no kan possible, the drawn tile is the only discard, so the
        // processor chain is skipped.
        if (request.IsRiichiDeclared && !request.CanKan)
        {
            var candidate = new CandidateTrace
            {
                DrawAction = DrawAction.Discard,
                TileNos = [request.DrawTileNo],
                CustomInfo = "已经立直，并且不能杠，只能打出摸到的牌"
            };

            return new DrawResult(DrawAction.Discard, request.DrawTileNo, [candidate]);
        }

        // The context already has BaseSetupProcessor and PrefireProcessor applied, and the chain
        // below runs on it in place. The code after the chain reads selectedTiles,
        // tempDiscardedTile, splitResultEx and the yaku fields from this context.
        CalcContext originalCalcContext = CreateNextContext(request);

        CalcYuPaiMapProcessor.Run(originalCalcContext);
        CalcEffectiveDrawsProcessor.Run(originalCalcContext);
        CalcEffectiveDrawCountProcessor.Run(originalCalcContext);
        YakuInitProcessor.Run(originalCalcContext);
        YakuScoringProcessor.Run(originalCalcContext);
        CalcTileStrategyProcessor.Run(originalCalcContext);
        TileEfficiencyProcessor.Run(originalCalcContext);
        MainYakuSelectorProcessor.Run(originalCalcContext);
        DiscardSelectorProcessor.Run(originalCalcContext);

        List<CandidateTrace> candidateTraces = [];
        // If there are no selected tiles, the list stays empty. Each entry lists every hand tile
        // number that shares the selected ID, so two held copies give two numbers.
        if(originalCalcContext.selectedTiles is not null &&
            originalCalcContext.selectedTiles.Count > 0)
        {
            foreach(var selectInfo in originalCalcContext.selectedTiles)
            {
                CandidateTrace candidateTrace = new()
                {
                    DrawAction = DrawAction.Discard,
                    TileNos = [.. originalCalcContext.handPais.Where(p => p.ToID() == selectInfo.tileID)],
                    TileEfficiency = selectInfo.unifiedScore,
                    SubYaku = selectInfo.subYaku?.ToChinese(),
                    SubYakuScore = selectInfo.subYakuMatchScore,
                    DoraUseExp = selectInfo.doraUseExp,
                    CustomInfo = "候选牌详细信息"
                };

                candidateTraces.Add(candidateTrace);
            }
        }


        MahjongID discardTileID = originalCalcContext.tempDiscardedTile;
        // First throws if the selected ID is not in the hand, so the selector must pick a tile
        // that is held. A plain copy is thrown before a red five.
        int discardTileNo = originalCalcContext.handPais.OrderBy(t => t.IsRedDora()).First(t => t.ToID() == discardTileID);

        // In riichi, the drawn tile overrides the selector's choice and is used for the kan check;
        // these returns leave out the candidate traces.
        if(request.IsRiichiDeclared)
        {
            discardTileNo = request.DrawTileNo;
            discardTileID = discardTileNo.ToID();

            if(request.CanKan &&
                CanAnKan(originalCalcContext.splitResultEx, discardTileID))
            {
                var candidateTrace = new CandidateTrace
                {
                    DrawAction = DrawAction.Ankan,
                    TileNos = [discardTileNo],
                    CustomInfo = "已经立直，但是摸到的牌恰好可以暗杠，进行暗杠"
                };

                return
                    new DrawResult(DrawAction.Ankan,
                    discardTileNo,
                    [candidateTrace]);
            }

            var riichiDiscardTrace = new CandidateTrace
            {
                DrawAction = DrawAction.Discard,
                TileNos = [discardTileNo],
                CustomInfo = "已经立直，并且摸到的牌不满足可以暗杠的条件，只能直接打出"
            };

            return new DrawResult(DrawAction.Discard, discardTileNo, [riichiDiscardTrace]);
        }

        // Outside riichi, a kan is offered only on the tile the selector chose. A closed kan is
        // tried first, then an added kan onto an existing pon.
        if (request.CanKan)
        {
            if (CanAnKan(originalCalcContext.splitResultEx, discardTileID))
            {
                CandidateTrace ct = new()
                {
                    DrawAction = DrawAction.Ankan,
                    TileNos = [discardTileNo],
                    CustomInfo = "选择要打出的牌可以暗杠，进行暗杠"
                };

                return
                    new DrawResult(DrawAction.Ankan,
                    discardTileNo,
                    new List<CandidateTrace>(1 + candidateTraces.Count) { ct }
                    .Concat(candidateTraces).ToList());
            }

            if (CanKaKan(originalCalcContext.fuLouList, discardTileID))
            {
                CandidateTrace ct = new()
                {
                    DrawAction = DrawAction.Kakan,
                    TileNos = [discardTileNo],
                    CustomInfo = "选择要打出的牌可以加杠，进行加杠"
                };

                return
                    new DrawResult(DrawAction.Kakan,
                    discardTileNo,
                    new List<CandidateTrace>(1 + candidateTraces.Count) { ct }
                    .Concat(candidateTraces).ToList());
            }
        }

        if (request.CanRiichi)
        {
            // Riichi is judged on the hand after the chosen discard, and the sub-context gets the
            // same two setup processors as a fresh context.
            CalcContext subContext = originalCalcContext.CreateNextContext(discardTileNo);
            BaseSetupProcessor.Run(subContext);
            PrefireProcessor.Run(subContext);

            // A shanten of zero means the hand is ready after this discard; otherwise control
            // falls through to the plain discard.
            if (subContext.xiangTingShu == 0)
            {
                YakuInitProcessor.Run(subContext);
                YakuScoringProcessor.Run(subContext);

                // 达到阈值的所有候选役种
                var candidateYakus = new List<YakuType>();
                // A yaku becomes a candidate when its match score reaches its shanten-0 threshold.
                foreach (var yakuScore in subContext.yakuMatchScores)
                {
                    if (yakuScore.Value >=
                        YakuThresholds.GetForShanten(yakuScore.Key, 0))
                    {
                        candidateYakus.Add(yakuScore.Key);
                    }
                }

                //首先判定是否只能立直一个役种
                if (candidateYakus.Count == 1 && candidateYakus[0] == YakuType.Riichi)
                {
                    CandidateTrace ct = new()
                    {
                        DrawAction = DrawAction.Riichi,
                        TileNos = [discardTileNo],
                        CustomInfo = "除了立直，没有别的役种，进行立直"
                    };

                    return new DrawResult(DrawAction.Riichi, discardTileNo,
                        new List<CandidateTrace>(1 + candidateTraces.Count)
                        { ct }.Concat(candidateTraces).ToList());
                }

                //然后计算除立直外的役种判定
                int fanExceptRiichi = 0;
                // The total adds the registry han of each candidate except riichi; with no
                // candidates it stays 0.
                foreach (var yaku in candidateYakus)
                {
                    if (yaku == YakuType.Riichi)
                    {
                        continue;
                    }

                    fanExceptRiichi += YakuFanShuRegistry.GetFanShu(yaku);
                }

                //然后计算宝牌的期望
                DoraUseExpectationProcessor.Run(subContext);


                //如果满足《特·立直判定》，则不立直
                if (fanExceptRiichi + subContext.doraUseExpectation >= 4)
                {
                    // For example, 2 han of other yaku plus a dora expectation of 2 gives 4, which
                    // meets the limit, so the tile is discarded without riichi.
                    CandidateTrace ct = new()
                    {
                        DrawAction = DrawAction.Discard,
                        TileNos = [discardTileNo],
                        CustomInfo = "手牌价值较高，选择默听以提高和率"
                    };

                    return new DrawResult(DrawAction.Discard, discardTileNo,
                        new List<CandidateTrace>(1 + candidateTraces.Count)
                        { ct }.Concat(candidateTraces).ToList());
                }

                //否则计算待牌剩余数
                CalcEffectiveDrawsProcessor.Run(subContext);
                CalcEffectiveDrawCountProcessor.Run(subContext);

                //并判定《基·立直决定判定》
                if (subContext.effectiveDrawCount <= 2)
                {
                    // This branch is taken with at most two effective draws left. With 3 or more,
                    // riichi is declared.
                    CandidateTrace ct = new()
                    {
                        DrawAction = DrawAction.Discard,
                        TileNos = [discardTileNo],
                        CustomInfo = "待牌剩余枚数很少，选择默听以提高和率"
                    };

                    return new DrawResult(DrawAction.Discard, discardTileNo,
                        new List<CandidateTrace>(1 + candidateTraces.Count)
                        { ct }.Concat(candidateTraces).ToList());
                }

                CandidateTrace cand = new()
                {
                    DrawAction = DrawAction.Riichi,
                    TileNos = [discardTileNo],
                    CustomInfo = "选择要打出的牌可以立直，进行立直"
                };
                return new DrawResult(DrawAction.Riichi, discardTileNo,
                        [cand, .. candidateTraces]);
            }
        }

        // Reached when no earlier rule returned, including a non-ready hand that could riichi. The
        // entry shows 0 as the score when no main yaku is set.
        CandidateTrace plainDiscardTrace = new()
        {
            DrawAction = DrawAction.Discard,
            TileNos = [discardTileNo],
            Shanten = originalCalcContext.xiangTingShu,
            TileStrategy = originalCalcContext.tileStrategy.ToStringEx(),
            MainYaku = originalCalcContext.mainYaku?.ToChinese(),
            MainYakuScore = originalCalcContext.mainYaku.HasValue
                ? originalCalcContext.yakuMatchScores[originalCalcContext.mainYaku.Value]
                : 0,
            CustomInfo = "普通地选牌打出"
        };

        return new DrawResult(DrawAction.Discard, discardTileNo,
            new List<CandidateTrace>(1 + candidateTraces.Count)
                { plainDiscardTrace }.Concat(candidateTraces).ToList());
    }



    /// <summary>
    /// Every seat's discards and melds, plus the dora indicators, go into GlobalGameData in table
    /// order. The deciding player's own melds become Face objects.
    /// </summary>
    private static CalcContext CreateNextContext(DrawActionRequest request)
    {
        // 1) 桌面公开状态（含各家副露/舍牌/宝牌指示牌等）
        TablePublicState tablePublicState = request.TableState;

        // 2) 把外部桌面状态适配为内部 GameData
        GlobalGameData globalGameData = new GlobalGameData
        {
            // 每家玩家数据
            playerGameDataList = new List<PlayerGameData>(),

            // 宝牌指示牌列表
            doraShowPaiList = tablePublicState.DoraIndicators.ToList()
        };

        int n = 0;
        for (; n < tablePublicState.Players.Count; n++)
        {
            PlayerPublicState player = tablePublicState.Players[n];

            var playerGameData = new PlayerGameData
            {
                droppedPaiList = player.Discards.ToList(),
                fuLouList = new List<int[]>()
            };

            foreach (MeldPublic meld in player.OpenMelds)
                playerGameData.fuLouList.Add(meld.TileNos.ToArray());

            globalGameData.playerGameDataList.Add(playerGameData);
        }

        List<Face> fuLouList = [];
        // First throws if no player matches PlayerNo1Based.
        PlayerPublicState currentPlayer = tablePublicState.Players.First(p => p.PlayerNo1Based == request.PlayerNo1Based);
        foreach (MeldPublic meld in currentPlayer.OpenMelds)
        {
            Face face = new(meld.Kind.ToFaceType(), meld.TileNos.ToArray());
            fuLouList.Add(face);
        }

        // 役牌：三元牌，加上场风与自风
        List<MahjongID> otherYakuPaiList =
            [
                ..MahjongID_Set.SANYUAN_PAI
            ];

        // Winds are offset by 27 to index FENG_PAI, so a RoundWind of 28 reads index 1. When the
        // round wind and the seat wind are equal, the same ID is added twice.
        otherYakuPaiList.Add(MahjongID_Set.FENG_PAI[request.RoundWind - 27]);
        otherYakuPaiList.Add(MahjongID_Set.FENG_PAI[request.SeatWind - 27]);

        // 3) 填充顶层上下文
        CalcContext calcContext = new CalcContext
        {
            // 手牌（保持原样）
            handPais = request.HandTileNos.ToList(),

            // 手牌的 MahjongID 列表（保持原样）
            handIDs = request.HandTileNos.Select(no => no.ToID()).ToList(),

            // 上文构造好的外部 -> 内部的 GameData
            globalGameData = globalGameData,

            fuLouList = fuLouList,
            fuLouCount = fuLouList.Count,
            isMenQianQing = !fuLouList.Any(f => f.IsPublic()),

            yakuPaiList = otherYakuPaiList,
        };

        // Both setup processors run here, so Execute's chain starts from a prepared context.
        BaseSetupProcessor.Run(calcContext);
        PrefireProcessor.Run(calcContext);

        return calcContext;
    }

    /// <summary>
    /// True when any own pon has the ID as its first tile; melds of every other type fail the type
    /// check.
    /// </summary>
    private static bool CanKaKan(List<Face> fuLouList, MahjongID discardTileID)
    {
        foreach(var face in fuLouList)
        {
            if (face.type == FaceType.Pong &&
                face.tiles[0].ToID() == discardTileID)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The result is true only if every split pattern holds a triplet of the ID. One pattern
    /// without such a triplet makes it false, and an empty split list leaves it true.
    /// </summary>
    private static bool CanAnKan(List<HandSplitterPatternEx> splitResultEx, MahjongID discardTileID)
    {
        bool canAnKan = true;

        foreach (var patternEx in splitResultEx)
        {
            bool existCanAnKan = false;
            foreach (var stack in patternEx.faceList)
            {
                if (stack.IsKeZi() && stack.GetFirstTile() == discardTileID)
                {
                    existCanAnKan = true;
                    break;
                }
            }

            if (!existCanAnKan)
            {
                canAnKan = false;
                break;
            }
        }
        return canAnKan;
    }
}
