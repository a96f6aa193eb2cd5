/*
 * An empty behaviour; Scene sets one as the game mode's indicatorScreen.
 */
using UnityEngine;

public class LoadIndicator : MonoBehaviour
{
}
