/*
 * Bit flags let several shanten paths combine, e.g. Normal | Chiitoi = 3.
 */
using System;

namespace MahjongAI.MahjongContext
{
    [Flags]
    internal enum ShantenPath
    {
        None = 0,
        Normal = 1 << 0,   // 普通牌型
        Chiitoi = 1 << 1,   // 七对
        Kokushi = 1 << 2    // 国士
    }
}
