namespace SRTM.Controls
{
    /// <summary>The user name and password entered in a credentials prompt.</summary>
    public class PromptCredentialsResult
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
