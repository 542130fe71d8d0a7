/*
 * Text helpers: QuickLZ compression wrapped in Base64, an MD5 hex digest, and short display forms
 * for chip counts and names.
 */
using System.Security.Cryptography;
using System.Text;
using System;

public class StringUtil
{
  public static string Compress (string input)
  {
    // UTF-8 bytes are compressed at level 1 and then Base64-encoded, so the result is plain text;
    // DeCompress undoes the steps in reverse order.
    return Convert.ToBase64String (QuickLZ.compress(Encoding.UTF8.GetBytes(input), 1));
  }
	
	public static string DeCompress (string input)
	{
    return Encoding.UTF8.GetString(QuickLZ.decompress(Convert.FromBase64String (input)));
	}
  
  public static string ComputeHash (string s)
  {
    MD5 hash = MD5.Create ();
    byte[] h = hash.ComputeHash (System.Text.Encoding.Default.GetBytes (s));
    StringBuilder sb = new StringBuilder ();
    for (int i = 0; i < h.Length; i++) {
      // x2 writes each of the 16 digest bytes as two lowercase hex digits, 32 characters in all.
      sb.Append (h [i].ToString ("x2"));
    }
    return sb.ToString ();
  }
  /// <summary>
  /// Truncates rather than rounds, to two decimals. 1234567 gives 1, then 234567/10000 = 23, so
  /// "1.23M"; 1500 gives "1.50K"; 1005 gives "1K" because 5/10 is 0.
  /// </summary>
  public static string GetChipString (long chip)
  {
    string s = string.Empty;
    if (chip > 1000000 - 1) {
      long m = chip / 1000000;
      s += m;
      
      m = (chip - m * 1000000) / 10000;
      if (m > 0) {
        s += ".";
        s += m.ToString ("00");
      }
      s += "M";
    } else if (chip > 1000 - 1) {
      long m = chip / 1000;
      s += m;
      
      m = (chip - m * 1000) / 10;
      if (m > 0) {
        s += ".";
        s += m.ToString ("00");
      }
      s += "K";
    } else {
      s = chip.ToString ();
    }
    
    return s;
  }
  /// <summary>
  /// First word, then the first letter of the last word and a period: "Red Fox" becomes "Red F."
  /// and "Red" becomes "Red R.". A name ending in a space leaves an empty last word, and indexing
  /// it throws.
  /// </summary>
  public static string GetNameString (string name)
  {
    string nameString = string.Empty;
    string[] words = name.Split (' ');
    nameString += words[0];
    nameString += " ";
    nameString += words[words.Length - 1] [0];
    nameString += ".";
    return nameString;
  }
}
