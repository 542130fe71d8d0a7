/*
 * Device report that combines a user id and FPS results with hardware details. Every hardware
 * field is filled from Unity's SystemInfo by its field initializer, which runs before the
 * constructor body each time an instance is built, so the values describe the device at that
 * moment. The constructor only sets the five caller-supplied values. ToString serializes the whole
 * object to JSON through JsonFx rather than giving a short readable summary.
 */
using System.Text;
using JsonFx.Json;
using UnityEngine;

public class DeviceInfoData
{
	public string userId;
	
	public string fpsLog;
	public int minFps;
	public int avgFps;
	public bool isDeviceSucceed;
	
	/// <summary>
	/// Field initializers run in every constructor call, so no instance can be built without these
	/// SystemInfo readings.
	/// </summary>
	public string deviceModel = SystemInfo.deviceModel;
	public string deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
    public string graphicsDeviceName = SystemInfo.graphicsDeviceName;
    public string graphicsDeviceVendor = SystemInfo.graphicsDeviceVendor;
    public string graphicsDeviceVersion = SystemInfo.graphicsDeviceVersion;
    public int graphicsMemorySize = SystemInfo.graphicsMemorySize;
    public int graphicsShaderLevel = SystemInfo.graphicsShaderLevel;
    public string operatingSystem = SystemInfo.operatingSystem;
    public int processorCount = SystemInfo.processorCount;
    public string processorType = SystemInfo.processorType;
    public int supportedRenderTargetCount = SystemInfo.supportedRenderTargetCount;
    public bool supports3DTextures = SystemInfo.supports3DTextures;
    public bool supportsAccelerometer = SystemInfo.supportsAccelerometer;
    public bool supportsComputeShaders = SystemInfo.supportsComputeShaders;
    public bool supportsGyroscope = SystemInfo.supportsGyroscope;
    public bool supportsImageEffects = SystemInfo.supportsImageEffects;
    public bool supportsInstancing = SystemInfo.supportsInstancing;
    public bool supportsRenderTextures = SystemInfo.supportsRenderTextures;
    public bool supportsRenderToCubemap = SystemInfo.supportsRenderToCubemap;
    public bool supportsShadows = SystemInfo.supportsShadows;
    public int supportsStencil = SystemInfo.supportsStencil;
    public int systemMemorySize = SystemInfo.systemMemorySize;

	
	public DeviceInfoData ( string userId, string fpsLog, int minFps, int avgFps, bool isDeviceSucceed )
	{
		this.userId = userId;
		
		this.fpsLog = fpsLog;
		this.minFps = minFps;
		this.avgFps = avgFps;
		this.isDeviceSucceed = isDeviceSucceed;
	}
	
	/// <summary>
	/// Writes all public fields into a StringBuilder through JsonWriter, so the returned string is
	/// the JSON form of this report.
	/// </summary>
	public override string ToString() 
	{
		StringBuilder builder = new StringBuilder();
		JsonWriter jsonWriter = new JsonWriter (builder); 
		jsonWriter.Write(this);
		return builder.ToString ();
	}
}
