/*
 * Outgoing chat command that sends only a message template id under the ChatCmdOut command code.
 */
using UnityEngine;
using JsonFx.Json;

public class ChatCmdOut : DataClass 
{
	public int templateId;

	public ChatCmdOut ( int templateId )
	{
		command = ConnectionConsts.ChatCmdOut;
		this.templateId = templateId;
	}
}
