/// <summary>
/// Holds shared integer constants, a location string, an id prefix and the YouTube account
/// settings. The user name, login, password, service, client id and developer key are static
/// strings rather than constants, so they can be reassigned at run time. YouTubeVideoList reads
/// these fields each time it builds a service or a request.
/// </summary>
internal static class CommonDef
    {

      internal const int RNK_PESO_SCHEDULER_DIP = 1;
      internal const int RNK_PESO_SCHEDULER_GLOB = 2;
      internal const int RNK_PESO_ARTC_NEW = 3;
      internal const int RNK_PESO_ARTC_MOD = 1;
      internal const int RANK_ART_STEP = 5;

      #region YouTube constants

      internal const string YOUTUBE_LOCATION = "sampletown, it";
      internal const string YOUTUBE_PREF_ID = "Videoguide_";

      internal const int YOUTUBE_MYTAG_POS_HTMLDESCR = 4;
      internal const int YOUTUBE_MYTAG_POS_DIPAR = 3;
      internal const int YOUTUBE_MYTAG_POS_AUTORE = 2;
      internal const int YOUTUBE_MYTAG_POS_INDIP = 1;

      internal static string YOUTUBE_USERNAME   = "VideoguideHelp";
      internal static string YOUTUBE_LOGIN      = "videoguidehelp@mail.example";
      internal static string YOUTUBE_PSW        = "YOUR_PASSWORD";
      internal static string YOUTUBE_SERVICE    = "YOUR_APPLICATION_NAME";
      internal static string YOUTUBE_CLIENTID   = "YOUR_CLIENT_ID";
      internal static string YOUTUBE_DEVEL_KEY  = "YOUR_DEVELOPER_KEY";

      #endregion
    }
