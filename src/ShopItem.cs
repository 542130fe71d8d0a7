using UnityEngine;

/// <summary>
/// MonoBehaviour whose Start and Update methods have empty bodies.
/// </summary>
public class ShopItem : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
