namespace EVMEMEX.Online.Models
{
    // ========================================
    // 表示言語設定
    // ========================================
    public static class LocalizationSettings
    {
        /// <summary>
        /// The display language the caller picks: false (the default) shows Japanese, true English.
        /// </summary>
        public static bool IsEnglish { get; set; }

        /// <summary>
        /// Returns en when IsEnglish is set, else ja, with no fallback from one to the other.
        /// </summary>
        public static string Pick(string ja, string en)
        {
            return IsEnglish ? en : ja;
        }
    }
}
