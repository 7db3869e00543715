namespace FormContainer
{
    /// <summary>The status that the wizard's calls return when they succeed.</summary>
    public static class UMIEnum
    {
        public const int SUCCESS = 0;
    }
}
