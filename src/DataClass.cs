/*
 * Base for command payloads whose command, name and error fields are JsonIgnore'd, so only
 * subclass fields serialize; DataPackage serializes those headers openly beside compressed and
 * encrypted flags and a data string.
 */
using UnityEngine;
using JsonFx.Json;

public class DataClass
{
	[JsonIgnore]
	public int command;
	[JsonIgnore]
	public string command_name;
	[JsonIgnore]
	public int error_code;

	public DataClass ()
	{
	}
}

public class DataPackage
{
	public int command;
	public string command_name;
	public int error_code;
	public bool compressed;
	public bool encrypted;
	public string data = string.Empty;
}
