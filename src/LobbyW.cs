/*
 * Lobby variant that applies web camera settings in Awake and shows the selected cue by setting
 * the Cue child's sprite name to the cue id.
 */
using UnityEngine;

public class LobbyW : Lobby
{
	private void Awake()
	{
		base.Awake();
		ResponsiveCamera.webSettings();
	}

	public override void UpdateRoomData(RoomData roomData)
	{
		base.UpdateRoomData(roomData);
	}

	public override void changeCueSprite(string cueId)
	{
		this.CuePanel.transform.FindChild("Cue").gameObject.GetComponent<UISprite>().spriteName = cueId;
	}

	public GameObject CuePanel;
}
