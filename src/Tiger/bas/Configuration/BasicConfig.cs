namespace Tiger.bas.Configuration
{
    public static class BasicConfig
    {
        /// <summary>
        /// 模拟通道数
        /// </summary>
        public const int MaxChannelCount = 16;
        /// <summary>
        /// Dante通道数
        /// </summary>
        public const int MaxDanteChannelCount = 16;
    }
}
