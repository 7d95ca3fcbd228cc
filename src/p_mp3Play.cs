/*
 * Holds only a static pause flag shared across the app.
 */
using UnityEngine;
using DG.Tweening;

public class p_mp3Play : MonoBehaviour
{
    public static bool pause = false;
}
