/*
 * An empty component placed on each stat row of the upgrade panel.
 */
using UnityEngine;

public class StatBar : MonoBehaviour
{
}
