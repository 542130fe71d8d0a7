/*
 * Converts enum values to their underlying int and ints back to enum type T.
 */
using System;

public class EnumUtil
{
  public static int ToInt(object value)
  {
    return (int) Enum.Parse(value.GetType(), value.ToString());
  }

  public static T ToEnum<T>(int value) where T : IFormattable
  {
    return (T) Enum.ToObject(typeof (T), value);
  }
}
