/*
 * Turns a tab-separated yaku shape table into a dictionary of YakuMeta keyed by YakuType.
 * LoadFromEmbedded reads the embedded text through TsvUtils and passes it to Parse. Parse takes
 * the first line as the header, indexes its columns against HeaderZh and builds one YakuMeta per
 * data row. ParseForm converts the form cell into a YakuForm.
 */
using System;
using System.Collections.Generic;
using MahjongAI.StandardMahjong;
using MahjongAI.Tool;

namespace MahjongAI.Config
{
    // ================================================================
    // 役种形状元数据  →  03. 役种元数据表.tsv
    // ================================================================
    internal static class YakuMetaTable
    {
        /// <summary>
        /// These are the column names Parse expects. The header index is built from them, so every
        /// name Parse passes to TsvUtils.Get must appear here exactly as written.
        /// </summary>
        static readonly string[] HeaderZh =
        {
            "役种ID", "形态", "需门清", "需刻子", "禁止刻子", "需字牌",
            "需老头", "单一花色", "需三花色", "禁止字牌", "役满层级",
            "上位覆盖", "特例互斥", "备注",
        };

        // ---------- 从项目内嵌资源加载 ----------
        public static IReadOnlyDictionary<YakuType, YakuMeta> LoadFromEmbedded(string resourceSuffix = "03. 役种元数据表.tsv")
        {
            var text = TsvUtils.LoadEmbeddedText(typeof(YakuMetaTable), resourceSuffix);
            return Parse(text);
        }

        // ---------- TSV 解析 ----------
        public static IReadOnlyDictionary<YakuType, YakuMeta> Parse(string tsv)
        {
            var lines = TsvUtils.ReadLines(tsv);
            // Input that yields no lines is rejected with a FormatException instead of producing
            // an empty dictionary.
            if (lines.Count == 0) throw new FormatException("空TSV。");

            var header = lines[0].Split('\t');
            var h = TsvUtils.BuildHeaderIndex(header, HeaderZh);

            var result = new Dictionary<YakuType, YakuMeta>(64);

            // Starts at index 1 because index 0 is the header read above.
            for (int i = 1; i < lines.Count; i++)
            {
                var cols = lines[i].Split('\t');
                // Only a line that splits into a single blank cell is skipped. A line with tabs
                // but empty cells still goes on to be parsed.
                if (cols.Length == 1 && string.IsNullOrWhiteSpace(cols[0]))
                    continue;

                // Supersedes and Exclusives each hold several YakuType names separated by '|'.
                // Notes is kept as raw text.
                var meta = new YakuMeta
                {
                    YakuId = TsvUtils.ParseEnum<YakuType>(TsvUtils.Get(cols, h, "役种ID")),
                    Form = ParseForm(TsvUtils.Get(cols, h, "形态")),
                    MenzenOnly = TsvUtils.ParseBool(TsvUtils.Get(cols, h, "需门清")),
                    NeedsTriplet = TsvUtils.ParseBool(TsvUtils.Get(cols, h, "需刻子")),
                    ForbidTriplet = TsvUtils.ParseBool(TsvUtils.Get(cols, h, "禁止刻子")),
                    NeedsHonor = TsvUtils.ParseBool(TsvUtils.Get(cols, h, "需字牌")),
                    NeedsTerminals = TsvUtils.ParseBool(TsvUtils.Get(cols, h, "需老头")),
                    SingleSuitOnly = TsvUtils.ParseBool(TsvUtils.Get(cols, h, "单一花色")),
                    NeedsThreeSuits = TsvUtils.ParseBool(TsvUtils.Get(cols, h, "需三花色")),
                    ForbidHonor = TsvUtils.ParseBool(TsvUtils.Get(cols, h, "禁止字牌")),
                    YakumanTier = TsvUtils.ParseInt(TsvUtils.Get(cols, h, "役满层级")),
                    Supersedes = TsvUtils.ParseEnumSet<YakuType>(TsvUtils.Get(cols, h, "上位覆盖"), '|'),
                    Exclusives = TsvUtils.ParseEnumSet<YakuType>(TsvUtils.Get(cols, h, "特例互斥"), '|'),
                    Notes = TsvUtils.Get(cols, h, "备注"),
                };

                // Uses indexer assignment rather than Add, so a repeated YakuId does not throw. If
                // Pinfu appears on two rows, the second row's meta is kept.
                result[meta.YakuId] = meta;
            }
            return result;
        }

        /// <summary>
        /// Trims the text, then accepts each form by its English or Chinese label, so " Normal "
        /// and "普通" both give Normal. Any other text throws a FormatException and aborts the whole
        /// Parse.
        /// </summary>
        private static YakuForm ParseForm(string s)
        {
            s = s.Trim();
            if (s == "Normal" || s == "普通") return YakuForm.Normal;
            if (s == "Chiitoi" || s == "七对子") return YakuForm.Chiitoi;
            if (s == "Kokushi" || s == "国士") return YakuForm.Kokushi;
            if (s == "Any" || s == "任意") return YakuForm.Any;
            throw new FormatException($"无法解析形态: \"{s}\"");
        }
    }

    /// <summary>
    /// The empty-set and empty-string defaults mean a YakuMeta built outside Parse still has no
    /// null collections or Notes.
    /// </summary>
    internal sealed class YakuMeta
    {
        public YakuType YakuId { get; set; }
        public YakuForm Form { get; set; }
        public bool MenzenOnly { get; set; }
        public bool NeedsTriplet { get; set; }
        public bool ForbidTriplet { get; set; }
        public bool NeedsHonor { get; set; }
        public bool NeedsTerminals { get; set; }
        public bool SingleSuitOnly { get; set; }
        public bool NeedsThreeSuits { get; set; }
        public bool ForbidHonor { get; set; }
        public int YakumanTier { get; set; }
        public HashSet<YakuType> Supersedes { get; set; } = new HashSet<YakuType>();
        public HashSet<YakuType> Exclusives { get; set; } = new HashSet<YakuType>();
        public string Notes { get; set; } = string.Empty;
    }
}
