namespace Host
{
    /// <summary>GoogleFriends, loaded over the game by the admin panel: the Google Play friends screen (no code of its own).</summary>
    public static class GoogleFriends
    {
        public const string Name = "GoogleFriends";

        public static void Build()
        {
            Make.Text("Title", Make.Canvas(Name).transform, "Google Play friends");
        }
    }
}
