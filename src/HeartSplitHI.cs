using UnityEngine;

/// <summary>
/// The prime heart of the combine screen; HeartCombineManager only holds a reference to it.
/// </summary>
public class HeartSplitHI : MonoBehaviour
{
}
