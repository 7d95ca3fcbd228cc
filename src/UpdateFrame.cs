/*
 * Forces a full-screen 1280x720 resolution and a target of 60 frames per second when the object
 * wakes.
 */
using UnityEngine;

public class UpdateFrame : MonoBehaviour
{

    /*设置目标帧数*/
    private int targetFrameRate = 60;

    void Awake()
    {
        /*设置分辨率*/
        Screen.SetResolution(1280, 720, true);
        /*设置目标帧数*/
        Application.targetFrameRate = targetFrameRate;
    }
}
