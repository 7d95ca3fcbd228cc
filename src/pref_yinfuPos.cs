/*
 * Sets a falling note's start and end position and its start and end scale from its key, with one
 * static setter per game layout. Each setter lower-cases pref_yinfu.v_key and returns without
 * touching the note if the key is not in that layout's key list. It then sets both scales and
 * picks the start and end points from a per-key switch. Start points sit close together near the
 * top (y about 494) and end points spread wide near the bottom, so the lanes fan out and each note
 * grows as it travels. v_key must be set before any setter is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class pref_yinfuPos : MonoBehaviour
{
    /// <summary>
    /// Keys that _set_yinfuPos_jiemu sends down one straight center lane instead of a fanned lane;
    /// every one of them is also in p_Config._keyList_jiemu.
    /// </summary>
    private static List<string> _rightKeys = new List<string>() { "31","33","36","38","3a"};
    public static void _set_yinfuPos_danren(pref_yinfu yf)
    {
        string key = yf.v_key.ToLower();
        // A key outside p_Config._keyList leaves v_posS, v_posE and both scales unchanged.
        if (!p_Config._keyList.Contains(key)) return;

        // Scale grows about seven-fold from start to end (0.1675 to 1.1937), close to how much
        // each lane widens: key "30" goes from x -113.7 to -816.08, about 7.2 times.
        yf.v_scaleS = new Vector3(0.1675056f, 0.1675056f, 0.1675056f);
        yf.v_scaleE = new Vector3(1.193692f, 1.193692f, 1.193692f);
        switch (key.ToLower())
        {   
            // The six lanes mirror around x = 0: keys "30", "32" and "34" get negative x, and keys
            // "35", "37" and "39" get the matching positive x within a few units.
            case "30":
                yf.v_posS = new Vector3(-113.7f, 493.4f, 0);
                yf.v_posE = new Vector3(-816.08f, -576, 0);
                break;
            case "32":
                yf.v_posS = new Vector3(-66.3f, 493.4f, 0);
                yf.v_posE = new Vector3(-478.29f, -576, 0);
                break;
            case "34":
                yf.v_posS = new Vector3(-21.6f, 493.4f, 0);
                yf.v_posE = new Vector3(-159.75f, -576, 0);
                break;
            case "35":
                yf.v_posS = new Vector3(23.5f, 493.4f, 0);
                yf.v_posE = new Vector3(161.65f, -576, 0);
                break;
            case "37":
                yf.v_posS = new Vector3(68.6f, 493.4f, 0);
                yf.v_posE = new Vector3(483.04f, -576, 0);
                break;
            case "39":
                yf.v_posS = new Vector3(115.6f, 493.4f, 0);
                yf.v_posE = new Vector3(817.98f, -576, 0);
                break;
        }
    }
    //课堂引入进入场景位置
    public static void _set_yinfuPos_duoren(pref_yinfu yf)
    {
        string key = yf.v_key.ToLower();
        if (!p_Config._keyList.Contains(key)) return;
        // Uses smaller scales than _set_yinfuPos_danren, with ends at y -570.
        yf.v_scaleS = new Vector3(0.1346654f, 0.1346654f, 0.1346654f);
        yf.v_scaleE = new Vector3(0.9628384f, 0.9628384f, 0.9628384f);
        switch (key.ToLower())
        {
            case "30":
                yf.v_posS = new Vector3(-70, 495, 0);
                yf.v_posE = new Vector3(-560f, -570, 0);
                break;
            case "32":
                yf.v_posS = new Vector3(-35, 495, 0);
                yf.v_posE = new Vector3(-290f, -570, 0);
                break;
            case "34":
                // Keys "34" and "35" share the same start and end here, so both notes travel down
                // one center lane at x = 0.
                yf.v_posS = new Vector3(-0, 495, 0);
                yf.v_posE = new Vector3(0f, -570, 0);
                break;
            case "35":
                yf.v_posS = new Vector3(-0, 495, 0);
                yf.v_posE = new Vector3(0f, -570, 0);
                break;
            case "37":
                yf.v_posS = new Vector3(35, 495, 0);
                yf.v_posE = new Vector3(290f, -570, 0);
                break;
            case "39":
                yf.v_posS = new Vector3(70, 495, 0);
                yf.v_posE = new Vector3(560f, -570, 0);
                break;
        }
    }
    //有界面课程
    public static void _set_yinfuPos_jiemu(pref_yinfu yf)
    {
        string key = yf.v_key.ToLower();
        // Matching runs on the lower-cased key, so "3A" matches "3a" in both lists.
        if (!p_Config._keyList_jiemu.Contains(key)) return;
        // Keys in _rightKeys skip the fan: scale stays 1 and the note moves straight from (0, 502)
        // to (0, -502). The return keeps the switch below from overwriting these values.
        if (_rightKeys.Contains(key))
        {                                    
            yf.v_scaleS = new Vector3(1, 1, 1);
            yf.v_scaleE = new Vector3(1, 1, 1);

            yf.v_posS = new Vector3(0, 502, 0);
            yf.v_posE = new Vector3(0, -502, 0);

            return;
        }
        // The six main keys start at about an eighth of full size and end at scale 1, spreading
        // from x ±88 to about ±630.
        yf.v_scaleS = new Vector3(0.1278254f, 0.1278254f, 0.1278254f);
        yf.v_scaleE = new Vector3(1f, 1f, 1f);
        switch (key.ToLower())
        {
            case "30":
                yf.v_posS = new Vector3(-88, 494, 0);
                yf.v_posE = new Vector3(-634f, -568f, 0);
                break;
            case "32":
                yf.v_posS = new Vector3(-52, 494, 0);
                yf.v_posE = new Vector3(-374f, -568, 0);
                break;
            case "34":
                yf.v_posS = new Vector3(-18, 494, 0);
                yf.v_posE = new Vector3(-124f, -568f, 0);
                break;
            case "35":
                yf.v_posS = new Vector3(18, 494, 0);
                yf.v_posE = new Vector3(124f, -568f, 0);
                break;
            case "37":
                yf.v_posS = new Vector3(52, 494, 0);
                yf.v_posE = new Vector3(377f, -568f, 0);
                break;
            case "39":
                yf.v_posS = new Vector3(88, 494, 0);
                yf.v_posE = new Vector3(630f, -568f, 0);
                break;
        }
    }
    //排行比拼
    public static void _set_yinfuPos_PK(pref_yinfu yf)
    {
        string key = yf.v_key.ToLower();
        if (!p_Config._keyList.Contains(key)) return;
        // Smallest layout here: the note ends at about 0.56 scale and y -535, with the narrowest
        // spread, x ±58 to ±408.
        yf.v_scaleS = new Vector3(0.06738998f, 0.06738998f, 0.06738998f);
        yf.v_scaleE = new Vector3(0.5625871f, 0.5625871f, 0.5625871f);
        switch (key.ToLower())
        {
            case "30":
                yf.v_posS = new Vector3(-58, 494, 0);
                yf.v_posE = new Vector3(-408, -535, 0);
                break;
            case "32":
                yf.v_posS = new Vector3(-33, 494, 0);
                yf.v_posE = new Vector3(-245, -535, 0);
                break;
            case "34":
                yf.v_posS = new Vector3(-11, 494, 0);
                yf.v_posE = new Vector3(-82, -535, 0);
                break;
            case "35":
                yf.v_posS = new Vector3(11, 494, 0);
                yf.v_posE = new Vector3(82, -535, 0);
                break;
            case "37":
                yf.v_posS = new Vector3(33, 494, 0);
                yf.v_posE = new Vector3(245, -535, 0);
                break;
            case "39":
                yf.v_posS = new Vector3(58, 494, 0);
                yf.v_posE = new Vector3(408, -535, 0);
                break;
        }
    }
    //新手课
    public static void _set_yinfuPos_xinshou(pref_yinfu yf)
    {
        string key = yf.v_key.ToLower();
        if (!p_Config._keyList.Contains(key)) return;
        // Start points and scales match _set_yinfuPos_danren, but the ends sit at y -395 with
        // narrower x, so notes stop higher on the screen than in that layout.
        yf.v_scaleS = new Vector3(0.1675056f, 0.1675056f, 0.1675056f);
        yf.v_scaleE = new Vector3(1.193692f, 1.193692f, 1.193692f);
        switch (key.ToLower())
        {
            case "30":
                yf.v_posS = new Vector3(-113.7f, 493.4f, 0);
                yf.v_posE = new Vector3(-706, -395f, 0);
                break;
            case "32":
                yf.v_posS = new Vector3(-66.3f, 493.4f, 0);
                yf.v_posE = new Vector3(-420f, -395, 0);
                break;
            case "34":
                yf.v_posS = new Vector3(-21.6f, 493.4f, 0);
                yf.v_posE = new Vector3(-141f, -395f, 0);
                break;
            case "35":
                yf.v_posS = new Vector3(23.5f, 493.4f, 0);
                yf.v_posE = new Vector3(143f, -395f, 0);
                break;
            case "37":
                yf.v_posS = new Vector3(68.6f, 493.4f, 0);
                yf.v_posE = new Vector3(429f, -395, 0);
                break;
            case "39":
                yf.v_posS = new Vector3(115.6f, 493.4f, 0);
                yf.v_posE = new Vector3(721f, -395, 0);
                break;
        }


    }




}
