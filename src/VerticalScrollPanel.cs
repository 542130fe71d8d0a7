using UnityEngine;

/// <summary>
/// ScrollPanel subtype that adds nothing to GoToItem.
/// </summary>
public class VerticalScrollPanel : ScrollPanel
{
}
