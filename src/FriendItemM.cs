/*
 * Friend row variant that also fills its PlayerProfile from the same FriendData after the base row
 * update.
 */
using UnityEngine;

public class FriendItemM : FriendItem
{	
	public PlayerProfile playerProfile;
	
    public override void UpdateData(FriendData friendData)
    {
    	base.UpdateData(friendData);
    	playerProfile.UpdateUserData(friendData);
    }

}
