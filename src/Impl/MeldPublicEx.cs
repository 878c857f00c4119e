/*
 * Maps each public meld kind to the internal face type used when melds are built for analysis,
 * with Pon becoming Pong; any other value throws ArgumentOutOfRangeException.
 */
using System;
using MahjongAI.API.Models;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Impl;

internal static class MeldPublicEx
{
    public static FaceType ToFaceType(this MeldKind meldType)
    {
        return meldType switch
        {
            MeldKind.Chi => FaceType.Chi,
            MeldKind.Pon => FaceType.Pong,
            MeldKind.Daiminkan => FaceType.MingGang,
            MeldKind.Ankan => FaceType.AnGang,
            MeldKind.Kakan => FaceType.JiaGang,
            _ => throw new ArgumentOutOfRangeException(nameof(meldType), "未知的面子类型")
        };
    }
}
