/// <summary>
/// Exposes localized table texts as static properties, each fetched through Localization.Get under
/// a Table.Message key. Nothing is cached here, so every read asks Localization again. The array
/// properties build a new array on each call, so a caller that changes its copy does not affect
/// other callers.
/// </summary>
public class StringConstants
{
  public static string BALL_TYPE_SELECTED_MESSAGE {
    get { return Localization.Get ("Table.Message.BALL_TYPE_SELECTED_MESSAGE"); }
  }
  /// <summary>
  /// Three entries; index i holds the text for key BALL_TYPES_i.
  /// </summary>
  public static string[] BALL_TYPES
  {
    get 
    { 
      return new string[] {
        Localization.Get ("Table.Message.BALL_TYPES_0"),
        Localization.Get ("Table.Message.BALL_TYPES_1"),
        Localization.Get ("Table.Message.BALL_TYPES_2")
      };
    }
  }
  /// <summary>
  /// Eight entries; index i holds the text for key FAUL_TYPE_MESSAGES_i, and an index above 7
  /// throws IndexOutOfRangeException.
  /// </summary>
  public static string[] FAUL_TYPE_MESSAGES
  {
    get
    {
      return new string[] {
        Localization.Get ("Table.Message.FAUL_TYPE_MESSAGES_0"),
        Localization.Get ("Table.Message.FAUL_TYPE_MESSAGES_1"),
        Localization.Get ("Table.Message.FAUL_TYPE_MESSAGES_2"),
        Localization.Get ("Table.Message.FAUL_TYPE_MESSAGES_3"),
        Localization.Get ("Table.Message.FAUL_TYPE_MESSAGES_4"),
        Localization.Get ("Table.Message.FAUL_TYPE_MESSAGES_5"),
        Localization.Get ("Table.Message.FAUL_TYPE_MESSAGES_6"),
        Localization.Get ("Table.Message.FAUL_TYPE_MESSAGES_7")
      };
    }
  }
  public static string CONFIRMATION_LEAVE_TABLE {
    get { return Localization.Get ("Table.Message.CONFIRMATION_LEAVE_TABLE"); }
  }
  public static string PLAY_AGAIN {
    get { return Localization.Get ("Table.Message.PLAY_AGAIN"); }
  }
  public static string DONT_PLAY_AGAIN {
    get { return Localization.Get ("Table.Message.DONT_PLAY_AGAIN"); }
  }
  public static string JOINED_HALF_GAME {
    get { return Localization.Get ("Table.Message.JOINED_HALF_GAME"); }
  }
  public static string SELECTING_POCKET {
    get { return Localization.Get ("Table.Message.SELECTING_POCKET"); }
  }
}
