/*
 * 序列帧特效：每次 Play() 把 SpriteArray 从头到尾播放一遍，播完停在等待状态，等下一次 Play()。
 */
using UnityEngine;
using UnityEngine.UI;

public class p_xuliezhen : MonoBehaviour {
    /// <summary>
    /// Frames per second. Each frame lasts 1/animSpeed seconds, so 20 gives 0.05 s. At 0 the
    /// interval is infinite and Update never advances.
    /// </summary>
    public float animSpeed = 20;
    public Image animRenderer;
    public Sprite[] SpriteArray;
    private int frameIndex = 0;
    private float animTimer = 0;
    public bool isPlaying = false;

    public void Play()
    {
        // A null or empty array leaves every field as it was, including isPlaying.
        if (SpriteArray == null || SpriteArray.Length == 0) return;
        frameIndex = 0;
        animTimer = 0;
        isPlaying = true;
        animRenderer.enabled = true;
        animRenderer.sprite = SpriteArray[0];
    }
    void Update()
    {
        if (!isPlaying) return;
        animTimer += Time.deltaTime;
        if (animTimer > 1 / animSpeed)
        {
            // Subtracting keeps the leftover time, but at most one frame advances per Update, even
            // after a long frame.
            animTimer -= 1 / animSpeed;
            frameIndex++;
            // 最后一帧播完：隐藏，等待下一次 Play
            if (frameIndex >= SpriteArray.Length)
            {
                isPlaying = false;
                animRenderer.enabled = false;
            }
            else
            {
                animRenderer.sprite = SpriteArray[frameIndex];
            }
        }
    }
}
