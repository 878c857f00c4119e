/*
 * Decides how a player reacts to another player's discard: ron, pass, chi, pon or open kan.
 * Execute returns at once when ron is possible and passes when riichi is declared. Otherwise it
 * lists candidate hands: no call, plus every chi, pon or kan that the Build helpers can form. It
 * scores each candidate in a fresh CalcContext from CreateNextContext and keeps the highest
 * adjusted speed score. Every evaluated candidate leaves a trace, which is returned after the
 * decision's own trace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MahjongAI.API.Models;
using MahjongAI.MahjongContext;
using MahjongAI.Processors;
using MahjongAI.Processors.SpeedCalcers;
using MahjongAI.Processors.YakuAnalyzers;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Impl
{
	internal static class DecideOnDiscardImpl
	{
		/// <summary>
		/// The ron and riichi checks come before any candidate is built, so no processor runs in
		/// those cases.
		/// </summary>
		public static ReactionResult Execute(DiscardReactionRequest request)
		{
			// ================================
			// 1. TenHou 立即 Ron
			// ================================
			if (request.CanRon)
			{
				CandidateTrace ronTrace = new(
					ReactionAction: ReactionAction.Ron,
					TileNos: [request.DiscardTileNo],
					CustomInfo: "可以荣和其他玩家打出的牌"
				);

				return new ReactionResult(
					ReactionAction.Ron,
					[],
					[ronTrace]
				);
			}

			// ====================================================
			// 2. 立直后禁止鸣牌 → 直接 Pass
			// ====================================================
			if (request.IsRiichiDeclared)
			{
				CandidateTrace passTrace = new(
					ReactionAction: ReactionAction.Pass,
					TileNos: [request.DiscardTileNo],
					CustomInfo: "已经立直，无法鸣牌，直接过"
				);

				return new ReactionResult(
					ReactionAction.Pass,
					[],
					[passTrace]
				);
			}

			// ============================================================
			// 3. 构造候选牌型 (List<tuple(剩余手牌, 鸣牌 Face 或 null)>)
			// ============================================================
			List<(List<int> remainingHand, Face? meldFace)> combos = new()
			{
				(request.HandTileNos.ToList(), null) // 不鸣牌
			};

			// The order is pass, then chi, pon and kan, and it matters because later candidates
			// must score strictly higher to replace earlier ones.
			if (request.CanChi) combos.AddRange(BuildChiCombos(request));
			if (request.CanPon) combos.AddRange(BuildPonCombos(request));
			if (request.CanKan) combos.AddRange(BuildKanCombo(request));

			// ============================================================
			// 4. 计算最佳候选
			// ============================================================
			var bestCombo = combos[0]; // 默认 Pass
			// A candidate becomes best only with a score above zero, so the no-call default stays
			// unless a candidate clears the yaku threshold with a positive score.
			int bestScore = 0;

			List<CandidateTrace> traces = new();

			// Each candidate gets its own context, so processor results from one hand never leak
			// into the next.
			foreach ((List<int> handTiles, Face? meldedFace) in combos)
			{
				CalcContext next = CreateNextContext(request, handTiles, meldedFace);

				// --------------------------------------------------------
				// 对每个候选牌型执行计算流程，**但不改变全局流程**
				// --------------------------------------------------------

				CalcYuPaiMapProcessor.Run(next);
				CalcEffectiveDrawsProcessor.Run(next);
				CalcEffectiveDrawCountProcessor.Run(next);

				YakuInitProcessor.Run(next);
				YakuScoringProcessor.Run(next);

				CalcTileStrategyProcessor.Run(next);

				// This stops the whole loop, not just this candidate, and its trace is not
				// recorded. Because pass is evaluated first, a Riichi strategy on the unmelded
				// hand ends with whatever is best so far, which is the pass default.
				if (next.tileStrategy == TileStrategy.Riichi)
				{
					// 立直倾向强，不应鸣牌，比如绿一色不立直无法做役
					break;
				}

				// These processors only run for candidates that were not cut off by the Riichi
				// check.
				CalcImproveDrawsProcessor.Run(next);
				UnifiedDrawQualityProcessor.Run(next);
				SpeedScoreProcessor.Run(next);
				MainYakuSelectorProcessor.Run(next);

				// 这样鸣牌和 Pass 时 SpeedScore 才能比较
				if (meldedFace is null)
					next.speedScore += 1000;

				// ---------------------------------------
				// 记录候选
				// ---------------------------------------
				CandidateTrace trace = new()
				{
					ReactionAction = meldedFace is null
						? ReactionAction.Pass
						: meldedFace.type switch
						{
							FaceType.Chi => ReactionAction.Chi,
							FaceType.Pong => ReactionAction.Pon,
							FaceType.MingGang => ReactionAction.Daiminkan,
							_ => throw new InvalidOperationException("Invalid melded face type.")
						},
					TileNos = meldedFace?.tiles ?? [request.DiscardTileNo],
					MainYaku = next.mainYaku?.ToChinese(),
					MainYakuScore = next.mainYaku is { } my
						? next.yakuMatchScores[my]
						: null,
					Shanten = next.xiangTingShu,
					TileEfficiency = next.speedScore,
					TileStrategy = TileStrategy_EX.ToStringEx(next.tileStrategy),
				};
				// TileEfficiency already includes the +1000 given to the no-call candidate, but
				// not the later +1000 for a yaku score of 100 or more.
				traces.Add(trace);

				// ---------------------------------------
				// 跳过基本不成型的牌型，参考天凤
				// ---------------------------------------

				if (next.mainYaku is not { } mainYaku) continue;
				// 主役过于困难就不进行鸣牌
				int yakuScore = next.yakuMatchScores[mainYaku];
				// A candidate with no main yaku, or with one below the threshold for its shanten,
				// is still traced but can never become best.
				if (yakuScore < Config.YakuThresholds.GetForShanten(mainYaku, next.xiangTingShu)) continue;

				// This lets a meld whose main yaku already scores 100 or more offset the pass
				// bonus. For example, pass at 40+1000=1040 loses to a meld at 60+1000=1060, while
				// the same meld scoring 99 stays at 60.
				if (yakuScore >= 100)
					next.speedScore += 1000;

				// ---------------------------------------
				// 记录最佳候选
				// ---------------------------------------
				if (next.speedScore > bestScore)
				{
					// The comparison is strict, so on equal scores the earlier candidate in the
					// list is kept.
					bestScore = next.speedScore;
					bestCombo = (handTiles, meldedFace);
				}
			}

			// ============================================================
			// 5. Pass 比最佳得分还高，Pass
			// ============================================================
			if (bestCombo.meldFace is not { } faceToMeld)
			{
				// The trace for the pass decision carries no tile numbers.
				CandidateTrace passTrace = new(
					ReactionAction: ReactionAction.Pass,
					CustomInfo: "不鸣牌比较有利"
				);

				return new ReactionResult(
					ReactionAction.Pass,
					[],
					[passTrace, .. traces]
				);
			}

			// ============================================================
			// 6. 否则执行鸣牌
			// ============================================================
			ReactionAction action = faceToMeld.type switch
			{
				FaceType.Chi => ReactionAction.Chi,
				FaceType.Pong => ReactionAction.Pon,
				FaceType.MingGang => ReactionAction.Daiminkan,
				_ => throw new InvalidOperationException("Invalid melded face type.")
			};

			// Remove deletes the first entry equal to the discard's number, leaving only the hand
			// tiles the player reveals. For example, a sorted chi group [m1, m2, discard] yields
			// [m1, m2].
			List<int> usedHandTiles = faceToMeld.tiles.ToList();
			usedHandTiles.Remove(request.DiscardTileNo);

			CandidateTrace meldTrace = new(
				ReactionAction: action,
				TileNos: usedHandTiles.ToArray(),
				CustomInfo: "鸣牌比较有利"
			);

			return new ReactionResult(
				action,
				usedHandTiles,
				[meldTrace, .. traces]
			);
		}

		// ====================================================================
		// 吃牌候选
		// ====================================================================
		private static List<(List<int> remainingHand, Face meldFace)> BuildChiCombos(DiscardReactionRequest request)
		{
			// Each sequence shape can add up to four combos, because every neighbour may be a
			// non-red or a red copy.
			List<(List<int> remainingHand, Face meldFace)> result = [];

			int targetTileNo = request.DiscardTileNo;
			MahjongID targetTileID = targetTileNo.ToID();

			// The number checks keep both neighbours within 1 to 9. A 3 allows 1-2-3, 2-3-4 and
			// 3-4-5, while an 8 skips the shape that needs a 10.
			int num = targetTileID.GetNum();
			if (num is >= 3)
				TryChi(-2, -1);// 234
			if (num is >= 2 and <= 8)
				TryChi(-1, +1);// 345
			if (num <= 7)
				TryChi(+1, +2);// 456


			return result;

			// ----------------------------------------------------------------
			// 本地方法：实现“先严格 → 后下策”的顺子构造
			// ----------------------------------------------------------------
			void TryChi(int off1, int off2)
			{
				MahjongID id1 = targetTileID + off1;
				MahjongID id2 = targetTileID + off2;

				List<int> list1 = FindCandidates(request, id1);
				List<int> list2 = FindCandidates(request, id2);

				// If either neighbour is absent from the hand, this shape contributes nothing.
				if (list1.Count == 0 || list2.Count == 0)
					return;

				foreach (int m1 in list1)
				foreach (int m2 in list2)
				{
					// Each combo gets its own copy of the hand, so the remaining-hand lists never
					// share storage.
					List<int> hand = request.HandTileNos.ToList(); // 复制
					if (!hand.Remove(m1)) continue;
					if (!hand.Remove(m2)) continue;

					// Sorting gives the Face ascending tile numbers wherever the discard sits in
					// the sequence.
					int[] group = [m1, m2, targetTileNo];
					Array.Sort(group);

					Face f = new(FaceType.Chi, group);
					result.Add((hand, f));
				}
			}
		}

		// 选 dst，非红优先，没有再选赤
		public static List<int> FindCandidates(DiscardReactionRequest request, MahjongID dstTileID)
		{
			// The method returns at most two entries, the first non-red match then the first red
			// match, or an empty list when no tile in the hand has the requested ID.
			List<int> list = new(2);
			int? normal = null;
			int? red = null;

			foreach (int raw in request.HandTileNos)
			{
				if (raw.ToID() != dstTileID)
					continue;

				if (MahjongNoEx.IsRedDora(raw))
				{
					red ??= raw; // 只存第一张赤宝牌
				}
				else
				{
					normal ??= raw; // 只存第一张非红牌
				}
			}

			if (normal is not null)
				list.Add(normal.Value);
			if (red is not null)
				list.Add(red.Value);

			return list;
		}

		// ====================================================================
		// 碰（同 111 / 555 类）
		// ====================================================================
		private static List<(List<int>, Face)> BuildPonCombos(DiscardReactionRequest request)
		{
			// The method yields at most two pons: two non-red copies, or one non-red with one red
			// copy. Two red copies are never paired.
			List<(List<int>, Face)> results = new(2);

			int targetTileNo = request.DiscardTileNo;
			MahjongID dstID = targetTileNo.ToID();
			List<int> ids = new();
			List<int> redDoras = new();
			foreach (int no in request.HandTileNos)
			{
				if (no.ToID() != dstID)
					continue;
				if (MahjongNoEx.IsRedDora(no))
					redDoras.Add(no);
				else
					ids.Add(no);
			}

			// Sorting makes the choice deterministic, always using the lowest tile numbers of each
			// kind.
			ids.Sort();
			redDoras.Sort();

			// 优先非赤宝牌
			if (ids.Count >= 2)
			{
				TryCompose(ids[0], ids[1]);
			}

			// 次优先一非赤一赤宝牌
			if (ids.Count >= 1 && redDoras.Count >= 1)
			{
				TryCompose(ids[0], redDoras[0]);
			}

			return results;

			// ============================================================
			// 本地方法 TryCompose(a, b)
			// ============================================================
			void TryCompose(int a, int b)
			{
				// Each combo copies the full hand and removes only the two tiles used.
				List<int> rest = new(request.HandTileNos);
				if (!rest.Remove(a)) return;
				if (!rest.Remove(b)) return;

				int[] grp = [a, b, targetTileNo];
				Array.Sort(grp);

				Face face = new(FaceType.Pong, grp);
				results.Add((rest, face));
			}
		}

		// ====================================================================
		// 大明杠
		// ====================================================================
		private static List<(List<int>, Face)> BuildKanCombo(DiscardReactionRequest req)
		{
			List<(List<int>, Face)> list = new(1);

			int targetTileNo = req.DiscardTileNo;
			MahjongID dstID = targetTileNo.ToID();

			List<int> same = new(3);
			foreach (int no in req.HandTileNos)
				if (no.ToID() == dstID) same.Add(no);

			// With four matching tiles in hand, only the three lowest numbers are used after
			// sorting.
			if (same.Count < 3) return list;

			same.Sort();
			int a = same[0], b = same[1], c = same[2];

			// The removals leave the hand without the three called tiles. The Face holds all four
			// tiles, including the discard.
			List<int> hand = new(req.HandTileNos);
			hand.Remove(a);
			hand.Remove(b);
			hand.Remove(c);

			int[] grp = [a, b, c, targetTileNo];
			Array.Sort(grp);

			Face face = new(FaceType.MingGang, grp);
			list.Add((hand, face));
			return list;
		}

		// ====================================================================
		// 生成计算上下文
		// ====================================================================
		private static CalcContext CreateNextContext(DiscardReactionRequest request,
			List<int> handTiles,
			Face? meldedFace)
		{
			// The method rebuilds the shared game data from public table state alone, so every
			// candidate starts from the same snapshot.
			TablePublicState t = request.TableState;
			GlobalGameData next = new()
			{
				playerGameDataList = [],
				doraShowPaiList = t.DoraIndicators.ToList(),
			};

			foreach (PlayerPublicState p in t.Players)
			{
				PlayerGameData pg = new()
				{
					droppedPaiList = p.Discards.ToList(),
					fuLouList = [],
				};
				foreach (var m in p.OpenMelds)
				{
					pg.fuLouList.Add(m.TileNos.ToArray());
				}

				next.playerGameDataList.Add(pg);

				// The hypothetical meld is appended after the player's existing open melds, so
				// opponents' views also see it.
				if (p.PlayerNo1Based == request.PlayerNo1Based && meldedFace is not null)
				{
					pg.fuLouList.Add(meldedFace.tiles);
				}
			}

			List<Face> melded = [];
			// First throws InvalidOperationException if the requesting player is not among the
			// table's players.
			PlayerPublicState me = t.Players.First(p => p.PlayerNo1Based == request.PlayerNo1Based);
			foreach (var o in me.OpenMelds)
			{
				Face f = new(o.Kind.ToFaceType(), o.TileNos.ToArray());
				melded.Add(f);
			}

			if (meldedFace is not null)
				melded.Add(meldedFace);

			// The indexes come from subtracting 27 from the wind values, so a value outside that
			// range throws. When round and seat wind match, the same ID is added twice.
			List<MahjongID> yakuPai = new(MahjongID_Set.SANYUAN_PAI)
			{
				MahjongID_Set.FENG_PAI[request.RoundWind - 27],
				MahjongID_Set.FENG_PAI[request.SeatWind - 27]
			};

			// The hand counts as concealed unless some meld reports IsPublic. handIDs lists the ID
			// of each entry in handPais, in the same order.
			CalcContext ctx = new()
			{
				handPais = handTiles,
				handIDs = handTiles.ConvertAll(no => no.ToID()),
				globalGameData = next,
				fuLouList = melded,
				fuLouCount = melded.Count,
				isMenQianQing = !melded.Any(f => f.IsPublic()),
				yakuPaiList = yakuPai,
			};

			// 必须按流程执行
			BaseSetupProcessor.Run(ctx);
			// Both setup processors must run in this order before Execute's own pipeline touches
			// the context.
			PrefireProcessor.Run(ctx);
			return ctx;
		}
	}
}
