/*
 * Outgoing chip refresh request with no payload fields, identified only by its command code.
 */
using UnityEngine;

public class ChipRefreshCmdOut : DataClass 
{
	public ChipRefreshCmdOut ()
	{
		command = ConnectionConsts.ChipRefreshCmdOut;
	}
}
