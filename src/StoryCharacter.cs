using UnityEngine;

/// <summary>
/// On each story character prefab: the scale it takes in a character holder.
/// </summary>
public class StoryCharacter : MonoBehaviour
{
    public Vector3 scaleOnScene = Vector3.one;
}
