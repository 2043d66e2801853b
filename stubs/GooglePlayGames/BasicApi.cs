// Stand-in for Google Play Games' client configuration (GooglePlayGames.BasicApi): the stand-in sign-in needs none of its options.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            /// <summary>
            /// Does nothing here; the library's builder records the Google+ requirement.
            /// </summary>
            public Builder RequireGooglePlus()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
