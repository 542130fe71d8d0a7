/*
 * Incoming settings command with no fields of its own.
 */
using UnityEngine;

public class SettingsCmdIn : DataClass 
{
}
