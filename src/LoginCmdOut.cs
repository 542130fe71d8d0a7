/*
 * Login request carrying name, uid, secret, device ids, an optional Facebook profile, an update
 * value and an access token.
 */
using UnityEngine;
using JsonFx.Json;

public class LoginCmdOut : DataClass
{
	public string name;
	public string uid;
	public string secret;
	public int version;
	public int type;
	public string deviceId;
	public string deviceToken;
	public FacebookData facebookData;
	public int update;
	public string accessToken;
	
	public LoginCmdOut ( string name, string uid, string secret, string version, string deviceId, string deviceToken, FacebookData facebookData, int update, string accessToken )
	{
		command = ConnectionConsts.LoginCmdOut;
		
		this.name = name;
		this.uid = uid;
		this.secret = secret;
		// version and type come from DataManager; type is DataManager.userType converted to an int
		// through EnumUtil.
		this.version = DataManager.version;
		this.type = EnumUtil.ToInt( DataManager.userType );
		this.deviceId = deviceId;
		this.deviceToken = deviceToken;
		this.facebookData = facebookData;
		this.update = update;
		this.accessToken = accessToken;
	}
}
