/*
 * Facebook profile snapshot with friend lists that converts to and from JSON through JsonFx.
 */
using System;
using JsonFx.Json;
using System.Text;

public class FacebookData 
{
	public const string PlayerPrefsKey = "FacebookData";
	
	public object[] installedFriends;
	public object[] notInstalledFriends;
	public string isFunPageLiked;
	public string firstName;
	public string lastName;
	public string sex;
	public string birthDate;
	public string friendCount;
	public string locale;
	public string email;
	
	public FacebookData () {}

	public override string ToString() 
	{
		StringBuilder builder = new StringBuilder();
		JsonWriter jsonWriter = new JsonWriter (builder); 
		jsonWriter.Write(this);
		return builder.ToString ();
	}
	/// <summary>
	/// Parses JSON into an instance; on any exception it logs a warning and returns null, so
	/// callers must check for null.
	/// </summary>
	public static FacebookData create(string value)
	{
		FacebookData result = null;
		
		try
		{
			JsonReader reader = new JsonReader(value);
			result = reader.Deserialize<FacebookData>();
		}
		catch(Exception e)
		{
			Log.w("FacebookData create:", e.Message);
		}
		
		return result;
	}
}
