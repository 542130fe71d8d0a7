/*
 * Outgoing request with no fields, sent under the QuickPlayRemoveCmdOut code.
 */
using UnityEngine;
using JsonFx.Json;

public class QuickPlayRemoveCmdOut : DataClass 
{
	public QuickPlayRemoveCmdOut ()
	{
		command = ConnectionConsts.QuickPlayRemoveCmdOut;
	}
}
