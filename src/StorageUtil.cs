/*
 * Persists small values in Unity PlayerPrefs: the user id, two one-time markers, and a time value
 * stored as text under each user's id. Every write calls PlayerPrefs.Save at once, so the value
 * reaches storage even if the app exits right after. Reads return an empty string for a key that
 * was never set.
 */
using UnityEngine;

public class StorageUtil
{
  static string path = Application.persistentDataPath + "/user_info.txt";
  
  public static void WriteUserId (string userId)
  {
    PlayerPrefs.SetString ("userId", userId);
    PlayerPrefs.Save();
  }
  public static string ReadUserId ()
  {
    return PlayerPrefs.GetString ("userId");
  }
  public static void WriteFirstGameEnd ()
  {
    PlayerPrefs.SetString ("firstGameEnd", "end");
    PlayerPrefs.Save();
  }
  public static string ReadFirstGameEnd ()
  {
    return PlayerPrefs.GetString ("firstGameEnd");
  }
  public static void WriteFirstPurchase ()
  {
    PlayerPrefs.SetString ("firstPurchase", "made");
    PlayerPrefs.Save();
  }
  public static string ReadFirstPurchase ()
  {
    string value = PlayerPrefs.GetString ("firstPurchase");
    return value;
  }
  /// <summary>
  /// The user id itself is the key, so each user gets a separate entry.
  /// </summary>
  public static void SetFbInfoTime (string userId, long miliseconds)
  {
    PlayerPrefs.SetString (userId, miliseconds.ToString());
    PlayerPrefs.Save();
  }


  /// <summary>
  /// Returns 0 when nothing is stored. Convert.ToInt64 throws if the stored text is not a whole
  /// number.
  /// </summary>
  public static long GetFbInfoTime (string userId)
  {
    string storedTime = PlayerPrefs.GetString (userId);
    if (storedTime == string.Empty) {
      return 0;
    }
    return System.Convert.ToInt64 (storedTime);
  }
}
