/*
 * An empty component that the shop scene adds to the screen's root.
 */
using UnityEngine;

public class NumberCountingAnimation : MonoBehaviour
{
}
