/*
 * Loads a scene through this intermediate scene: LoadLevel stores the target in a static field,
 * which survives the scene change, and opens "x_clearScene". Awake there unloads unused assets and
 * forces garbage collection, and one second after Start the stored scene loads asynchronously.
 */
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

public class x_clearScene : MonoBehaviour
{
    private AsyncOperation async;
    private static string nextSceneName;
    void Awake()
    {
        UnityEngine.Object[] materials = Resources.FindObjectsOfTypeAll(typeof(Material));
        for (int i = 0; i < materials.Length; i++)
        {
            materials[i] = null;
        }
        UnityEngine.Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture));
        for (int i = 0; i < textures.Length; i++)
        {
            textures[i] = null;
        }
        UnityEngine.Object[] sprites = Resources.FindObjectsOfTypeAll(typeof(Sprite));
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i] = null;
        }
        UnityEngine.Object[] audioclips = Resources.FindObjectsOfTypeAll(typeof(AudioClip));
        for (int i = 0; i < audioclips.Length; i++)
        {
            audioclips[i] = null;
        }
       
        UnityEngine.Object[] gameObjects = Resources.FindObjectsOfTypeAll(typeof(Transform));
        for (int i = 0; i < gameObjects.Length; i++)
        {
            gameObjects[i] = null;
        }
        //清空内存
        Resources.UnloadUnusedAssets();
        // Collect, wait for finalizers, then collect again, so objects released by finalizers are
        // reclaimed too.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
    }
     void Start()
    {
        // Invoked and started by name, so gotoS and AsyncLoadScene must keep these exact names.
        Invoke("gotoS", 1);
    }

     void gotoS() {

        StartCoroutine("AsyncLoadScene", nextSceneName);
    }

    public static void LoadLevel(string _nextSceneName)
    {
        nextSceneName = _nextSceneName;
        // This scene must be in the build settings under exactly this name.
        SceneManager.LoadScene("x_clearScene");
    }

    private IEnumerator AsyncLoadScene(string sceneName)
    {
        async = SceneManager.LoadSceneAsync(sceneName);
        yield return async;
    }

    void OnDestroy() {
        async = null;
    }
}
