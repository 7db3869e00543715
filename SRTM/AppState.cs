namespace SRTM
{
    /// <summary>What the dashboard shows: no server set, loading, an error, or the data.</summary>
    public enum AppState { Initial, Loading, Error, Normal }

    /// <summary>The rating of a latency against the warning and critical thresholds.</summary>
    public enum Status { Unknown, Good, Warning, Critical }

    public delegate SRTM.Controls.PromptCredentialsResult ProxyCredsPromt(string host);

    public delegate void TestCompleteDelegate(TestConnectionResult result);
}
