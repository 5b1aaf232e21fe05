namespace UI
{
    /// <summary>
    /// Texts of the System category that the code asks for by name.
    /// </summary>
    public static class UIText
    {
        public static class KeyType
        {
            public const int NotRegistedCharacter = 900;
            public const int TowerDefencePieceCardIndication = 901;
            public const int WarningNotAllow = 902;
        }
    }
}
