/*
 * Holds a static value shared across scenes and changes it before loading the single-player scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class s_main : MonoBehaviour {

    public static float para = 0.5f;

    public void _btn_danrenClick() {
        // Squares the static value on each click: 0.5, then 0.25, then 0.0625, kept across scene
        // loads.
        para *= para;
        SceneManager.LoadSceneAsync("s_danren");
    }
}
